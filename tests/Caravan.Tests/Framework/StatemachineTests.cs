using System.Collections.Generic;
using System.IO;
using elbeRo.Statemachine;
using UnityEngine;
using Xunit;

namespace Caravan.Tests.Framework
{
    /// <summary>F1: a state machine asset runs its actions, conditions and transitions.</summary>
    public class StatemachineTests : EngineTest
    {
        private readonly StatemachineController template;

        public StatemachineTests()
        {
            Engine.ResourcesPath = Path.Combine(System.AppContext.BaseDirectory, "Data", "Framework");
            template = Resources.Load<StatemachineController>("Statemachine");
        }

        private static string Name(StatemachineRuntime runtime)
        {
            return runtime.State.UniqueName;
        }

        private static int Count(StatemachineController controller)
        {
            return controller.GetSerializedParameter(controller.FindParameter("count")).IntValue;
        }

        [Fact]
        public void RunsActionsAndTakesTransitionsWhenTheirConditionsHold()
        {
            var runtime = new StatemachineRuntime(template);
            var entered = new List<string>();
            runtime.OnStateEnter += (r, state, last) => entered.Add(state.UniqueName);

            runtime.Start();
            Assert.Equal("A", Name(runtime));
            Assert.Equal(5, Count(runtime.Controller));

            runtime.Update();
            Assert.Equal("A", Name(runtime));

            runtime.Controller.SetTrigger("go");
            runtime.Update();
            Assert.Equal("B", Name(runtime));
            runtime.Update();
            Assert.Equal("B", Name(runtime));

            runtime.Controller.SetInt("count", 7);
            runtime.Update();
            Assert.Equal("C", Name(runtime));

            // the transition from any state
            runtime.Controller.SetInt("count", 100);
            runtime.Update();
            Assert.Equal("A", Name(runtime));
            Assert.Equal(new[] { "A", "B", "C", "A" }, entered);
        }

        [Fact]
        public void ObjectAndInstanceParametersWithoutAValuePrintAsEmpty()
        {
            var instance = ScriptableObject.CreateInstance<SerializedParameter>();
            instance.type = ParameterType.Instance;
            var gameObject = ScriptableObject.CreateInstance<SerializedParameter>();
            gameObject.type = ParameterType.GameObject;
            ObjectParameter constant = (Object)null;

            Assert.Equal("", instance.ToString());
            Assert.Equal("", gameObject.ToString());
            Assert.Equal("", constant.ToString());
            Assert.Equal("", new InstanceParameter { Parameter = instance }.ToString());
        }

        [Fact]
        public void TriggerIsConsumedOnce()
        {
            var runtime = new StatemachineRuntime(template);
            runtime.Start();
            runtime.Controller.SetTrigger("go");
            runtime.Update();
            runtime.SetState(runtime.Controller.RootStatemachine.FindStateByName("A"));
            runtime.Update();

            Assert.Equal("A", Name(runtime));
        }

        [Fact]
        public void RuntimesWorkOnTheirOwnCopyOfTheAsset()
        {
            var first = new StatemachineRuntime(template);
            var second = new StatemachineRuntime(template);
            first.Start();
            second.Start();

            first.Controller.SetTrigger("go");
            first.Update();
            second.Update();

            Assert.Equal("B", Name(first));
            Assert.Equal("A", Name(second));
            Assert.Equal(1, Count(template));

            first.Dispose();
            Engine.Step();
            Assert.Null(first.State);
            Assert.True(template);
        }
    }
}
