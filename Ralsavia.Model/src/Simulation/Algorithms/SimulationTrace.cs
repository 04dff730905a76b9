/*
 * Builds, at construction, the order in which a schema's nodes can be simulated by spreading
 * signal marks along connections, starting from nodes that have no inputs. A node is visited once
 * every input connector carries a signal. Function objects record input and output visits
 * separately. All of this runs against the shared connector and visited sets, and enumeration
 * replays the recorded visits in order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Ralsavia.Model.Schematics;
using Ralsavia.Model.Schematics.Simulation;

namespace Ralsavia.Model.Simulation.Algorithms
{
  /// <summary>
  /// A trace of the simulation sequence for a schema.
  /// </summary>
  internal class SimulationTrace : IEnumerable<VisitInfo>
  {
    private Queue<VisitInfo> _visitOrder = new Queue<VisitInfo>();
    private HashSet<IConnector> _signals = new HashSet<IConnector>();
    private HashSet<Node> _visitedIn = new HashSet<Node>();
    private HashSet<Node> _visitedOut = new HashSet<Node>();

    public SimulationTrace(Schema schema) => VisitSchema(schema);

    public IEnumerator<VisitInfo> GetEnumerator() => _visitOrder.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    protected virtual void VisitSchema(ISchema schema)
    {
      // Only nodes that are the source of some connection get an entry.
      var connectionsBySource = schema.GetDeepSchematics<IConnection>().GroupBy(x => (Node)x.SourceNode).ToDictionary(x => x.Key, x => x.ToList());
      var todo = new HashQueue<Node>(connectionsBySource.Keys.Where(IsSource));
      // Counts consecutive dequeues that made no visit. A stalled node is requeued only while this
      // count does not exceed the queue length, which ends the loop. For example, with [A, B] both
      // stalled, A is requeued, B is dropped, and then A is dropped.
      var stalled = 0;
      while (todo.Count > 0)
      {
        var node = todo.Dequeue();
        var order = Visit(node);
        stalled = order == VisitOrder.None ? stalled + 1 : 0;
        if (order == VisitOrder.None && !IsVisited(node))
        {
          if (stalled <= todo.Count)
            todo.Enqueue(node);
        }
        else
          _visitOrder.Enqueue(new VisitInfo(node, order));
        if (connectionsBySource.ContainsKey(node))
        {
          foreach (var connection in connectionsBySource[node])
          {
            // A signal passes over a connection only if its source connector already has one.
            if (_signals.Contains(connection.Source))
            {
              _signals.Add(connection.Target);
              if (connection.TargetNode is FunctionObject func)
              {
                if (connection.Target is IBridgeConnector bridge)
                  _signals.Add(bridge.OppositeConnector);
                else
                {
                  // Otherwise the function's outgoing connection whose source bridge is opposite
                  // the signalled input also gets a signal at its target, and the search stops at
                  // the first match.
                  foreach (var otherConn in connectionsBySource.TryGetValue(func, out var funcConns) ? funcConns : new List<IConnection>())
                  {
                    if (otherConn.Source is IBridgeConnector otherBridge
                        && connection.Target.Equals(otherBridge.OppositeConnector))
                    {
                      _signals.Add(otherConn.Target);
                      break;
                    }
                  }
                }
              }
            }
            // Targets are queued even while they are still blocked, so they are retried later.
            if (!IsVisited(connection.TargetNode))
              todo.Enqueue((Node)connection.TargetNode);
          }
        }
      }
    }

    private bool IsVisited(INode node) =>
        _visitedIn.Contains(node) && _visitedOut.Contains(node);

    /// <summary>
    /// An ordinary node completes in one step, with its output marked visited and every output
    /// connector signalled. A function object combines its separate input and output results.
    /// </summary>
    private VisitOrder Visit(Node node)
    {
      if (node is FunctionObject)
        return VisitIn(node) | VisitOut(node);
      if (VisitIn(node) == VisitOrder.Input)
      {
        _visitedOut.Add(node);
        foreach (var oConn in node.OutputConnectors)
          _signals.Add(oConn);
        return VisitOrder.Any;
      }
      return VisitOrder.None;
    }

    /// <summary>
    /// The set's Add returns false on repeats, so each node's input visit is reported only once.
    /// </summary>
    private VisitOrder VisitIn(Node node) =>
        node.InputConnectors.All(_signals.Contains) && _visitedIn.Add(node)
            ? VisitOrder.Input
            : VisitOrder.None;

    private VisitOrder VisitOut(Node node) =>
        node.OutputConnectors.All(_signals.Contains) && _visitedOut.Add(node)
            ? VisitOrder.Output
            : VisitOrder.None;

    /// <summary>
    /// A source's empty input list makes VisitIn succeed at once.
    /// </summary>
    protected virtual bool IsSource(Node node) =>
      !(node is FunctionObject) && node.InputConnectors.Length == 0;
  }
}
