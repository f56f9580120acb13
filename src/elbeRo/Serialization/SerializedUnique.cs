/*
 * Gives an object a string identifier that is set to a fresh GUID at construction and can be
 * replaced through SetGuid. The field is persisted by both Unity and DataContract serialization.
 * The bool conversion and the true/false operators let an instance be tested directly for null, as
 * in "if (obj)".
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

namespace elbeRo.Serialization
{

	[Serializable]
	[DataContract]
	public class SerializedUnique
	{
		public const string InvalidGuid = null;

		[DataMember]
        [SerializeField]
        private string guid;

		public SerializedUnique() {
            guid = System.Guid.NewGuid().ToString();
		}

        [IgnoreDataMember]
        public string Guid {
			get { return this.guid; }
		}

        public void SetGuid(string guid) {
            this.guid = guid;
        }

        public virtual void OnPlayerInitialized() {}
 
		/**
		 * Operator overloads
		 */
		public static implicit operator bool(SerializedUnique obj)
		{
		    // With no == overload on this class, this is a reference null check.
		    return !(obj == null);
		}

		public static bool operator true(SerializedUnique obj) {
			return !(obj == null);
		}
		public static bool operator false(SerializedUnique obj) {
			return obj == null;
		}
	}
}
