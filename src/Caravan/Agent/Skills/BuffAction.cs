/*
 * Skill actions that apply a buff. BuffAction creates one BuffRecord from its BuffSettings, adds
 * it to the hero and registers its Guid on the skill record, then runs the base action.
 * BuffPickTargetAction first runs that same logic, then asks the HUD to let the player pick a
 * hero. In the callback it applies a further buff whose components all target the chosen hero.
 */
using System;
using System.Collections.Generic;
using Caravan.Buffs;
using Caravan.GameTime;
using elbeRo;
using UnityEngine;

namespace Caravan.Agent.Skills {
    /// <summary>
    /// A skill which buffs the owning hero or another pre-defined hero. 
    /// </summary>
    [AddComponentMenu ("Buff")]
    public class BuffAction : SkillAction {
        [SerializeField]
        private BuffSettings buff;

        public override void Execute (HeroRecord hero, SkillRecord skillRecord) {
            // Buff is a Unity object, so this implicit bool check skips both null and destroyed
            // settings. Without a buff the action does nothing beyond the base call.
            if (Buff) {
                BuffRecord buffRecord = new BuffRecord (Buff);
                hero.AddBuff(buffRecord);
                // A null skillRecord is allowed: the hero still gets the buff, but no skill tracks
                // it.
                if(skillRecord != null) {
                    skillRecord.AddBuff(buffRecord);
                }

            }
            base.Execute(hero, skillRecord);
        }

        public BuffSettings Buff {
            get { return buff; }
        }
    }
    /// <summary>
    /// Similar to the BuffAction, but the hero is able to choose the target. 
    /// </summary>
    [AddComponentMenu("")]
    [Obsolete("This is not supported anymore")]
    public class BuffPickTargetAction : BuffAction {
        
        public override void Execute(HeroRecord hero, SkillRecord skillRecord)
        {
            // base.Execute here is BuffAction.Execute, so the owning hero is buffed at once,
            // before any target is picked.
            base.Execute(hero, skillRecord);
            // The callback runs when PickHero completes. The buff record created there is not
            // registered on skillRecord.
            ChooseTarget(delegate(HeroRecord target) {
                if (Buff) {
                    BuffRecord buffRecord = new BuffRecord(Buff);
                    List<BuffComponentRecord> components = buffRecord.GetComponents<BuffComponentRecord>();
                    for(int i = 0; i < components.Count; i++) {
                        BuffComponentRecord cur = components[i];
                        if(cur) {
                            cur.TargetAgent = target;                                                             
                            hero.AddBuff(buffRecord);
                        }
                    }
                }
            });
        }

        //This is workaround, calling UI in the agent logic layer
        private void ChooseTarget(Action<HeroRecord> onCompleted) {
            UI.UIMenuSingleton<UI.UIHUD>.Instance.PickHero(onCompleted);
        }
    }
}
