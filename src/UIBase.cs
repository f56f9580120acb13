using elbeRo.UI.Transition;
using UnityEngine;

[AddComponentMenu("")]
[System.Obsolete("This will be removed sooner later, please don't use it anymore. Inherit from ITransitionContainer")]
public class UIBase : CachedMonoBehaviour, IReset, ITransitionContainer, IUIBase
{

	#region Public Properties

	/// <summary>
	/// Static and shared by every UIBase. Set only while empty, so the first UIRoot found stays
	/// until it is destroyed.
	/// </summary>
	public static UIRoot Root { get; private set; } /// Instance of the root of this UI

	/// <summary>
	/// This is an array of all transitions attached to the gameobject.
	/// The transitions should provide Playin/Playout functions.
	/// </summary>
	public virtual AbstractTransition[] Transitions { get { return transitionsDoNotUseDirectly ?? (transitionsDoNotUseDirectly = GetComponentsInChildren<AbstractTransition>(true)); } }

	#endregion

	#region Private Properties

	private AbstractTransition[] transitionsDoNotUseDirectly; /// Cached transitions, use Transitions instead

	// Coroutines
	private Coroutine tweenCoroutine;

	#endregion

	#region Overridden functions

	protected override void Awake()
	{
		base.Awake();
		if (!Root) Root = gameObject.GetComponentInParents<UIRoot>();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		if (!Root) Root = gameObject.GetComponentInParents<UIRoot>();
		// Runs on every enable, not only the first one.
		DoReset();
	}

	protected virtual void OnDisable() { }

	#endregion

	#region Public functions

	public virtual void DoReset() { }

	#endregion
}
