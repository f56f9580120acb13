/*
 * Serializable reference to a record by its Guid string, which looks up and caches the record
 * object lazily through the subclass's FindRecord. Serialization keeps only guid and leaves out
 * the cached record, so the first read of Record after loading performs the lookup. Setting Guid
 * clears the cache so the next read looks the record up again.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

namespace Caravan
{
    [Serializable]
    [DataContract]
    public abstract class RecordRef<T> where T : elbeRo.Serialization.SerializedUnique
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
                // A failed lookup leaves record null, so the next read tries FindRecord again.
                if (record == null && guid != null)
                {
                    // Resolve record
                    record = this.FindRecord(guid);
                }
                return record;
            }

            set
            {
                // Clearing guid together with record leaves an empty reference instead of one that
                // keeps an old id.
                if (value == null)
                {
                    record = null;
                    guid = null;
                }
                else
                {
                    // Both fields are set together, so Guid always matches the cached record after
                    // this setter runs.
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

        /// <summary>
        /// The cached record for quick reference
        /// </summary>
        [NonSerialized]
        [IgnoreDataMember]
        private T record;

        [DataMember]
        [SerializeField]
        private string guid;

        protected abstract T FindRecord(string guid);

        #region Constructors

        public RecordRef(T record)
        {
            this.Record = record;
        }

        public RecordRef(string guid)
        {
            this.Guid = guid;
        }

        public RecordRef()
        {
        }

        #endregion // Constructors
    }
}
