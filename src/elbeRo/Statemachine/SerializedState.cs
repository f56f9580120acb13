#region Using Directives

using System.Collections.Generic;
using elbeRo.Graphs;
using UnityEngine;

#endregion

namespace elbeRo.Statemachine
{
    /// <summary>
    /// The implementation of the IState interface: a node that owns the actions run while it is active.
    /// </summary>
    [System.Serializable]
    public class SerializedState : SerializedNode, IState
    {
        #region Fields

        [SerializeField]
        [HideInInspector]
        protected List<SerializedAction> actions;

        #endregion

        #region Properties

        public IStatemachine ParentStatemachine
        {
            get { return Parent as IStatemachine; }
        }

        public int NumActions
        {
            get { return actions.Count; }
        }

        #endregion

        #region SerializedState Object

        protected override void OnEnable()
        {
            base.OnEnable();

            if (actions == null)
                actions = new List<SerializedAction>();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            for (int i = 0, iC = actions.Count; i < iC; i++)
            {
                if (actions[i] != null)
                    ELBEROTools.DestroyImmediate(actions[i], true);
            }
        }

        public override Object Instantiate(IGraph parent)
        {
            SerializedState instance = (SerializedState)base.Instantiate(parent);

            instance.actions = new List<SerializedAction>(actions.Count);
            for (int i = 0, iC = actions.Count; i < iC; i++)
            {
                if (actions[i] != null)
                    instance.actions.Add((SerializedAction)actions[i].Instantiate(instance));
            }

            return instance;
        }

        #endregion

        #region Methods

        public IAction GetAction(int i)
        {
            return actions[i];
        }

        /// <summary>
        /// Called when the state becomes the active state: calls OnStateEnter on the enabled actions.
        /// </summary>
        public virtual void OnEnter()
        {
            for (int i = 0; i < actions.Count; i++)
            {
                if (actions[i] != null && actions[i].Enabled)
                    actions[i].OnStateEnter();
            }
        }

        /// <summary>
        /// Called when the state stops being the active state: calls OnStateExit on the enabled actions.
        /// </summary>
        public virtual void OnExit()
        {
            for (int i = 0; i < actions.Count; i++)
            {
                if (actions[i] != null && actions[i].Enabled)
                    actions[i].OnStateExit();
            }
        }

        /// <summary>
        /// Called every update while the state is active: calls OnStateUpdated on the enabled actions.
        /// </summary>
        public virtual void OnUpdate()
        {
            for (int i = 0; i < actions.Count; i++)
            {
                if (actions[i] != null && actions[i].Enabled)
                    actions[i].OnStateUpdated();
            }
        }

        #endregion
    }
}
