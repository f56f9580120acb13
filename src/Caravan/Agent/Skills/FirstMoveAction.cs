using Caravan.GameTime;
using elbeRo;
using UnityEngine;

namespace Caravan.Agent.Skills {
    /// <summary>
    /// This script is a placeholder for the skill in first position.
    /// </summary>
    [AddComponentMenu ("First Move")]
    public class FirstMoveAction : SkillAction {

    }
}
