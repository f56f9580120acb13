/*
 * Holds typed asset databases and looks assets up by id. Data is a singleton listing
 * AbstractDatabase assets; on first lookup it maps each database's asset type to that database.
 * Its static helpers route a type T through that map to the matching AbstractDatabase<T>. Each
 * AbstractDatabase<T> keeps an ordered asset list and, on enable, a map from Id to asset.
 * AssetRef<T> serializes only an Id and resolves and caches the asset through Data when accessed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

namespace elbeRo.Database
{
	/// <summary>
	/// This non-generic base lets Data keep databases of different asset types in one serialized
	/// list.
	/// </summary>
	public class AbstractDatabase : ScriptableObject
	{
	}

	[ExecuteInEditMode]
	public class Data : MonoBehaviourSingleton<Data>
	{
		[SerializeField]
		private List<AbstractDatabase> databases;

		private Dictionary<Type, AbstractDatabase> dict;
		/// <summary>
		/// The map is built on first access and never rebuilt, so databases added to the list
		/// afterwards are not found.
		/// </summary>
		private Dictionary<Type, AbstractDatabase> Dict
		{
			get 
			{
				if (dict == null)
				{
					InitDictionary();
				}
				return dict;
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			if (databases == null)
			{
				databases = new List<AbstractDatabase>();
			}
		}

		private void InitDictionary()
		{
			dict = new Dictionary<Type, AbstractDatabase>();
			int count = databases.Count;
			for(int i = 0; i < count; ++i)
			{
				if (databases[i] != null)
				{
					// Entries that are not IGenericCollection are skipped; if two databases share
					// an asset type, the later one wins.
					IGenericCollection genericCollection =  databases[i] as IGenericCollection;
					if(genericCollection != null)
						dict[genericCollection.AssetType] = databases[i];
				}
			}
		}

		public static bool TryGetDatabase<T>(out AbstractDatabase<T> database) where T : ScriptableObject, IIdAsset
		{
			database = null;
			AbstractDatabase item;
			bool result = Instance.Dict.TryGetValue(typeof(T), out item);
			// The type check rejects a database registered under T that isn't an
			// AbstractDatabase<T>. In that case the method returns false and leaves database null.
			if (result && item != null && item is AbstractDatabase<T>)
			{
				database = (AbstractDatabase<T>)item;
				return result;
			}
			return false;
		}

		public static bool TryGetAsset<T>(string id, out T asset) where T : ScriptableObject, IIdAsset
		{
			AbstractDatabase<T> database;
			if (TryGetDatabase<T>(out database))
			{
				// An unknown id returns false with asset left null.
				return database.TryGetAsset(id, out asset);
			}
			asset = null;
			return false;
		}

		public static int GetAssetCount<T>()
			where T : ScriptableObject, IIdAsset
		{
			AbstractDatabase<T> database;
			if (TryGetDatabase<T>(out database))
			{
				return database.GetAssetCount();
			}
			return 0;
		}

		public static T GetAssetAt<T>(int index)
			where T : ScriptableObject, IIdAsset
		{
			AbstractDatabase<T> database;
			if (TryGetDatabase<T>(out database))
			{
				// The index goes straight to the list indexer, so an out-of-range index throws; a
				// missing database returns null instead.
				return database.GetAssetAt(index);
			}
			return null;
		}
	}

    public abstract class AbstractDatabase<T> : AbstractDatabase, IEnumerable<T>, IGenericCollection
        where T : ScriptableObject, IIdAsset
    {
        [SerializeField]
        [VerifyContiguous]
        private List<T> assets;

        private Dictionary<string, T> dict;

        IEnumerator IEnumerable.GetEnumerator()
        {
            return assets.GetEnumerator();
        }

        public Type AssetType
        {
            get { return typeof(T); }
        }

        protected virtual void OnEnable()
        {
            if (assets == null)
            {
                assets = new List<T>();
            }

            // Null entries are skipped, and the later of two assets with the same Id wins. Assets
            // added after enable are not in the map until the next enable.
            BuildDictionary();
        }

        private void BuildDictionary()
        {
            dict = new Dictionary<string, T>();
            for (int i = 0; i < assets.Count; i++)
            {
                if (assets[i] != null)
                    dict[assets[i].Id] = assets[i];
            }
        }

        public bool TryGetAsset(string id, out T asset)
        {
            return dict.TryGetValue(id, out asset);
        }

		public int GetAssetCount()
		{
			return assets.Count;
		}

		public T GetAssetAt(int index)
		{
			return assets[index];
		}

		/// <summary>
		/// Scans in list order; null entries in the list are passed to the predicate too.
		/// </summary>
		public List<T> FindAll(Predicate<T> pred)
		{
			var count = assets.Count;
			var resultList = new List<T>();
			for(int i = 0; i < count; ++i)
			{
				if (pred(assets[i]))
				{
					resultList.Add(assets[i]);
				}
			}
			return resultList;
		}

		public T FindFirst(Predicate<T> pred)
		{
			var count = assets.Count;
			for(int i = 0; i < count; ++i)
			{
				if (pred(assets[i]))
				{
					return assets[i];
				}
			}

			return null;
		}

		public IEnumerator<T> GetEnumerator()
		{
			return assets.GetEnumerator();
		}
	}

	[DataContract]
	[Serializable]
	public class AssetRef<T> where T : ScriptableObject, IIdAsset
	{
		/// <summary>
		/// The cached asset is never serialized; only the id persists.
		/// </summary>
		[NonSerialized]
		[IgnoreDataMember]
		private T asset;

		[DataMember]
		[SerializeField]
		private string id = IdAsset.InvalidId;

		public AssetRef(T asset)
		{
			this.asset = asset;
			// A null asset stores InvalidId.
			id = asset ? asset.Id : IdAsset.InvalidId;
		}

		public AssetRef(string id)
		{
			asset = null;
			this.id = id;
		}

		[IgnoreDataMember]
		public T Asset
		{
			get
			{
				if (asset == null)
				{
					// The InvalidId check keeps a null id out of the dictionary lookup. A failed
					// lookup leaves asset null, so it is retried on every access.
					if (id != IdAsset.InvalidId)
						Data.TryGetAsset(id, out asset);
				}
				return asset;
			}
			set
			{
				if (value == null)
				{
					asset = null;
					id = IdAsset.InvalidId;
				}
				else
				{
					asset = value;
					id = asset.Id;
				}
			}
		}

		[IgnoreDataMember]
		public string Id
		{
			get { return id; }
			// Clearing the cache makes the next Asset access resolve the new id.
			set { id = value; asset = null; }
		}

		public static implicit operator AssetRef<T>(T asset)
		{
			return new AssetRef<T>(asset);
		}

		/// <summary>
		/// The reference itself must not be null, since Asset is read from it directly.
		/// </summary>
		public static implicit operator T(AssetRef<T> reference)
		{
			return reference.Asset;
		}
	}

	public abstract class IdAsset : ScriptableObject, IIdAsset
	{
		/// <summary>
		/// InvalidId is null, so an asset with no assigned id has a null Id.
		/// </summary>
		public static readonly string InvalidId = null;

		[elbeRo.Attributes.Guid]
		[SerializeField]
		private string id = InvalidId;
		
		public string Id { get { return id; } }
	}
}
