using System.Collections.Generic;
using System.IO;
using Caravan.DialogSystem;
using Caravan.ItemSystem;
using Caravan.QuestSystem;
using UnityEngine;
using Xunit;

namespace Caravan.Tests.Story
{
    /// <summary>F4: the dialog box runs a dialog: lines, valid answers and the chosen answer's actions.</summary>
    public class DialogTests : StoryTest
    {
        private static int Dates()
        {
            List<ItemRecord> items = new List<ItemRecord>();
            Player.CaravanRecord.Inventory.GetItems(ref items);
            return items.FindAll(i => i.Item.Id == "item-dates").Count;
        }

        [Fact]
        public void F4_TheDialogBoxShowsTheLineAndRunsTheChosenAnswer()
        {
            string dialog = Run("talk Zahir");
            Assert.Contains("Zahir (to Ali): Peace be upon you, traveller. Will you carry this letter to Bosra?", dialog);
            Assert.Contains("1. I will carry it.", dialog);
            Assert.Contains("2. Not now.", dialog);
            Assert.Same(Player.CaravanRecord.GetAvatar(), DialogBox.CurrentDialogInstance.Listener);
            Assert.True(GameTime.GameTimeManager.Instance.GameTimePaused);

            // The answer's actions start the quest and give provisions; its transition ends the dialog
            Run("answer 1");
            Assert.Equal(QuestStateType.Active, Letter.State);
            Assert.Equal(1, Dates());
            Assert.True(DialogBox.IsHiding);
            Assert.Null(DialogBox.CurrentDialogInstance);
            Assert.False(GameTime.GameTimeManager.Instance.GameTimePaused);
        }

        [Fact]
        public void DecliningRunsNoneOfTheAcceptActions()
        {
            Run("talk Zahir");
            Assert.Contains("The dialog box is closed.", Run("answer 2"));
            Assert.Null(Letter);
            Assert.Equal(0, Dates());
        }
    

        [Fact]
        public void OnlyAnswersWhoseTransitionConditionsHoldAreOffered()
        {
            Engine.ResourcesPath = Path.Combine(System.AppContext.BaseDirectory, "Data", "Story");
            DialogRuntime runtime = new DialogRuntime(Resources.Load<DialogController>("Riddle"), null, null);
            runtime.Start();
            DialogLine line = (DialogLine)runtime.State;

            Assert.Equal(new[] { "Guess" }, runtime.DialogController.GetValidAnswers(line).ConvertAll(a => a.UniqueName));
            runtime.DialogController.SetBool("knowsAnswer", true);
            Assert.Equal(new[] { "Solve", "Guess" }, runtime.DialogController.GetValidAnswers(line).ConvertAll(a => a.UniqueName));

            // A line holds the dialog until an answer is chosen
            runtime.Update();
            Assert.Same(line, runtime.State);
        }
    }
}
