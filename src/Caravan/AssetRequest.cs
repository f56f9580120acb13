/*
 * Mutable holder for the result of an asset load. The loader sets Result and IsDone, and GetResult
 * casts the result, giving null on a type mismatch.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Caravan
{
    public class AssetRequest : IAsyncAssetRequest
    {
        public bool IsDone { get; set; }

        public string AssetId { get; set; }

        public Object Result { get; set; }

        public T GetResult<T>() where T : Object
        {
            return Result as T;
        }
    }
}
