using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Caravan.UI
{
    /// <summary>
    /// Gives a UI element an id, so that state machine actions (tutorials, quests) can find it, hide it or
    /// highlight it.
    /// </summary>
    [AddComponentMenu("Caravan/UI/Element Id")]
    public class UIElementId : CachedMonoBehaviour
    {
        private static readonly List<UIElementId> elements = new List<UIElementId>();

        [SerializeField]
        private string id;

        private GameObject highlightInstance;

        /// <summary>
        /// The element with the id, or null.
        /// </summary>
        public static UIElementId FindElement(string id)
        {
            return elements.Find(element => element.id == id);
        }

        protected override void Awake()
        {
            base.Awake();
            elements.Add(this);
        }

        protected virtual void OnDestroy()
        {
            elements.Remove(this);
        }

        public void Hide()
        {
            NGUITools.SetActive(cachedGameObject, false);
        }

        /// <summary>
        /// Shows a highlight on the element; it is removed after the given seconds (never, if seconds is not positive).
        /// </summary>
        public void EnableHighlight(GameObject highlight, float seconds)
        {
            DisableHighlight();

            highlightInstance = GameObjectPool.Instantiate(highlight, cachedTransform);
            NGUITools.SetActive(highlightInstance, true);

            if (seconds > 0f)
            {
                StartCoroutine(DisableHighlightDelayed(seconds));
            }
        }

        public void DisableHighlight()
        {
            StopAllCoroutines();

            if (highlightInstance)
            {
                GameObjectPool.ReturnToPool(highlightInstance);
            }
            highlightInstance = null;
        }

        private IEnumerator DisableHighlightDelayed(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            DisableHighlight();
        }
    }
}
