using System;
using System.Collections.Generic;
using System.Globalization;
using Caravan.Agent;
using Caravan.Agent.Skills;
using Caravan.Buffs;
using Caravan.Events.Agent;
using Caravan.GameTime;
using Caravan.ItemSystem;
using Caravan.ItemSystem.Extensions;

namespace Caravan.Host
{
    /// <summary>
    /// Heroes and caravan members (jobs D1-D5): the hero medals of the HUD (UIHeroItem, drops on a medal), the hero info
    /// window (UIHeroInfoWindow, UISkillItem, UIAgentItem), the buff list and the level-up popup (UILevelUpDialog). The
    /// screens are scene content and are not built: each command calls what the screen's handler calls, and the events the
    /// screens listen for are printed as they come.
    /// </summary>
    public static class HeroCommands
    {
        public static void Register()
        {
            Host.Register("heroes", "heroes - the hero medals: each hero with health, rank, XP, artifact, skill and group", Heroes);
            Host.Register("hero", "hero <hero> - the hero info window: stats, artifact, skills and auxiliaries (number or name)", Hero);
            Host.Register("xp", "xp <hero> <amount> - gives the hero experience (as an AddXP action or a reward does)", Experience);
            Host.Register("equip", "equip <item> <hero> - drops an artifact of the caravan inventory on the hero", Equip);
            Host.Register("consume", "consume <item> <hero> - drops a consumable of the caravan inventory on the hero", Consume);
            Host.Register("skill", "skill <hero> <skill> - the hero info window: clicks a skill (number or name)", Skill);
            Host.Register("buffs", "buffs [hero] - the buffs on the heroes and their groups, with their effects and time left", Buffs);
            Host.Register("assign", "assign <auxiliary|animal> <hero> - drags a member of a group onto another hero", Assign);
            Host.Register("dismiss", "dismiss <hero|auxiliary|animal> - dismisses a hero with his group, or a member of a group", Dismiss);

            // What the screens show when these events come
            EventSystem events = Singleton<EventSystem>.Instance;
            events.AddListener<HeroExperienceChanged>(HandleHeroExperienceChanged);
            events.AddListener<HeroLevelChanged>(HandleHeroLevelChanged);
            events.AddListener<BuffAddedEvent>(e => Host.Print(e.AgentRecord.GetLocalizedAgentName() + ": buff " + Localizer.Get(e.Buff.Settings.Name) + " starts."));
            events.AddListener<BuffRemovedEvent>(e => Host.Print(e.AgentRecord.GetLocalizedAgentName() + ": buff " + Localizer.Get(e.Buff.Settings.Name) + " ends."));
            events.AddListener<HeroSkillDeactivated>(e => Host.Print(e.AgentRecord.GetLocalizedAgentName() + ": skill " + Localizer.Get(e.Skill.GetSkill().Name) + " is ready again."));
            events.AddListener<AgentDiedEvent>(e => Host.Print(e.AgentRecord.GetLocalizedAgentName() + " died (" + e.Cause + ")."));
        }

        #region Hero medals and hero info window

        // UIHUD: one UIHeroItem per sub caravan (UpdateHealthbar, ShowLevelUpEffect)
        private static void Heroes(string[] args)
        {
            CaravanRecord caravan = GetCaravan();
            if (!caravan)
            {
                return;
            }

            List<HeroRecord> heroes = caravan.GetHeroes((HeroProfessionType)~0);
            for (int i = 0; i < heroes.Count; i++)
            {
                HeroRecord hero = heroes[i];
                SubCaravanRecord subCaravan = hero.GetSubCaravan();
                ItemRecord artifact = hero.GetEquippedItem();
                List<AgentRecord> members = new List<AgentRecord>();
                hero.GetAuxiliariesAndAnimals(ref members);
                Host.Print(string.Format("  {0}. {1}, {2} rank {3}, health {4}/{5}, XP {6}/{7}{8}{9}{10}, group {11}/{12}: {13}",
                    i + 1, hero.GetLocalizedAgentName(), hero.GetLocalizedAgentClass(), hero.Rank, subCaravan.GetHealth(),
                    subCaravan.GetMaxHealth(), hero.Experience, GameSettings.GetNeededXP(hero.Rank), hero.CanLevelUp() ? " (can level up)" : "",
                    artifact != null ? ", artifact " + ItemName(artifact) : "",
                    hero.ActiveSkill != null ? ", skill " + Localizer.Get(hero.ActiveSkill.GetSkill().Name) + " active" : "",
                    members.Count, hero.NumberOfMaxAuxSlots, Names(members)));
            }
        }

