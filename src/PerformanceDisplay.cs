/*
 * Shows rendered frames and physics steps per real second on a UILabel as "fps/physics", for
 * example "60/50". Update and FixedUpdate each count ticks and, once at least a second of real
 * time has passed, divide the count by the elapsed time. LateUpdate then writes both numbers to
 * the label. The display starts active only in debug builds and is later toggled by the ShowFPS
 * preference.
 */
using UnityEngine;
using elbeRo;
using elbeRo.UI.Transition;

[AddComponentMenu("ELBERO/General/PerformanceDisplay")]
[RequireComponent(typeof(UILabel))]
public class PerformanceDisplay : MonoBehaviourSingleton<PerformanceDisplay>, IReset, ITransitionContainer, IUIBase
{
	public AbstractTransition[] Transitions { get { return new AbstractTransition[0]; } }
	
	int fpsPhysics;
	int frameCountPhysics;
	int fps;
	int frameCount;
	float startTimePhysics;
	float startTime;
	UILabel label;
	
	public int targetFps = 60;
	
	protected override void OnAwake()
	{
		base.OnAwake();

		EventSystem.Instance.AddListener<PlayerPrefsEvent>(HandlePlayerPrefChangedEvent);

		// This runs before the ShowFPS listener can fire, so the preference only takes effect on
		// its next change notification.
		NGUITools.SetActive(this.gameObject, Debug.isDebugBuild);
		Application.targetFrameRate = targetFps;
		label = this.GetComponent<UILabel>();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		EventSystem.Instance.RemoveListener<PlayerPrefsEvent>(HandlePlayerPrefChangedEvent);
	}

	void HandlePlayerPrefChangedEvent(PlayerPrefsEvent ev)
	{
		if(ev.Key == "ShowFPS")
		{
			NGUITools.SetActive(this.gameObject, PlayerPrefsManager.GetInt("ShowFPS", 0) > 0);
		}
	}

	void FixedUpdate()
	{
		frameCountPhysics++;
		if (Time.realtimeSinceStartup - startTimePhysics >= 1)
		{
			// Example: 52 steps over 1.04 s gives 50; the cast truncates any fraction.
			fpsPhysics = (int) (frameCountPhysics/(Time.realtimeSinceStartup-startTimePhysics) );
			frameCountPhysics = 0;
			startTimePhysics = Time.realtimeSinceStartup;
		}
	}
	
	void Update()
	{
		frameCount++;
		if (Time.realtimeSinceStartup - startTime >= 1)
		{
			fps = (int) (frameCount/(Time.realtimeSinceStartup-startTime) );
			frameCount = 0;
			startTime = Time.realtimeSinceStartup;
		}
	}
	
	void LateUpdate()
	{
		if (label != null)
			label.text = string.Format("{0}/{1}", fps, fpsPhysics);
	}
	
	public void DoReset()
	{
		fpsPhysics = 0;
		frameCountPhysics = 0;
		fps = 0;
		frameCount = 0;
		startTimePhysics = 0;
		startTime = 0;
	}
}
