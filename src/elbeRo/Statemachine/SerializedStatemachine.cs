#region Using Directives

using elbeRo.Graphs;
using UnityEngine;

#endregion

namespace elbeRo.Statemachine
{
    /// <summary>
    /// The implementation of the IStatemachine interface: a graph whose nodes are states.
    /// </summary>
    [System.Serializable]
    public class SerializedStatemachine : SerializedGraph, IStatemachine
    {
        #region Properties

        public IState DefaultState
        {
            get { return DefaultNode as IState; }
        }

        #endregion

        #region Methods

        public IState FindStateByName(string uniqueName)
        {
            return FindNodeByName(uniqueName) as IState;
        }

        /// <summary>
        /// Finds a state by its guid hash, or else by the hash of its unique name.
        /// </summary>
        public IState FindState(int uniqueNameHash)
        {
            INode node = FindNode(uniqueNameHash);
            if (node == null)
                node = NodesRecursive.Find((INode s) => { return GraphUtilities.StringToHash(s.UniqueName) == uniqueNameHash; });
            return node as IState;
        }

        #endregion
    }
}
