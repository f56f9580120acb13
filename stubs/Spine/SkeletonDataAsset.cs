// Stand-in for the Spine runtime (spine-unity): SkeletonDataAsset, the asset of a skeleton (global namespace, as in
// spine-unity 2.x). The game only keeps a reference to it; it holds no art.
using UnityEngine;

public class SkeletonDataAsset : ScriptableObject {
}
