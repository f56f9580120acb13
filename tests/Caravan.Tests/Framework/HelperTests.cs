using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Caravan.Tests.Framework
{
    /// <summary>G10: the helpers offered to callers, on the frame loop.</summary>
    public class HelperTests : EngineTest
    {
        [Fact]
        public void ThreadingRunsQueuedWorkOnTheMainThreadAfterItsDelay()
        {
            Threading.Instance.ToString();
            var ran = new List<string>();
            Threading.QueueOnMainThread(() => ran.Add("now"));
            Threading.QueueOnMainThread(() => ran.Add("later"), 0.5f);
            Threading.QueueOnMainThread(() => ran.Add("named"), 0.1f, "save");
            Threading.QueueOnMainThread(() => ran.Add("named again"), 0.3f, "save");

            Frames(1);
            Assert.Equal(new[] { "now" }, ran);
            Frames(15);
            Assert.Equal(new[] { "now" }, ran);
            Frames(30);
            Assert.Equal(new[] { "now", "named", "later" }, ran);
        }

        [Fact]
        public void LabelSubstitutionShowsEachNewValueOfAKey()
        {
            var go = new GameObject("Label");
            UILabel label = go.AddComponent<UILabel>();
            label.text = "{count} coins";
#pragma warning disable 618 // the obsolete component is still offered
            var substitution = go.AddComponent<UILocalizeSubstitution>();
#pragma warning restore 618
            Frames(1);

            substitution.SetValue("count", 5);
            Assert.Equal("5 coins", label.text);
            substitution.SetValue("count", 7);
            Assert.Equal("7 coins", label.text);
            label.text = "{count} gold";
            Frames(1);
            Assert.Equal("7 gold", label.text);
        }

        [Fact]
        public void CounterCountsUpToTheTargetThenCompletes()
        {
            var values = new List<int>();
            bool started = false, completed = false;
            CounterTools.StartCountUpTime(0, 30, 1f, 0.5f, values.Add, () => started = true, () => completed = true);

            Frames(20);
            Assert.False(started);
            Frames(40);
            Assert.True(started);
            Assert.False(completed);
            Frames(40);
            Assert.True(completed);
            Assert.Equal(30, values[values.Count - 1]);
            Assert.True(values.Count > 10);
            for (int i = 1; i < values.Count; i++)
            {
                Assert.True(values[i] >= values[i - 1]);
            }
        }

        [Fact]
        public void SceneLoadAnnouncesStartAndEndAndSkipsASecondLoad()
        {
            var seen = new List<string>();
            System.Action<string> onStart = name => seen.Add("start " + name);
            System.Action<string> onFinish = name => seen.Add("finish " + name);
            SceneManager.OnStartLoadLevel += onStart;
            SceneManager.OnFinishedLoadLevel += onFinish;
            try
            {
                SceneManager.LoadScene("World", name => seen.Add("done " + name));
                SceneManager.LoadScene("Menu");
                Assert.True(SceneManager.IsCurrentlyLoading);
                Frames(5);
            }
            finally
            {
                SceneManager.OnStartLoadLevel -= onStart;
                SceneManager.OnFinishedLoadLevel -= onFinish;
            }

            Assert.False(SceneManager.IsCurrentlyLoading);
            Assert.Equal(new[] { "start World", "finish World", "done World" }, seen);
        }
    }
}
