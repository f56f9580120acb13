/*
 * Returns to GameObjectPool the GameObject of every T component found on the container and its
 * children, skipping inactive ones unless includeInactive is set.
 */
namespace elbeRo.Extensions
{
    using System.Runtime.CompilerServices;
    using UnityEngine;

    public static class WidgetContainerExtension
    {
        public static void ClearItems<T>(this UIWidgetContainer container, bool includeInactive = false) where T : Component
        {
            Component[] componentsInChildren = container.GetComponentsInChildren<T>(includeInactive);
            int length = componentsInChildren.Length;
            for (int i = 0; i < length; i++)
            {
                Component component = componentsInChildren[i];
                GameObjectPool.ReturnToPool(component.gameObject);
            }
        }
    }
}
