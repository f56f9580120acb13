using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using elbeRo.Serialization;
using UnityEngine;

namespace elbeRo.Database
{
	/// <summary>
	/// The saved records of one kind that exist at runtime, looked up by their GUID.
	/// </summary>
	[Serializable]
	[DataContract]
	public class RuntimeDatabase<T> : IEnumerable<T>
		where T : SerializedUnique
	{
		[DataMember]
		[SerializeField]
		private List<T> records = new List<T>();

		/// <summary>
		/// Initializes a new instance as a copy of the specified RHS (the records themselves are shared).
		/// </summary>
		public RuntimeDatabase(RuntimeDatabase<T> rhs)
		{
			records = new List<T>(rhs.records);
		}

		public RuntimeDatabase()
		{
		}

		/// <summary>
		/// Adds the record.
		/// </summary>
		public void Add(T record)
		{
			records.Add(record);
		}

		/// <summary>
		/// Removes the record; returns false if it was not in the database.
		/// </summary>
		public bool Remove(T record)
		{
			return records.Remove(record);
		}

		/// <summary>
		/// Gets the record with the given GUID, or null if there is none.
		/// </summary>
		public T GetByGUID(string guid)
		{
			for (int i = 0, count = records.Count; i < count; i++)
			{
				if (records[i] != null && records[i].Guid == guid)
				{
					return records[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Gets all records that match the predicate.
		/// </summary>
		public List<T> FindAll(Predicate<T> predicate)
		{
			return records.FindAll(predicate);
		}

		public IEnumerator<T> GetEnumerator()
		{
			return records.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return records.GetEnumerator();
		}
	}
}
