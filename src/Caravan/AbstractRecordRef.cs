/*
 * Holds a serializable reference to a record by its Guid string, and looks up and caches the
 * record object lazily through the subclass's FindRecord. Unity and DataContract serialization
 * both persist only guid and exclude the cached record, so after loading, the first read of Record
 * triggers the lookup. Setting Record stores both the object and its Guid. Setting Guid drops the
 * cache so the next read looks the record up again.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

namespace Caravan
{
    [Serializable]
    [DataContract]
    public abstract class AbstractRecordRef<T> where T : elbeRo.Serialization.SerializedUnique
    {
        #region Properties

        /// <summary>
        /// Gets the record associated with this reference
        /// </summary>
        [IgnoreDataMember]
        public T Record
        {
            get
            {
                // If FindRecord returns null the cache stays empty, so every later read repeats
                // the lookup until one succeeds.
                if (record == null && guid != null)
                {
                    // Resolve record
                    record = this.FindRecord(guid);
                }
                return record;
            }

            set
            {
                // A null record clears the guid as well, so the reference becomes empty instead of
                // keeping the old id.
                if (value == null)
                {
                    record = null;
                    guid = null;
                }
                else
                {
                    record = value;
                    guid = record.Guid;
                }
            }
        }

        [IgnoreDataMember]
        public string Guid
        {
            get
            {
                return guid;
            }

            set
            {
                guid = value;
                record = null;
            }
        }

        #endregion // Properties

        [DataMember]
        [SerializeField]
        private string guid;

        /// <summary>
        /// The cached record for quick reference
        /// </summary>
        [NonSerialized]
        [IgnoreDataMember]
        private T record;

        protected abstract T FindRecord(string guid);

        #region Constructors

        public AbstractRecordRef(T record)
        {
            this.Record = record;
        }

        public AbstractRecordRef(string guid)
        {
            this.Guid = guid;
        }

        public AbstractRecordRef()
        {
        }

        #endregion // Constructors

        /// <summary>
        /// Both Equals overloads and GetHashCode fall back to object identity, so two refs that
        /// hold the same Guid are not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            AbstractRecordRef<T> otherRef = obj as AbstractRecordRef<T>;
            if (otherRef == null)
                return false;

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public bool Equals(AbstractRecordRef<T> reference)
        {
            return base.Equals(reference);
        }
    }
}
