/*
 * Splits a schema's items into strongly connected components in one depth-first pass.
 * FindStronglyConnectedComponents resets the shared fields and starts StrongConnect from each item
 * not yet numbered. StrongConnect numbers items in visiting order, keeps a stack of items whose
 * component is still open, and closes a component whenever an item turns out to be its root. The
 * fields persist between calls, so an instance serves one search at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obvavia.Graph;

namespace Obvavia.Utilities
{
    /// <summary>
    /// Tarjan's algorithm: splits the items of a schema into strongly connected components, following the
    /// connections from an item's output connectors to the items they lead to. Each item is in one
    /// component; a component of more than one item is a loop.
    /// </summary>
    internal class TarjansStronglyConnectedComponentsAlgorithm
    {
        private readonly Dictionary<Item, int> _index = new Dictionary<Item, int>();
        private readonly Dictionary<Item, int> _lowLink = new Dictionary<Item, int>();
        private readonly Stack<Item> _stack = new Stack<Item>();
        private readonly HashSet<Item> _onStack = new HashSet<Item>();
        private readonly List<List<Item>> _components = new List<List<Item>>();
        private HashSet<Item> _itemsOfSchema = new HashSet<Item>();
        private int _nextIndex;

        public List<List<Item>> FindStronglyConnectedComponents(Schema schema)
        {
            _index.Clear();
            _lowLink.Clear();
            _stack.Clear();
            _onStack.Clear();
            _components.Clear();
            _nextIndex = 0;
            // Only connections that lead to items of this schema are followed; connections to any
            // other item are ignored.
            _itemsOfSchema = new HashSet<Item>(schema.Items);

            // The filter runs lazily, item by item, so items already numbered by an earlier
            // StrongConnect are skipped.
            foreach (var item in schema.Items.Where(item => !_index.ContainsKey(item)))
            {
                StrongConnect(item);
            }

            return _components.ToList();
        }

        private void StrongConnect(Item item)
        {
            _index[item] = _nextIndex;
            _lowLink[item] = _nextIndex;
            _nextIndex++;
            _stack.Push(item);
            _onStack.Add(item);

            foreach (var next in item.OutputConnectors.Where(c => c.IsConnected).Select(c => c.ConnectedTo.DestinationItem).Where(_itemsOfSchema.Contains))
            {
                if (!_index.ContainsKey(next))
                {
                    StrongConnect(next);
                    _lowLink[item] = Math.Min(_lowLink[item], _lowLink[next]);
                }
                else if (_onStack.Contains(next))
                {
                    // A visited item still on the stack is in the open component, so its index may
                    // lower this low link; visited items off the stack are in closed components
                    // and are ignored.
                    _lowLink[item] = Math.Min(_lowLink[item], _index[next]);
                }
            }

            // Example: with A to B and B to A, A gets 0 and B gets 1, then B drops to 0 on seeing
            // A. A keeps 0, equal to its index, so B and then A are popped as one component.
            if (_lowLink[item] == _index[item])
            {
                var component = new List<Item>();
                Item member;
                do
                {
                    member = _stack.Pop();
                    _onStack.Remove(member);
                    component.Add(member);
                }
                while (member != item);

                _components.Add(component);
            }
        }
    }
}
