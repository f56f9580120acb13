using Object = UnityEngine.Object;

namespace Caravan
{
    /// <summary>
    /// An asset load started with <see cref="AssetManager.LoadAssetAsync"/>; done once the asset is loaded.
    /// </summary>
    public interface IAsyncAssetRequest
    {
        bool IsDone { get; }

        string AssetId { get; }

        Object Result { get; }

        T GetResult<T>() where T : Object;
    }
}