        // UIHeroInfoWindow.Show(subCaravan) -> UpdateInfo, UpdateArtifact, UpdateSkills, UpdateAgents
        private static void Hero(string[] args)
        {
            HeroRecord hero = FindHero(args[0]);
            if (!hero)
            {
                return;
            }

            SubCaravanRecord subCaravan = hero.GetSubCaravan();
            HeroAttributes attributes = hero.Attributes;
            Host.Print(string.Format("{0}, {1}, {2} {3}, XP {4}/{5}{6}", hero.GetLocalizedAgentName(), hero.GetLocalizedAgentClass(),
                Localizer.Get("HeroInfo.Label.Rank"), hero.Rank, hero.Experience, GameSettings.GetNeededXP(hero.Rank), hero.CanLevelUp() ? " (can level up)" : ""));
            Host.Print(string.Format("  Health {0}/{1}, speed {2}, water {3} a day, capacity {4}", subCaravan.GetHealth(), subCaravan.GetMaxHealth(),
                subCaravan.GetAvarageSpeed().ToString("0.0#", CultureInfo.InvariantCulture),
                subCaravan.GetWaterConsumption(1, 0, CaravanSpeed.Regular).ToString("0.0#", CultureInfo.InvariantCulture), subCaravan.GetMaxInventorySlots()));
            Host.Print(string.Format("  Combat: offense {0}, defense {1}, guile {2}. Barter: aggressive {3}, rational {4}, emotional {5}",
                attributes.offense.EffectiveValue, attributes.defense.EffectiveValue, attributes.guile.EffectiveValue,
                attributes.aggressive.EffectiveValue, attributes.rational.EffectiveValue, attributes.emotional.EffectiveValue));

            // UpdateArtifact
            ItemRecord artifactRecord = hero.EquipmentSlot.ItemRecord;
            if (artifactRecord == null)
            {
                Host.Print("  Artifact: -");
            }
            else
            {
                List<BuffValueDisplay> values = new List<BuffValueDisplay>();
                BuffSettings buff = artifactRecord.Item.GetExtension<Artifact>().Buff;
                if (buff)
                {
                    foreach (AbstractBuffComponent component in buff.Components)
                    {
                        component.GetBuffValueDisplays(ref values, hero, null);
                    }
                }
                Host.Print("  Artifact: " + ItemName(artifactRecord) + (values.Count > 0 ? " (" + Values(values) + ")" : ""));
            }

            // UpdateSkills: the unlocked skills, the locked ones with the rank that unlocks them
            HeroBehaviour behaviour = hero.Settings.GetBehaviour<HeroBehaviour>();
            List<string> skills = new List<string>();
            for (int i = 0; i < behaviour.NumSkills; i++)
            {
                SkillSettings skill = behaviour.GetSkillAt(i);
                if (skill)
                {
                    string state = !hero.IsSkillUnlocked(i) ? "locked until rank " + GameSettings.GetSkillUnlockRank(i)
                        : hero.ActiveSkill != null && hero.ActiveSkill.SkillSettingsId == skill.Id ? "active, " + Left(hero.ActiveSkill.TimeLeft) + " left"
                        : "ready";
                    skills.Add(string.Format("{0}. {1} ({2})", i + 1, Localizer.Get(skill.Name), state));
                }
            }
            Host.Print("  Skills: " + (skills.Count > 0 ? string.Join(", ", skills) : "-"));

            // UpdateAgents
            List<AgentRecord> members = new List<AgentRecord>();
            for (int i = 0; i < subCaravan.NumberOfAgents; i++)
            {
                members.Add(subCaravan.GetAgentAt(i));
            }
            Host.Print(string.Format("  Group {0}/{1}: {2}", members.Count, hero.NumberOfMaxAuxSlots, Names(members)));
        }

        #endregion

        #region Experience

        // AddXP action / LocalPlayer.AddReward: CaravanRecord.AddExperience -> HeroRecord.AddExperience for each hero; here for one
        private static void Experience(string[] args)
        {
            HeroRecord hero = FindHero(args[0]);
            int amount = int.Parse(args[1], CultureInfo.InvariantCulture);
            if (hero && !hero.AddExperience(amount))
            {
                Host.Print(hero.GetLocalizedAgentName() + " gains no experience (XP " + hero.Experience + ").");
            }
        }

