using System;

namespace Caravan.Agent.Skills
{
    /// <summary>
    /// Why a hero can not activate a skill (<see cref="HeroRecord.CanExecuteSkill"/>); None when it can.
    /// </summary>
    [Flags]
    public enum SkillError
    {
        None = 0,
        SkillNotFound = 1 << 0,
        SkillActive = 1 << 1,
        SkillLocked = 1 << 2,
        SkillNotUsable = 1 << 3,
        NotExecutableByHero = 1 << 4
    }
}
