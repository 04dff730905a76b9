/*
 * Works backwards from a digital output through the schematic and lists groups of node ids that,
 * taken together, would change that output. SearchDeepForRecommendationsChain probes each
 * predictable node in a scratch SchemaState through GetOutputStateGivenInputStates. Every input
 * pattern that flips a node's output becomes a chain entry, linked by reference to its parent list
 * and tagged with a per-node id. BreakChain, BreakCombination and GetAllCombinations then flatten
 * that tree into flat id lists. The scratch state and the id counter are instance fields shared by
 * every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ralsavia.Model.Design;
using Ralsavia.Model.Schematics;
using Ralsavia.Model.Schematics.Simulation;
using Ralsavia.Model.Simulation;
using Ralsavia.Model.Simulation.Algorithms;

using Obvavia;

using Ixrano.Units;

namespace Ralsavia.Model.Workspaces.Simulation
{
  ///<summary>
  /// Class which given an output state, provides a list of recommendations.
  ///</summary>
  public class RecommendationsSearcher
  {
    /// <summary>
    /// Scratch state that is replaced after every probe, so signals set for one evaluation never
    /// carry over into the next.
    /// </summary>
    private SchemaState _fakeSchemaState;
    protected readonly Action ResetSchemaState;
    private int _currentId = 0;

    ///<summary>
    ///<see cref="RecommendationsSearcher"/>
    ///</summary>
    public RecommendationsSearcher(ILanguageManager lm, UnitSystem us)
    {
      // Each reset builds a new Schema with a fresh Guid on a new workspace, using the captured
      // language manager and unit system.
      ResetSchemaState = () => _fakeSchemaState = new SchemaState(new Schema(Guid.NewGuid(), Guid.Empty, SimulationWorkspace.Create(BicWorkspace.Create(lm, us))));
      ResetSchemaState();
    }

    ///<summary>
    ///<see cref="RecommendationsSearcher"/>
    ///</summary>
    public IReadOnlyList<IReadOnlyCollection<Guid>> GetRecommendationsToActivateOutput(DigitalOutput output)
    {
      // Each entry holds a list of ids, the list it hangs under (null only for the root), and the
      // id of the node that produced it. Entries that share a parent and an id are alternative
      // ways to drive the same node.
      var recommendationsChain = new List<(List<Guid> chain, List<Guid> previousElementsInChain, int id)>();
      // We need it to point on the same list instance so will call it an empty instance
      var firstList = new List<Guid>();
      recommendationsChain.Add((firstList, null, NextId()));
      // The search starts at the node feeding the output's first input connector, so that
      // connector must be connected.
      var firstNode = (Node)output.InputConnectors[0].Connection.SourceNode;
      SearchDeepForRecommendationsChain(firstNode, recommendationsChain, firstList);
      // Recommendations with the fewest ids come first.
      return BreakChain(recommendationsChain).OrderBy(r => r.Count).ToList();
    }

    private int NextId()
    {
      // Ids are never reset and keep growing across calls; only their distinctness is used.
      _currentId++;
      return _currentId;
    }

    private List<List<Guid>> BreakChain(List<(List<Guid> chain, List<Guid> previousElementsInChain, int id)> recommendationsChain)
    {
      var recommendations = new List<List<Guid>>();
      // The root is the entry with a null parent.
      var firstList = recommendationsChain.FirstOrDefault(r => r.previousElementsInChain == null).chain;
      BreakChain(recommendationsChain, recommendations, firstList, new List<Guid>());
      return recommendations;
    }

    private void BreakChain(List<(List<Guid> chain, List<Guid> previousElementsInChain, int id)> recommendationsChain, List<List<Guid>> recommendations, List<Guid> currentList, List<Guid> listToAdd)
    {
      // Parents are matched by reference equality on lists, which is why each chain keeps the
      // exact instance it was filled into. No entry hanging under currentList means this is the
      // end of a branch.
      if (recommendationsChain.All(r => r.previousElementsInChain != currentList))
      {
        //Last element of the chain
        listToAdd.AddRange(currentList);
        // A candidate counts as a duplicate when an existing recommendation has the same length
        // and all of its ids appear in the candidate, so order is ignored.
        if (!recommendations.Any(
          r => r.All(listToAdd.Contains)
          && r.Count == listToAdd.Count)
        )
        {
          recommendations.Add(listToAdd);
        }
      }
      else
      {
        var possibilities = recommendationsChain.Where(chain => chain.previousElementsInChain == currentList).Select(chain => (chain.chain, chain.id)).ToList();
        // Each combination picks one alternative per distinct producing node. For example, two
        // nodes with 2 and 3 alternatives give 6 combinations.
        var combinations = GetAllCombinations(possibilities);
        foreach (var combination in combinations)
        {
          var newList = new List<Guid>();
          newList.AddRange(listToAdd);
          newList.AddRange(currentList);
          BreakCombination(recommendationsChain, recommendations, combination, 0, newList);
        }
      }
    }

    private void BreakCombination(List<(List<Guid> chain, List<Guid> previousElementsInChain, int id)> recommendationsChain, List<List<Guid>> recommendations, List<List<Guid>> combination, int index, List<Guid> listToAdd)
    {
      // Every chosen child has been expanded, so listToAdd is complete.
      if (index == combination.Count)
      {
        if (!recommendations.Any(
          r => r.All(listToAdd.Contains)
          && r.Count == listToAdd.Count)
        )
        {
          recommendations.Add(listToAdd);
        }
        return;
      }
      // One child can expand into several full lists. Each of them seeds the expansion of the next
      // child, so the results multiply across children.
      var partialRecommendations = new List<List<Guid>>();
      // The copy keeps sibling branches from sharing a prefix, because the end-of-branch case in
      // BreakChain appends to listToAdd in place.
      BreakChain(recommendationsChain, partialRecommendations, combination[index], new List<Guid>(listToAdd));
      foreach (var partial in partialRecommendations)
        BreakCombination(recommendationsChain, recommendations, combination, index + 1, partial);
    }

    private List<List<List<Guid>>> GetAllCombinations(List<(List<Guid>, int)> lists)
    {
      var combinations = new List<List<List<Guid>>>();
      var idList = CreateListOfUniqueIds(lists);
      // One group is made per distinct id, in first-seen order.
      var groups = new (List<List<Guid>> lists, int id)[idList.Count];
      for (var i = 0; i < idList.Count; i++)
        groups[i] = (new List<List<Guid>>(), idList[i]);
      foreach (var listAndId in lists)
      {
        groups.FirstOrDefault(g => g.id == listAndId.Item2).lists.Add(listAndId.Item1);
      }
      GoDeepInGroups(combinations, groups, new List<List<Guid>>(), 0);
      return combinations;
    }

    /// <summary>
    /// Builds the cartesian product of the groups. Each step copies the prefix, so finished
    /// combinations never share a list.
    /// </summary>
    private void GoDeepInGroups(List<List<List<Guid>>> combinations, (List<List<Guid>> lists, int id)[] groups, List<List<Guid>> currentCombination, int index)
    {
      if (index == groups.Length)
      {
        combinations.Add(currentCombination);
        return;
      }
      foreach (var l in groups[index].lists)
      {
        var newCombination = new List<List<Guid>>();
        newCombination.AddRange(currentCombination);
        newCombination.Add(l);
        GoDeepInGroups(combinations, groups, newCombination, index + 1);
      }
    }

    private List<int> CreateListOfUniqueIds(List<(List<Guid>, int)> lists)
    {
      var listOfUniqueIds = new List<int>();
      foreach (var list in lists)
      {
        if (listOfUniqueIds.All(i => i != list.Item2))
          listOfUniqueIds.Add(list.Item2);
      }
      return listOfUniqueIds;
    }

    private bool GetOutputStateGivenInputStates(Node outputNode, bool[] inputStates)
    {
      // A length mismatch returns false without touching the scratch state.
      if (outputNode.InputConnectors.Length != inputStates.Length)
        return false;
      for (var i = 0; i < inputStates.Length; i++)
        _fakeSchemaState.SetSignal((DigitalConnector)outputNode.InputConnectors[i], inputStates[i]);
      foreach (var outConn in outputNode.OutputConnectors)
        _fakeSchemaState.SetSignal((DigitalConnector)outConn, false);
      outputNode.Update(_fakeSchemaState, VisitOrder.None);
      var outState = _fakeSchemaState.GetSignal<DigitalSignal>((DigitalConnector)outputNode.OutputConnectors.FirstOrDefault(c => c.SignalType == SignalType.Digital));
      ResetSchemaState();
      return (bool)outState;
    }

    private void SearchDeepForRecommendationsChain(Node node, List<(List<Guid> chain, List<Guid> previousElementsInChain, int id)> recommendationsChain, List<Guid> currentList)
    {
      // When a node's output cannot be predicted from digital inputs, the node itself becomes the
      // recommendation.
      if (!node.DigitalOutputIsPredictable()
        || node.InputConnectors.Length == 0
        || node.InputConnectors.Any(i => i.SignalType != SignalType.Digital)
      )
      {
        //No value to predict on output, so we stop the search here
        currentList.Add(node.UniqueId);
        return;
      }
      var nbInput = node.InputConnectors.Length;
      var inState = new bool[nbInput];
      var inputStatesActivatingOutput = new List<bool[]>();
      // Inputs are switched on cumulatively. At stage i, each input j from i on is flipped alone,
      // and the pattern is kept only if the output changes. With 2 inputs this probes {}→{0},
      // {}→{1}, then {0}→{0,1}.
      for (var i = 0; i < nbInput; i++)
      {
        for (var j = i; j < nbInput; j++)
        {
          var stateBefore = GetOutputStateGivenInputStates(node, inState);
          inState[j] = true;
          var stateAfter = GetOutputStateGivenInputStates(node, inState);
          if (stateBefore != stateAfter)
            inputStatesActivatingOutput.Add((bool[])inState.Clone());
          inState[j] = false;
        }
        inState[i] = true;
      }
      // All patterns of this node share one id, so BreakChain treats them as alternatives.
      var nextId = NextId();
      foreach (var inputStateActivatingOutput in inputStatesActivatingOutput)
      {
        var nextChain = new List<Guid>();
        for (var i = 0; i < inputStateActivatingOutput.Length; i++)
        {
          if (inputStateActivatingOutput[i])
            SearchDeepForRecommendationsChain((Node)node.InputConnectors[i].Connection.SourceNode, recommendationsChain, nextChain);
        }
        // The entry is added after recursion, so children precede their parent in the list.
        // BreakChain matches by reference and does not depend on this order.
        recommendationsChain.Add((nextChain, currentList, nextId));
      }
    }
  }
}