        // UIHeroItem / UIHeroInfoWindow.HandleHeroExperienceChangedEvent: the XP message and the level-up effect
        private static void HandleHeroExperienceChanged(HeroExperienceChanged e)
        {
            HeroRecord hero = e.Hero;
            Host.Print(string.Format("{0}: +{1} XP, {2}/{3}{4}", hero.GetLocalizedAgentName(), e.Points, hero.Experience,
                GameSettings.GetNeededXP(hero.Rank), hero.CanLevelUp() ? " - ready to level up (train at a guild)" : ""));
        }

        // UILevelUpDialog: shown with the event's LevelUpResult (UpdateInfo, UpdateStats, UpdateUnlock)
        private static void HandleHeroLevelChanged(HeroLevelChanged e)
        {
            LevelUpResult result = e.Result;
            Host.Print(string.Format("Level up! {0}, {1}, {2} {3}: health +{4}, offense +{5}, defense +{6}, guile +{7}, aggressive +{8}, rational +{9}, emotional +{10}",
                result.Hero.GetLocalizedAgentName(), Localizer.Get(HeroBehaviour.GetProfessionsLocaId(result.Hero.ProfessionType)),
                Localizer.Get("HeroInfo.Label.Rank"), result.NewRank, result.MaxHealthIncrease, result.OffensiveIncrease, result.DefensiveIncrease,
                result.GuileIncrease, result.AggressiveIncrease, result.RationalIncrease, result.EmotionalIncrease));
            SkillSettings skill = result.GetUnlockedSkill();
            if (skill)
            {
                Host.Print("  New skill: " + Localizer.Get(skill.Name));
            }
            if (result.GetNumUnlockedAuxiliarySlots() > 0)
            {
                Host.Print("  New auxiliary slots: " + result.GetNumUnlockedAuxiliarySlots());
            }
        }

        #endregion

        #region Items

        // UIHeroItem.HandleItemDroppedEvent (an artifact dropped on the hero medal) -> hero.EquipItem(item, false);
        // UIHeroItem.HandleItemDragOverEvent rejects the drop unless CanEquipItem gives None
        private static void Equip(string[] args)
        {
            ItemRecord item = FindItem(args[0], ItemType.Artifact);
            HeroRecord hero = item != null ? FindHero(args[1]) : null;
            if (!hero)
            {
                return;
            }

            ItemEquipError error = hero.CanEquipItem(item, false);
            if (error != ItemEquipError.None)
            {
                Host.Print(hero.GetLocalizedAgentName() + " cannot equip " + ItemName(item) + ": " + error + ".");
                return;
            }

            if (hero.EquipItem(item, false))
            {
                Host.Print(hero.GetLocalizedAgentName() + " equips " + ItemName(item) + ".");
                PrintHeroBuffs(hero);
            }
        }

        // UIHeroItem.HandleItemDroppedEvent (a consumable dropped on the hero medal) -> hero.ConsumeItem(item)
        private static void Consume(string[] args)
        {
            ItemRecord item = FindItem(args[0], ItemType.Consumable);
            HeroRecord hero = item != null ? FindHero(args[1]) : null;
            if (!hero)
            {
                return;
            }

            if (hero.ConsumeItem(item))
            {
                Host.Print(hero.GetLocalizedAgentName() + " consumes " + ItemName(item) + ".");
            }
            else
            {
                Host.Print(hero.GetLocalizedAgentName() + " cannot consume " + ItemName(item) + ".");
            }
        }

        #endregion

        #region Skills and buffs

        // UISkillItem.OnClick -> CurrentHero.ActivateSkill(CurrentSkill)
        private static void Skill(string[] args)
        {
            HeroRecord hero = FindHero(args[0]);
            if (!hero)
            {
                return;
            }

            HeroBehaviour behaviour = hero.Settings.GetBehaviour<HeroBehaviour>();
            List<SkillSettings> skills = new List<SkillSettings>(behaviour.ActiveSkills);
            SkillSettings skill = Find(skills, args[1], s => s ? Localizer.Get(s.Name) : null);
            if (!skill)
            {
                Host.Print(hero.GetLocalizedAgentName() + " has no skill '" + args[1] + "'. Type 'hero " + args[0] + "'.");
                return;
            }

            SkillError error = hero.ActivateSkill(skill);
            if (error != SkillError.None)
            {
                Host.Print(Localizer.Get(skill.Name) + " cannot be used: " + error + ".");
                return;
            }
            Host.Print(hero.GetLocalizedAgentName() + " uses " + Localizer.Get(skill.Name) + "; ready again in " + Left(hero.ActiveSkill.TimeLeft) + ".");
        }

