/*
 * Turns internal-variable source and destination pairs found in deserialized logic diagrams into
 * new InternalVariable objects. A first pass indexes every source item by ID across all diagrams.
 * A second pass matches destination items that are Output instances to those IDs and creates at
 * most one variable per ID. Each name is the destination's user-defined name, or a numbered
 * default that continues after the variables already in the project database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obvavia;
using Obvavia.InternalVariables;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using Ixrano.RALSAVIA.Logic;
using Ixrano.RALSAVIA.PresentationFramework;

namespace Ixrano.RALSAVIA.Logic
{
    /// <summary>
    /// Responsible for extracting all information required to add new internal variables from deserialized data.
    /// </summary>
    public class InternalVariableExtractor
    {
        /// <summary>
        /// Extracts "newly" connected internal variables from previously deserialized logic diagrams.
        /// </summary>
        /// <param name="deserializedLogicDiagrams">
        /// Previously deserialized logic diagrams.
        /// </param>
        /// <returns>
        /// A collection containing all newly connected internal variables.
        /// </returns>
        public List<InternalVariable> ExtractInternalVariables(IEnumerable<ISLogicDiagram> deserializedLogicDiagrams)
        {
            // Delegates unchanged; an empty diagram set yields an empty list.
            return ExtractFromDezerializedDiagram(deserializedLogicDiagrams);
        }

        /// <summary>
        /// Extracts necessary data from deserialized logic diagrams.
        /// </summary>
        /// <param name="deserializedLogicDiagrams">
        /// Previously deserialized logic diagrams.
        /// </param>
        /// <returns>
        /// A collection containing all newly connected internal variables.
        /// </returns>
        public List<InternalVariable> ExtractFromDezerializedDiagram(IEnumerable<ISLogicDiagram> deserializedLogicDiagrams)
        {
            var sourceNodeDictionary = new Dictionary<string, ISItem>();
            var newInternalVariables = new List<InternalVariable>();
            
            // All sources are collected before any destination is matched, so a destination can
            // pair with a source in another diagram.
            foreach (var currentDiagram in deserializedLogicDiagrams.ToList())
            {
                foreach (var currentItem in currentDiagram.Items.Where(var => var.Type == ItemType.INTERNAL_GET_SIGNAL).ToList())
                {
                    ISItem item;
                    // Only the first source seen for an ID is kept; later duplicates are ignored.
                    if (!sourceNodeDictionary.TryGetValue(currentItem.ID, out item))
                    {
                        sourceNodeDictionary.Add(currentItem.ID, currentItem);
                    }
                }
            }

            if (sourceNodeDictionary.Count > 0)
            {
                foreach (var diagram in deserializedLogicDiagrams.ToList())
                {
                    foreach (var item in diagram.Items.Where(var => var.Type == ItemType.INTERNAL_SET_SIGNAL).ToList())
                    {
                        ISItem inputElement;
                        string varName = null;
                        // Destinations that are not Output instances, or whose ID has no unused
                        // source, are skipped.
                        if (sourceNodeDictionary.TryGetValue(item.ID, out inputElement) && item is Output)
                        {
                            if (((InputOutput)item as Output).UserDefinedName != "")
                            {
                                varName = ((InputOutput)item as Output).UserDefinedName;
                            }
                            else
                            {
                                // Default numbers continue after the database count plus the
                                // variables made in this call: with 4 in the database and 1
                                // already made, the next is 6.
                                int variableNumber = Project.Instance.LanguageManager.Database.InternalVariables.Count() + newInternalVariables.Count + 1;
                                varName = UIResources.Get<string>("RALSAVIA", "VariableText") + " " + variableNumber.ToString();
                            }

                            var certainInternalVariable = new InternalVariable(varName, item.ID);
                            newInternalVariables.Add(certainInternalVariable);
                            // Removing the ID means later destinations with the same ID create no
                            // further variable.
                            sourceNodeDictionary.Remove(item.ID);
                        }
                    }
                }
            }

            return newInternalVariables;
        }
    }
}
