/*
 * Registers the configured asset entries by id at startup and loads their Unity objects on demand.
 * LoadAsset loads by blocking, and LoadAssetAsync uses coroutines that fill an AssetRequest. A
 * loaded object is cached on the asset entry itself, so later requests for the same id return the
 * stored instance without loading again. Every static method looks entries up through the
 * singleton Instance, so the component must exist and OnAwake must have run.
 */
using Caravan;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Caravan
{
    public class AssetManager : MonoBehaviourSingleton<AssetManager>
    {
        [SerializeField]
        private AssetManagerSettings settings;

        /// <summary>
        /// Id-to-entry lookup built once in OnAwake. A later settings entry with the same Id
        /// replaces an earlier one, and null entries are skipped.
        /// </summary>
        private Dictionary<string, BaseAssetObject> hashedAssets = new Dictionary<string, BaseAssetObject>();

        protected override void OnAwake()
        {
            base.OnAwake();

            int length = settings.Assets.Length;
            for (int i = 0; i < length; i++)
            {
                BaseAssetObject baseAssetObject = settings.Assets[i];
                if (baseAssetObject != null)
                {
                    hashedAssets[baseAssetObject.Id] = baseAssetObject;
                }
            }
        }

        /// <summary>
        /// Returns the request immediately; IsDone becomes true only when a completion path runs.
        /// For an unknown id a warning is logged, the request stays not done and onCompleted is
        /// never called.
        /// </summary>
        public static IAsyncAssetRequest LoadAssetAsync(string id, Action<IAsyncAssetRequest> onCompleted = null)
        {
            AssetRequest assetRequest = new AssetRequest { AssetId = id };

            BaseAssetObject asset = GetAssetObject(id);
            if (asset != null)
            {
                if (!asset.IsLoaded)
                {
                    // Only the Resource and WWW types start a load. For an unloaded asset of any
                    // other type nothing starts and the request is not completed.
                    switch (asset.Type)
                    {
                        case AssetType.Resource:
                            Coroutine coroutine = Coroutine.Create(WaitForResourceRequest(asset as ResourceAssetObject), true);
                            // The handler ignores wasKilled and reads whatever instance the entry
                            // holds, so a killed job still completes the request, with a null
                            // Result if nothing was stored.
                            coroutine.OnJobComplete += wasKilled => OnResourceLoaded(assetRequest, asset, onCompleted);
                            break;
                        case AssetType.WWW:
                            Coroutine coroutine2 = Coroutine.Create(WaitForWWWRequest(asset as WWWAssetObject), true);
                            coroutine2.OnJobComplete += wasKilled => OnResourceLoaded(assetRequest, asset, onCompleted);
                            break;
                    }
                }
                else
                {
                    // An asset that is already loaded completes synchronously, so onCompleted runs
                    // before this method returns.
                    assetRequest.Result = asset.GetInstance<Object>();
                    assetRequest.IsDone = true;

                    if (onCompleted != null)
                    {
                        onCompleted(assetRequest);
                    }
                }
            }
            else
            {
                Debug.LogWarning("AssetManager: asset " + id + " could not be found!");
            }

            return assetRequest;
        }

        private static void OnResourceLoaded(AssetRequest assetRequest, BaseAssetObject baseAssetObject, Action<IAsyncAssetRequest> onCompleted)
        {
            assetRequest.Result = baseAssetObject.GetInstance<Object>();
            assetRequest.IsDone = true;

            if (onCompleted != null)
            {
                onCompleted(assetRequest);
            }
        }

        /// <summary>
        /// Blocking variant. Resource entries are loaded with Resources.Load and cached on the
        /// entry. A loaded entry returns its cached instance cast to T, which is null when the type
        /// does not match.
        /// </summary>
        public static T LoadAsset<T>(string id) where T : Object
        {
            BaseAssetObject asset = GetAssetObject(id);
            if (asset != null)
            {
                if (!asset.IsLoaded)
                {
                    switch (asset.Type)
                    {
                        case AssetType.Resource:
                            asset.SetInstance(Resources.Load(((ResourceAssetObject)asset).Path));
                            return asset.GetInstance<T>();
                        case AssetType.WWW:
                            WWW www = new WWW(((WWWAssetObject)asset).URL);
                            while (!www.isDone) { }
                            break;
                    }
                }
                else
                {
                    return asset.GetInstance<T>();
                }
            }
            else
            {
                Debug.LogWarning("AssetManager: asset " + id + " could not be found!");
            }
            return default(T);
        }

        /// <summary>
        /// Storing the loaded object on the entry makes IsLoaded true for later calls.
        /// </summary>
        private static IEnumerator WaitForResourceRequest(ResourceAssetObject asset)
        {
            ResourceRequest request = Resources.LoadAsync(asset.Path);
            yield return request;
            asset.SetInstance(request.asset);
        }

        private static IEnumerator WaitForWWWRequest(WWWAssetObject asset)
        {
            WWW www = new WWW(asset.URL);
            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {

            }
        }

        /// <summary>
        /// Returns null instead of throwing for unknown ids, and the callers log the warning.
        /// </summary>
        private static BaseAssetObject GetAssetObject(string id)
        {
            BaseAssetObject assetObject = null;
            if (Instance.hashedAssets.TryGetValue(id, out assetObject))
            {
                return assetObject;
            }
            return null;
        }
    }
}