        // UIHeroItem / UIBuffItem tooltips: the buffs that affect each hero, their values (GetBuffValueDisplays) and time left
        private static void Buffs(string[] args)
        {
            List<HeroRecord> heroes;
            if (args.Length > 0)
            {
                HeroRecord hero = FindHero(args[0]);
                if (!hero)
                {
                    return;
                }
                heroes = new List<HeroRecord> { hero };
            }
            else
            {
                CaravanRecord caravan = GetCaravan();
                if (!caravan)
                {
                    return;
                }
                heroes = caravan.GetHeroes((HeroProfessionType)~0);
            }

            foreach (HeroRecord hero in heroes)
            {
                PrintHeroBuffs(hero);
            }
        }

        private static void PrintHeroBuffs(HeroRecord hero)
        {
            List<string> lines = new List<string>();
            CaravanTime now = GameTimeManager.Instance.Time;
            foreach (BuffRecord buff in hero.GetAffectingBuffs())
            {
                List<BuffValueDisplay> values = new List<BuffValueDisplay>();
                foreach (AbstractBuffComponent component in buff.Settings.Components)
                {
                    component.GetBuffValueDisplays(ref values, hero, buff.GetBuffComponentRecord(component));
                }
                if (buff.Settings.Execution == BuffExecution.Duration)
                {
                    values.Add(new BuffValueDisplay { labelLocaId = "left", value = Left(buff.EndTime - now) });
                }
                lines.Add(Localizer.Get(buff.Settings.Name) + (values.Count > 0 ? " (" + Values(values) + ")" : ""));
            }
            Host.Print(string.Format("  {0}: {1}", hero.GetLocalizedAgentName(), lines.Count > 0 ? string.Join(", ", lines) : "no buffs"));
        }

        #endregion

        #region Groups

        // UIHeroItem.HandleItemDroppedEvent (a UIAgentItem of the hero info window, draggable unless CanLeaveGroup says no,
        // dropped on another hero medal)
        private static void Assign(string[] args)
        {
            AgentRecord agentRecord = FindMember(args[0]);
            HeroRecord hero = agentRecord ? FindHero(args[1]) : null;
            if (!hero)
            {
                return;
            }
            if (!CanLeaveGroup(agentRecord))
            {
                Host.Print(agentRecord.GetLocalizedAgentName() + " cannot leave " + agentRecord.GetHero().GetLocalizedAgentName() + "'s group.");
                return;
            }

            SubCaravanRecord subCaravanRecord = hero.GetSubCaravan();
            CaravanError canAdd = subCaravanRecord.CanAddAgent(agentRecord);
            if (canAdd == CaravanError.None)
            {
                CaravanError removeResult = agentRecord.GetSubCaravan().RemoveAgent(agentRecord, true);
                if (removeResult == CaravanError.None)
                {
                    subCaravanRecord.AddAgent(agentRecord, false);
                    Host.Print(agentRecord.GetLocalizedAgentName() + " joins " + hero.GetLocalizedAgentName() + "'s group.");
                }
            }
            else if ((canAdd & CaravanError.AgentIsAlreadyInSubCaravan) == 0)
            {
                if ((canAdd & CaravanError.HeroIsQuestMember) != 0)
                {
                    Host.Print(Localizer.Get("GameMessage.Text.CantAddAgentToQuestHero"));
                }
                else if ((canAdd & CaravanError.MaxNumberOfAgentsReached) != 0)
                {
                    Host.Print(Localizer.Get("GameMessage.Text.NotEnoughAuxSlots"));
                }
            }
            else
            {
                Host.Print(agentRecord.GetLocalizedAgentName() + " is in " + hero.GetLocalizedAgentName() + "'s group already.");
            }
        }

        // A hero: UIHeroInfoWindow's dismiss button (shown by UpdateInfo if the hero is neither the avatar nor a quest member
        // and stands at an encounter) -> HandleDismissHeroButtonClickedEvent, and the message box's Yes.
        // A member of a group: UIAgentItem's dismiss button (shown unless it or its hero is a quest member) ->
        // HandleDismissButtonClickEvent, and the message box's Yes.
        private static void Dismiss(string[] args)
        {
            CaravanRecord caravan = GetCaravan();
            if (!caravan)
            {
                return;
            }

            HeroRecord hero = Find(caravan.GetHeroes((HeroProfessionType)~0), args[0], h => h.GetLocalizedAgentName());
            if (hero)
            {
                if (hero.IsAvatar || hero.CurrentEncounterRecord == null)
                {
                    Host.Print(hero.GetLocalizedAgentName() + " cannot be dismissed.");
                }
                else if (hero.IsQuestMember)
                {
                    Host.Print(Localizer.Get("GameMessage.Text.HeroCantBeDismissedFinishQuest"));
                }
                else if (hero.TryRemoveFromCaravan(true))
                {
                    if (!hero.Settings.Unique)
                    {
                        LocalPlayer.Instance.Record.RemoveAgent(hero);
                    }
                    Host.Print(hero.GetLocalizedAgentName() + " leaves the caravan with the group.");
                }
                return;
            }

            AgentRecord agentRecord = FindMember(args[0]);
            if (!agentRecord)
            {
                return;
            }
            if (!CanLeaveGroup(agentRecord))
            {
                Host.Print(agentRecord.GetLocalizedAgentName() + " cannot be dismissed.");
                return;
            }

            SubCaravanRecord subCaravan = agentRecord.GetSubCaravan();
            if (subCaravan)
            {
                subCaravan.RemoveAgent(agentRecord, true);
                Host.Print(agentRecord.GetLocalizedAgentName() + " leaves the caravan.");
            }
        }

