/*
 * After each frame's updates, pins this object to the main camera just inside the far clip plane,
 * with the camera's rotation, and scales it to fill the orthographic view.
 */
using UnityEngine;



namespace Caravan.Graphics
{
    public class BackgroundSprite : CachedMonoBehaviour
    {
        protected override void Awake()
        {
            base.Awake();
        }
    
        void LateUpdate()
        {
            Camera camera = UnityEngine.Camera.main;
    
            cachedTransform.position = camera.transform.position + camera.transform.forward * (camera.farClipPlane-1.0f);
            cachedTransform.rotation = camera.transform.rotation;
            // Orthographic size 5 and aspect 1.6 give a 16 by 10 unit quad.
            cachedTransform.localScale = new Vector3(camera.orthographicSize * camera.aspect * 2.0f, camera.orthographicSize * 2.0f, 1.0f);
        }
    }
}
