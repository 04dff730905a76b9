using Ixrano.Taldanex.Infrastructure.Conditions;
using System;
using System.Linq;

namespace Ixrano.Taldanex.ConditionFramework.Nodes
{
    internal interface IConditionTreeNode
    {   
        //Data type of the term of a node 
        NodeType NodeType { get;}
        // Checks if the node is an Operator Node
        bool IsOperatorNode { get; }
        // Node Info based on express to code mapping information
        string NodeInfo { get; }
        /// <summary>
        /// Evaluate bool values from the term of node 
        /// </summary>
        /// <param name="value"> out bool value </param>
        /// <returns>Retrun trun if the term of the node returns bool value</returns>
        bool TryEvaluate(out bool value);
        /// <summary>
        /// Evaluate long values from the term of node 
        /// </summary>
        /// <param name="value"> out long value </param>
        /// <returns>Retrun trun if the term of the node returns long value</returns>
        bool TryEvaluate(out long value);
        /// <summary>
        /// Evaluate double values from the term of node 
        /// </summary>
        /// <param name="value"> out double value </param>
        /// <returns>Retrun trun if the term of the node returns double value</returns>
        bool TryEvaluate(out double value);
        /// <summary>
        /// Evaluate string values from the term of node 
        /// </summary>
        /// <param name="value"> out string value </param>
        /// <returns>Retrun trun if the term of the node returns string value</returns>
        bool TryEvaluate(out string value);
        bool IsCombined { get; }
    }

    public enum NodeType
    {
        Bool,
        Int,
        Float,
        String,
        Combined,
        Unknown
    }
}
