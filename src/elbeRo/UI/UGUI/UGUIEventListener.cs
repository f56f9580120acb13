/*
 * Turns uGUI pointer and selection events on its object into delegate callbacks, each passed the
 * object and, for press, gaze and select, a true or false state. Every handler first updates its
 * pointer or selection flag, then calls its delegate only when IsInteractable holds: both the
 * serialized interactable flag and the canvas-group walk in OnCanvasGroupChanged must allow it.
 * Get attaches a listener on demand, and the disable and pool-return hooks reset the flags.
 */
using System.Collections.Generic;
using elbeRo.Attributes;
using UnityEngine;
using UnityEngine.EventSystems;

namespace elbeRo.UI.UGUI
{
	/// <summary>
	/// Simple event listener.
	/// </summary>
	[AddComponentMenu("ELBERO/UI/UGUI/UGUI: EventListener")]
	public class UGUIEventListener : UIBehaviour, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, ISelectHandler, IDeselectHandler, IPointerClickHandler
	{
		public delegate void BoolDelegate (GameObject go, bool state);
		public delegate void VoidDelegate (GameObject go);

		/// <summary>
		/// Can the Selectable be interacted with?
		/// </summary>
		[SerializeField, Tooltip("Can the Selectable be interacted with?")]
		private bool interactable = true;
		/// <summary>
		/// Cached result of the last canvas-group walk; it starts true, so interaction is allowed
		/// until a group change says otherwise.
		/// </summary>
		private bool groupsAllowInteraction = true;

		private readonly List<CanvasGroup> m_CanvasGroupCache = new List<CanvasGroup>();

		public bool Interactable
		{
			set { interactable = value; }
			get { return interactable; }
		}

		private bool IsPointerInside { get; set; }
		private bool IsPointerDown { get; set; }
		private bool HasSelection { get; set; }

		public BoolDelegate onGazedAt;
		public BoolDelegate onSelect;
		public BoolDelegate onPointerPress;
		public VoidDelegate onPointerClick;
		public VoidDelegate onPointerDown;
		public VoidDelegate onPointerUp;

		protected override void OnDisable()
		{
			InstantClearState();
			base.OnDisable();
		}

		protected override void OnCanvasGroupChanged()
		{
			// Figure out if parent groups allow interaction
			var groupAllowInteraction = true;
			var t = transform;
			var shouldBreak = false;
			// Walks from this object up toward the root, stopping after the first level holding a
			// group with ignoreParentGroups; a non-interactable group met on the way makes the
			// result false, e.g. an interactable child group under a non-interactable parent group
			// gives false.
			while (t != null && !shouldBreak)
			{
				// One list per instance is reused on every level, so the walk allocates nothing
				// per call.
				t.GetComponents(m_CanvasGroupCache);
				for (var i = 0; i < m_CanvasGroupCache.Count; i++)
				{
					// if the parent group does not allow interaction
					// we need to break
					if (!m_CanvasGroupCache[i].interactable)
					{
						groupAllowInteraction = false;
						break;
					}
					// if this is a 'fresh' group, then break
					if (m_CanvasGroupCache[i].ignoreParentGroups)
					{
						shouldBreak = true;
						break;
					}
				}

				t = t.parent;
			}

			if (groupAllowInteraction != groupsAllowInteraction)
			{
				groupsAllowInteraction = groupAllowInteraction;
			}
		}
		public virtual bool IsInteractable()
		{
			return groupsAllowInteraction && interactable;
		}

		/// <summary>
		/// Clear any internal state from the Selectable (used when disabling).
		/// </summary>
		protected virtual void InstantClearState()
		{
			IsPointerInside = false;
			IsPointerDown = false;
			HasSelection = false;
		}

		/// <summary>
		/// Is the object currently pressed.
		/// </summary>
		protected bool IsPressed()
		{
			// IsActive comes from UIBehaviour; an inactive listener never counts as pressed,
			// whatever the flags hold.
			if (!IsActive())
				return false;

			return IsPointerInside && IsPointerDown;
		}

		#region Event Handling

		// Trigger all registered callbacks.
		public void OnPointerDown(PointerEventData eventData)
		{
			// Only the left button counts; other buttons leave IsPointerDown unchanged and fire
			// nothing.
			if (eventData.button != PointerEventData.InputButton.Left)
				return;

			// The flag is set before the interactable check, so IsPressed follows the real pointer
			// even while callbacks are blocked.
			IsPointerDown = true;
			if (IsInteractable())
			{
				if (onPointerDown != null)
					onPointerDown.Invoke(gameObject);
				// Press listeners get true here on down and false in OnPointerUp.
				if (onPointerPress != null)
					onPointerPress.Invoke(gameObject, true);
			}
		}

		// Trigger all registered callbacks.
		public void OnPointerUp(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;

			IsPointerDown = false;
			if (IsInteractable())
			{
				if (onPointerUp != null)
					onPointerUp.Invoke(gameObject);
				if (onPointerPress != null)
					onPointerPress.Invoke(gameObject, false);
			}
		}

		/// <summary>
		/// Gaze callbacks get true on enter and false on exit; IsPointerInside is updated whether
		/// or not the listener is interactable.
		/// </summary>
		public void OnPointerEnter(PointerEventData eventData)
		{
			IsPointerInside = true;

			if (IsInteractable() && onGazedAt != null)
				onGazedAt(gameObject, true);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			IsPointerInside = false;

			if (IsInteractable() && onGazedAt != null)
				onGazedAt(gameObject, false);
		}

		public void OnSelect(BaseEventData eventData)
		{
			HasSelection = true;

			if (IsInteractable() && onSelect != null)
				onSelect(gameObject, true);
		}

		public void OnDeselect(BaseEventData eventData)
		{
			HasSelection = false;

			if (IsInteractable() && onSelect != null)
				onSelect(gameObject, false);
		}

		/// <summary>
		/// Click has no button filter and keeps no state of its own.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			if (IsInteractable() && onPointerClick != null)
				onPointerClick(gameObject);
		}

		#endregion

		/// <summary>
		/// Returns the existing listener or adds one, so repeated calls on the same object share
		/// one component and its delegates.
		/// </summary>
		public static UGUIEventListener Get (GameObject go)
		{
			UGUIEventListener listener = go.GetComponent<UGUIEventListener>();
			if (listener == null) listener = go.AddComponent<UGUIEventListener>();
			return listener;
		}

		/// <summary>
		/// When called, drops every delegate so a reused object keeps no subscribers from its
		/// earlier use, and clears the pointer flags.
		/// </summary>
		private void OnReturnedToPool ()
		{
			IsPointerDown = false;
			IsPointerInside = false;
			
			onPointerClick = null;
			onPointerPress = null;
			onPointerDown = null;
			onSelect = null;
			onGazedAt = null;
			onPointerUp = null;
		}
	}
}
