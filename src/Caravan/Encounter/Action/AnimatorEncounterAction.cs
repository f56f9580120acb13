/*
 * Sets an Animator bool parameter to true when an encounter event fires. Parameter names are
 * indexed by the integer value of EncounterEvent and are hashed once in Awake. Each callback maps
 * to its event, and SetAnimation looks up that event's hash, finding the Animator under
 * animatorParent on first use.
 */
using UnityEngine;

namespace Caravan.Encounter.Action
{
  [AddComponentMenu("AnimatorEncounterAction")]
  public class AnimatorEncounterAction : AbstractEncounterAction
  {
    [SerializeField]
    private Transform animatorParent;

    private Animator target;

    [SerializeField]
    private bool set = false;

    [SerializeField]
	private string[] animatorBoolParameters;
    /// <summary>
    /// Same order as animatorBoolParameters, one slot per event index; -1 marks a slot with no
    /// parameter.
    /// </summary>
    private int[] animatorBoolParameterHashes;

    protected override void Awake()
    {
      base.Awake();

      animatorBoolParameterHashes = new int[animatorBoolParameters.Length];
      for (int i = 0; i < animatorBoolParameterHashes.Length; i++)
      {
        // Empty names and the literal "<None>" both count as no parameter.
        if (!string.IsNullOrEmpty(animatorBoolParameters[i]) && animatorBoolParameters[i] != "<None>")
        {
          animatorBoolParameterHashes[i] = Animator.StringToHash(animatorBoolParameters[i]);
        }
        else
        {
          animatorBoolParameterHashes[i] = -1;
        }
      }
    }

	public override void OnDeadZoneStart(AbstractEncounter encounter)
    {
      SetAnimation(encounter, EncounterEvent.DeadZoneStart);
    }

    public override void OnEncounterReached(AbstractEncounter encounter)
    {
      SetAnimation(encounter, EncounterEvent.EncounterReached);
    }

    public override void OnEncounterLeft(AbstractEncounter encounter)
    {
      SetAnimation(encounter, EncounterEvent.EncounterLeft);
    }

    public override void OnDeadZoneEnd(AbstractEncounter encounter)
    {
      SetAnimation(encounter, EncounterEvent.DeadZoneEnd);
    }

    public override void OnResting(AbstractEncounter encounter, bool resting)
    {
      SetAnimation(encounter, resting ? EncounterEvent.HeroResting : EncounterEvent.HeroStopResting);
    }

    private void SetAnimation(AbstractEncounter encounter, EncounterEvent @event)
    {
      // The Animator is looked up lazily, and the search runs again on later events for as long as
      // none has been found.
      if (target == null)
      {
        target = animatorParent.GetComponentInChildren<Animator>();
      }

      // Events whose index lies past the hash array are ignored; with two configured names, only
      // events whose integer value is 0 or 1 can set a parameter.
      if (target && animatorBoolParameterHashes != null && animatorBoolParameterHashes.Length > (int)@event)
      {
        int i = animatorBoolParameterHashes[(int)@event];

        if (i != -1)
        {
          // Only true is ever written here; nothing in this class sets the parameter back to
          // false.
          target.SetBool(i, true);
        }
      }
    }
  }
}
