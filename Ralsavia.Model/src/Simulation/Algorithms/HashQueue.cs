using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ralsavia.Model.Simulation.Algorithms
{
    /// <summary>
    /// The <see cref="HashQueue{T}" /> class is an implementation of a
    /// queue that has extra protections to prevent items from being
    /// added to the queue more than once.
    /// </summary>
    /// <typeparam name="T">The type contained in the queue</typeparam>
    internal class HashQueue<T> : IEnumerable<T>, IReadOnlyCollection<T>
    {
        /// <summary>
        /// The actual queue that preserves the order
        /// </summary>
        private readonly Queue<T> _inner = new Queue<T>();

        /// <summary>
        /// The contents of the queue
        /// </summary>
        private readonly HashSet<T> _contents = new HashSet<T>();

        /// <summary>
        /// Initializes a new instance of the <see cref="HashQueue{T}" /> class.
        /// </summary>
        public HashQueue()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HashQueue{T}" /> class.
        /// The source is enqueued and added to the contents 
        /// </summary>
        /// <param name="source">Source</param>
        public HashQueue(IEnumerable<T> source)
        {
            foreach (T item in source)
            {
                Enqueue(item);
            }
        }

        /// <inheritdoc />
        public int Count
        {
            get { return _inner.Count; }
        }

        /// <summary>
        /// Dequeues the first element
        /// </summary>
        /// <returns>The element in the queue</returns>
        public T Dequeue()
        {
            T result = _inner.Dequeue();
            _contents.Remove(result);
            return result;
        }

        /// <summary>
        /// Enqueue the specified element to the queue if it is not already
        /// in the queue.
        /// </summary>
        /// <param name="item">The item to enqueue</param>
        /// <returns>true when the item was added to the queue, false otherwise</returns>
        public bool Enqueue(T item)
        {
            if (_contents.Add(item))
            {
                _inner.Enqueue(item);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Retrieves the next element in the queue without dequeue it
        /// </summary>
        /// <returns>
        /// The next element in the queue
        /// </returns>
        public T Peek()
        {
            return _inner.Peek();
        }

        /// <summary>
        /// Whether the specified element is in the queue
        /// </summary>
        /// <param name="item">The element to find in the queue</param>
        /// <returns>
        /// True if the specified element is in the queue
        /// </returns>
        public bool Contains(T item)
        {
            return _contents.Contains(item);
        }

        /// <inheritdoc />
        public IEnumerator<T> GetEnumerator()
        {
            return _inner.GetEnumerator();
        }

        /// <inheritdoc />
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _inner.GetEnumerator();
        }
    }
}