        #endregion

        #region Helpers

        // UIAgentItem.ShouldShowDismissButton / IsDraggable: not a quest member, nor in the group of one
        private static bool CanLeaveGroup(AgentRecord agentRecord)
        {
            HeroRecord hero = agentRecord.GetHero();
            return !agentRecord.IsQuestMember && !(hero && hero.IsQuestMember);
        }

        private static CaravanRecord GetCaravan()
        {
            if (LocalPlayer.Instance == null || !LocalPlayer.Instance.IsInitialized)
            {
                Host.Print("Start or load a game first.");
                return null;
            }
            return LocalPlayer.Instance.Record.CaravanRecord;
        }

        // A hero of the caravan by number (as 'heroes' lists them) or name
        private static HeroRecord FindHero(string key)
        {
            CaravanRecord caravan = GetCaravan();
            if (!caravan)
            {
                return null;
            }
            HeroRecord hero = Find(caravan.GetHeroes((HeroProfessionType)~0), key, h => h.GetLocalizedAgentName());
            if (!hero)
            {
                Host.Print("No hero '" + key + "'. Type 'heroes'.");
            }
            return hero;
        }

        // An auxiliary or animal of a group by name, or by number in the order 'heroes' lists them
        private static AgentRecord FindMember(string key)
        {
            CaravanRecord caravan = GetCaravan();
            if (!caravan)
            {
                return null;
            }
            List<AgentRecord> members = new List<AgentRecord>();
            foreach (HeroRecord hero in caravan.GetHeroes((HeroProfessionType)~0))
            {
                hero.GetAuxiliariesAndAnimals(ref members);
            }
            AgentRecord member = Find(members, key, a => a.GetLocalizedAgentName());
            if (!member)
            {
                Host.Print("No auxiliary or animal '" + key + "'. Type 'heroes'.");
            }
            return member;
        }

        // An item of the caravan inventory of the type, by name or by number among the items of that type
        private static ItemRecord FindItem(string key, ItemType type)
        {
            CaravanRecord caravan = GetCaravan();
            if (!caravan)
            {
                return null;
            }
            List<ItemRecord> items = caravan.Inventory.Items.FindAll(item => item.ItemType == type);
            ItemRecord itemRecord = Find(items, key, ItemName);
            if (itemRecord == null)
            {
                Host.Print("No " + type.ToString().ToLowerInvariant() + " '" + key + "' in the caravan inventory.");
            }
            return itemRecord;
        }

        // The entry by its number (1-based) or by its name (case-insensitive), or null
        private static T Find<T>(List<T> list, string key, Func<T, string> name) where T : class
        {
            int number;
            if (int.TryParse(key, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                return number >= 1 && number <= list.Count ? list[number - 1] : null;
            }
            return list.Find(entry => string.Equals(name(entry), key, StringComparison.OrdinalIgnoreCase));
        }

        private static string ItemName(ItemRecord item)
        {
            return Localizer.Get(item.Item.Name);
        }

        private static string Names(List<AgentRecord> agents)
        {
            List<string> names = agents.ConvertAll(a => a.GetLocalizedAgentName() + " " + a.Health + "/" + a.MaxHealth);
            return names.Count > 0 ? string.Join(", ", names) : "-";
        }

        // Game time as hours and minutes
        private static string Left(CaravanTime time)
        {
            return string.Format("{0}h {1:00}m", time.Days * 24 + time.Hours, time.Minutes);
        }

        private static string Values(List<BuffValueDisplay> values)
        {
            return string.Join(", ", values.ConvertAll(v => Localizer.Get(v.labelLocaId) + " " + v.value));
        }

        #endregion
    }
}
