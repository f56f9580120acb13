using Caravan.Agent;
using Caravan.Buffs;
using Caravan.ItemSystem;
using Xunit;

namespace Caravan.Tests.Heroes
{
    /// <summary>
    /// Jobs D1 (experience and level up) and D2 (equip and unequip an artifact, consume an item).
    /// </summary>
    public class HeroTests : HeroTest
    {
        [Fact]
        public void D1_XpUntilTheHeroCanLevelUpThenTrainingRaisesRankStatsAndHealth()
        {
            HeroRecord nadia = (HeroRecord)Join("Heroes/Agents/Nadia");
            int offense = nadia.Attributes.offense.BaseValue, maxHealth = nadia.MaxHealth;

            Assert.Contains("+600 XP, 1600/1600 - ready to level up", Run("xp Nadia 600"));
            Run("trade guild Amira");
            string popup = Run("train Nadia");

            Assert.Contains("Level up! Nadia, Sage, Rank 4", popup);
            Assert.Contains("New auxiliary slots: 1", popup);
            Assert.Equal(4, nadia.Rank);
            Assert.InRange(nadia.MaxHealth - maxHealth, 5, 10);
            Assert.Equal(nadia.MaxHealth, nadia.Health);
            Assert.InRange(nadia.Attributes.offense.BaseValue - offense, 0, 1);
            Assert.Equal(3, nadia.NumberOfMaxAuxSlots);
            Assert.False(nadia.CanLevelUp());
        }

        [Fact]
        public void D1_ExperienceIsCappedRankStopsAt12AndTheTemplateStaysUntouched()
        {
            HeroRecord nadia = (HeroRecord)Join("Heroes/Agents/Nadia");
            HeroAttributes template = nadia.Settings.GetBehaviour<HeroBehaviour>().HeroAttributes;

            Assert.False(nadia.LevelUp(false));
            Assert.True(nadia.AddExperience(100000, false));
            Assert.Equal(GameSettings.GetMaxXP(), nadia.Experience);
            Assert.False(nadia.AddExperience(1, false));

            // the rank that unlocks the second skill names it in the level-up popup
            nadia.LevelUp(5);
            Assert.Equal("Skill.Transmutation", new LevelUpResult(nadia, 6).GetUnlockedSkill().Name);

            nadia.LevelUp(20);
            Assert.Equal(12, nadia.Rank);
            Assert.False(nadia.CanLevelUp());
            Assert.Equal(3, template.rank);
            Assert.Equal(3, template.offense.BaseValue);
            Assert.Equal(0, template.experience);
        }

        [Fact]
        public void D2_EquipTheArtifactUnequipItAndDrinkAPotion()
        {
            HeroRecord nadia = (HeroRecord)Join("Heroes/Agents/Nadia");
            int offense = nadia.Attributes.offense.EffectiveValue;

            Assert.Contains("Nadia equips Amulet.", Run("equip Amulet Nadia"));
            Assert.Equal(offense + 2, nadia.Attributes.offense.EffectiveValue);
            Assert.Null(Item("Amulet"));
            Assert.Contains("Strength (Offense +2, Defense +1)", Run("buffs Nadia"));

            Run("move Amulet");
            Assert.Null(nadia.GetEquippedItem());
            Assert.NotNull(Item("Amulet"));
            Assert.Equal(offense, nadia.Attributes.offense.EffectiveValue);
            Assert.Empty(nadia.GetActiveBuffs());

            Assert.Contains("Nadia consumes Potion.", Run("consume Potion Nadia"));
            Assert.Null(Item("Potion"));
            Assert.True(nadia.HasBuff(UnityEngine.Resources.Load<BuffSettings>("Heroes/Buffs/Healing")));
        }

        [Fact]
        public void D2_EquipAndConsumeChecksProfessionRankOwnerAndType()
        {
            HeroRecord nadia = (HeroRecord)Join("Heroes/Agents/Nadia");
            HeroRecord yusuf = (HeroRecord)Join("Heroes/Agents/Yusuf");
            ItemRecord amulet = Item("Amulet");

            Assert.Equal(ItemEquipError.WrongProfession | ItemEquipError.LevelToLow, Avatar.CanEquipItem(amulet));
            Assert.Contains("Sam cannot equip Amulet: WrongProfession, LevelToLow.", Run("equip Amulet Sam"));
            Assert.Equal(ItemEquipError.NotAnArtifact, nadia.CanEquipItem(Item("Potion")));
            Assert.Equal(ItemEquipError.DoesNotOwnItem, nadia.CanEquipItem(amulet.Item.CreateItemRecord()));
            Assert.Equal(ItemEquipError.IsNull, nadia.CanEquipItem(null));

            // an artifact a hero wears is his until it is back in the caravan inventory
            Assert.True(nadia.EquipItem(amulet));
            Assert.Equal(ItemEquipError.SameArtifact, nadia.CanEquipItem(amulet));
            Assert.Equal(ItemEquipError.DoesNotOwnItem, yusuf.CanEquipItem(amulet));
            Assert.False(yusuf.EquipItem(amulet));
            Assert.Single(nadia.GetActiveBuffs());
            Assert.Empty(yusuf.GetActiveBuffs());

            // the rose is for sages and scouts only, and stays in the inventory
            Assert.Contains("Sam cannot consume Rose.", Run("consume Rose Sam"));
            Assert.NotNull(Item("Rose"));
            Assert.Empty(Avatar.GetActiveBuffs());
        }
    }
}
