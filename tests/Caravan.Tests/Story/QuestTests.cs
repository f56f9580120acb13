using System.Collections.Generic;
using Caravan.ItemSystem;
using Caravan.QuestSystem;
using elbeRo.Graphs;
using Xunit;

namespace Caravan.Tests.Story
{
    /// <summary>F3: a quest starts, advances its sub quests, succeeds with its reward and survives a save and load.</summary>
    public class QuestTests : StoryTest
    {
        private static int Status(QuestRecord quest, string subQuest)
        {
            int value;
            quest.TryGetSubQuestStateValue(GraphUtilities.StringToHash(subQuest), out value);
            return value;
        }

        private static int Count(string itemId)
        {
            List<ItemRecord> items = new List<ItemRecord>();
            Player.CaravanRecord.Inventory.GetItems(ref items);
            return items.FindAll(i => i.Item.Id == itemId).Count;
        }

        [Fact]
        public void F3_TheLetterIsAcceptedDeliveredAndRewardedAcrossASaveAndLoad()
        {
            List<QuestStarted> started = Listen<QuestStarted>();
            List<QuestSucceeded> succeeded = Listen<QuestSucceeded>();
            Run("talk Zahir");
            Run("answer 1");
            Assert.Single(started);
            Assert.Equal((int)SubQuestStateStatus.Running, Status(Letter, "Deliver"));
            Assert.Contains("- Zahir gave you a sealed letter.", Run("quests"));

            Run("save");
            Run("menu");
            Run("continue");
            Assert.Equal(QuestStateType.Active, Letter.State);
            Assert.Equal((int)SubQuestStateStatus.Running, Status(Letter, "Deliver"));

            int credits = Player.Credits;
            int xp = Player.CaravanRecord.GetAvatar().Experience;
            TravelTo("Bosra");
            Assert.Equal(QuestStateType.Succeeded, Letter.State);
            Assert.Single(succeeded);
            Assert.Equal((int)SubQuestStateStatus.Succeeded, Status(Letter, "Deliver"));
            Assert.Equal((int)SubQuestStateStatus.Succeeded, Status(Letter, "Delivered"));
            Assert.Equal(credits + 150, Player.Credits);
            Assert.Equal(xp + 40, Player.CaravanRecord.GetAvatar().Experience);
            Assert.Equal(1, Count("item-incense"));

            string log = Run("quests");
            Assert.Contains("1. A letter for Bosra (Succeeded)", log);
            Assert.Contains("(nothing to track)", log);
            string details = Run("quest 1");
            Assert.Contains("[x] You delivered the letter in Bosra.", details);
            Assert.Contains("Reward: 40 XP, 150", details);

            // Over and saved: loading neither restarts it nor rewards it again
            Run("save");
            Run("menu");
            Run("continue");
            Frames(2);
            Assert.Equal(QuestStateType.Succeeded, Letter.State);
            Assert.Equal(credits + 150, Player.Credits);
            Assert.Null(Letter.GetRuntime());
        }
    }
}
