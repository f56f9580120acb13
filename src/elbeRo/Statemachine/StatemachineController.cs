#region Using Directives

using System.Collections.Generic;
using elbeRo.Graphs;
using elbeRo.Statemachine.Conditions;
using UnityEngine;

#endregion

namespace elbeRo.Statemachine
{
    /// <summary>
    /// The asset root of a statemachine: owns the root statemachine and the parameters
    /// the actions and conditions of its states and transitions refer to.
    /// </summary>
    public class StatemachineController : GraphController
    {
        #region Fields

        [SerializeField]
        [HideInInspector]
        protected List<SerializedParameter> parameters;

        #endregion

        #region Properties

        /// <summary>
        /// The root statemachine of this controller.
        /// </summary>
        public SerializedStatemachine RootStatemachine
        {
            get { return rootGraph as SerializedStatemachine; }
        }

        #endregion

        #region Messages

        protected override void OnEnable()
        {
            base.OnEnable();

            if (parameters == null)
                parameters = new List<SerializedParameter>();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            for (int i = 0, iC = parameters.Count; i < iC; i++)
            {
                if (parameters[i] != null)
                    ELBEROTools.DestroyImmediate(parameters[i], true);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates a runtime copy of the controller, its graph and its parameters. The actions and
        /// conditions of the copy refer to the copied parameters.
        /// </summary>
        public override Object Instantiate()
        {
            StatemachineController instance = (StatemachineController)base.Instantiate();

            instance.parameters = new List<SerializedParameter>(parameters.Count);
            for (int i = 0, iC = parameters.Count; i < iC; i++)
            {
                SerializedParameter parameter = parameters[i];
                if (parameter == null)
                    continue;

                SerializedParameter parameterInstance = (SerializedParameter)Object.Instantiate(parameter);
                parameterInstance.name = parameter.name;
                parameterInstance.hideFlags = HideFlags.DontSave;
                parameterInstance.controller = instance;
                instance.parameters.Add(parameterInstance);
            }

            List<AbstractParameter> references = new List<AbstractParameter>();
            SerializedGraph graph = instance.rootGraph;
            if (graph != null)
            {
                List<INode> nodes = graph.NodesRecursive;
                for (int i = 0, iC = nodes.Count; i < iC; i++)
                {
                    SerializedState state = nodes[i] as SerializedState;
                    if (state == null)
                        continue;

                    for (int j = 0, jC = state.NumActions; j < jC; j++)
                    {
                        SerializedAction action = state.GetAction(j) as SerializedAction;
                        if (action != null)
                            action.CollectObjectsUsingParameters(ref references);
                    }
                }

                List<Graphs.ITransition> transitions = graph.TransitionsRecursive;
                for (int i = 0, iC = transitions.Count; i < iC; i++)
                {
                    SerializedTransition transition = transitions[i] as SerializedTransition;
                    if (transition == null)
                        continue;

                    for (int j = 0, jC = transition.NumConditions; j < jC; j++)
                    {
                        SerializedCondition condition = transition.GetCondition(j) as SerializedCondition;
                        if (condition != null)
                            condition.CollectObjectsUsingParameters(ref references);
                    }
                }
            }

            // Point the references at the parameters of the instance
            for (int i = 0, iC = references.Count; i < iC; i++)
            {
                AbstractParameter reference = references[i];
                if (reference.Parameter != null)
                {
                    int index = instance.FindParameter(reference.Parameter.hash);
                    reference.Parameter = index >= 0 ? instance.parameters[index] : reference.Parameter;
                }
            }

            return instance;
        }

        /// <summary>
        /// Returns the index of the parameter with the given name, or -1.
        /// </summary>
        public int FindParameter(string name)
        {
            for (int i = 0, iC = parameters.Count; i < iC; i++)
            {
                if (parameters[i] != null && parameters[i].name == name)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Returns the index of the parameter with the given hash, or -1.
        /// </summary>
        public int FindParameter(int hash)
        {
            for (int i = 0, iC = parameters.Count; i < iC; i++)
            {
                if (parameters[i] != null && parameters[i].hash == hash)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Returns the parameter at the given index, or null.
        /// </summary>
        public SerializedParameter GetSerializedParameter(int index)
        {
            return index >= 0 && index < parameters.Count ? parameters[index] : null;
        }

        public void SetBool(string name, bool value)
        {
            SerializedParameter parameter = GetParameter(name);
            if (parameter) parameter.BoolValue = value;
        }

        public void SetInt(string name, int value)
        {
            SerializedParameter parameter = GetParameter(name);
            if (parameter) parameter.IntValue = value;
        }

        public void SetFloat(string name, float value)
        {
            SerializedParameter parameter = GetParameter(name);
            if (parameter) parameter.FloatValue = value;
        }

        public void SetString(string name, string value)
        {
            SerializedParameter parameter = GetParameter(name);
            if (parameter) parameter.StringValue = value;
        }

        public void SetVector2(string name, Vector2 value)
        {
            SerializedParameter parameter = GetParameter(name);
            if (parameter) parameter.Vector2Value = value;
        }

        public void SetVector3(string name, Vector3 value)
        {
            SerializedParameter parameter = GetParameter(name);
            if (parameter) parameter.Vector3Value = value;
        }

        public void SetQuaternion(string name, Quaternion value)
        {
            SerializedParameter parameter = GetParameter(name);
            if (parameter) parameter.QuaternionValue = value;
        }

        public void SetColor(string name, Color value)
        {
            SerializedParameter parameter = GetParameter(name);
            if (parameter) parameter.ColorValue = value;
        }

        public void SetObject(string name, Object value)
        {
            SerializedParameter parameter = GetParameter(name);
            if (parameter) parameter.ObjectValue = value;
        }

        /// <summary>
        /// Sets the trigger with the given name. It stays set until a trigger condition consumes it.
        /// </summary>
        public void SetTrigger(string name)
        {
            SerializedParameter parameter = GetParameter(name);
            if (parameter) parameter.BoolValue = true;
        }

        /// <summary>
        /// Sets the trigger with the given hash. It stays set until a trigger condition consumes it.
        /// </summary>
        public void SetTrigger(int hash)
        {
            SerializedParameter parameter = GetSerializedParameter(FindParameter(hash));
            if (parameter)
                parameter.BoolValue = true;
            else
                Debug.LogWarning(string.Format("Statemachine '{0}' has no parameter with hash {1}", name, hash));
        }

        private SerializedParameter GetParameter(string parameterName)
        {
            SerializedParameter parameter = GetSerializedParameter(FindParameter(parameterName));
            if (!parameter)
                Debug.LogWarning(string.Format("Statemachine '{0}' has no parameter '{1}'", name, parameterName));
            return parameter;
        }

        #endregion
    }
}
