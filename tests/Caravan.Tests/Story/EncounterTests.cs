using Caravan.QuestSystem;
using Xunit;

namespace Caravan.Tests.Story
{
    /// <summary>F2: encounters fire their statemachines; interactable points seat agents and open their screen.</summary>
    public class EncounterTests : StoryTest
    {
        [Fact]
        public void F2_TheQuestPointOpensZahirsDialogAndReachingBosraRunsItsStatemachine()
        {
            Assert.Contains("QuestGiver (Quest): Zahir", Run("points"));
            Assert.Contains("Zahir (to Ali): Peace be upon you", Run("talk QuestGiver"));
            Assert.False(DialogBox.IsHiding);
            Assert.Equal("agent-sage-zahir", DialogBox.CurrentDialogInstance.Speaker.Settings.Id);
            Run("answer 2");
            Assert.Null(Letter);

            // Bosra's statemachine: onEncounterReached enters "Reached", whose action sets the quest's "delivered" trigger
            TravelTo("Bosra");
            Assert.NotNull(Letter);
            Assert.Equal(QuestStateType.Initial, Letter.State);
        }

        [Fact]
        public void ArrivingBeforeTheQuestIsAcceptedDeliversNothing()
        {
            TravelTo("Bosra");
            TravelTo("Petra");
            Run("talk Zahir");
            Run("answer 1");
            Frames(2);

            int deliver, delivered;
            Assert.Equal(QuestStateType.Active, Letter.State);
            Assert.True(Letter.TryGetSubQuestStateValue(elbeRo.Graphs.GraphUtilities.StringToHash("Deliver"), out deliver));
            Assert.Equal((int)SubQuestStateStatus.Running, deliver);
            Assert.False(Letter.TryGetSubQuestStateValue(elbeRo.Graphs.GraphUtilities.StringToHash("Delivered"), out delivered));
        }

        [Fact]
        public void CommandsRefuseWhatThePointsAndTheDialogBoxDoNotOffer()
        {
            Assert.Contains("Nobody gives quests there", Run("talk Market"));
            Assert.True(DialogBox.IsHiding);
            Assert.Contains("No point or agent 'Nobody' here", Run("talk Nobody"));
            Assert.Contains("No dialog is shown.", Run("answer 1"));

            Run("talk Zahir");
            Assert.Contains("No answer 3.", Run("answer 3"));
            Assert.False(DialogBox.IsHiding);
            Assert.Contains("No quest 'Letter' in the quest log.", Run("quest Letter"));
        }
    }
}
