/*
 * Keeps the heap as a flat list in which the children of index i sit at 2i+1 and 2i+2. Enqueue
 * appends and sifts up; TryDequeue takes the root, moves the last entry there and sifts down. Each
 * entry carries an insertion counter, which less uses to break ties between equal priorities.
 */
using System;
using System.Collections.Generic;

namespace GaldeRex.PriorityQueue {
	/// <summary> A min-priority queue on a binary heap: Dequeue gives the element of lowest priority, and among
	/// equal priorities the one enqueued first (so that a search over it is the same from run to run). </summary>
	public class PriorityQueue<TElement, TPriority> {
		private readonly List<(TElement element, TPriority priority, long order)> m_heap = new List<(TElement, TPriority, long)>();
		private readonly IComparer<TPriority> m_comparer;
		/// <summary>
		/// Grows by one on each Enqueue and is never reset, so every entry's order is distinct and
		/// rising.
		/// </summary>
		private long m_next_order;

		public PriorityQueue() : this(null) { }

		public PriorityQueue(IComparer<TPriority> _comparer) {
			// A null comparer falls back to the default ordering of TPriority.
			m_comparer = _comparer ?? Comparer<TPriority>.Default;
		}

		public int Count => m_heap.Count;

		public void Enqueue(TElement _element, TPriority _priority) {
			m_heap.Add((_element, _priority, m_next_order++));
			siftUp(m_heap.Count - 1);
		}

		public TElement Dequeue() {
			if (!TryDequeue(out TElement element, out TPriority _))
				throw new InvalidOperationException("The queue is empty.");
			return element;
		}

		public bool TryDequeue(out TElement _element, out TPriority _priority) {
			if (m_heap.Count == 0) {
				_element = default;
				_priority = default;
				return false;
			}
			_element = m_heap[0].element;
			_priority = m_heap[0].priority;
			int last = m_heap.Count - 1;
			// Example: for a heap [1, 3, 2], it returns 1 and moves 2 to the root, giving [2, 3];
			// siftDown then leaves it in place because 2 < 3.
			m_heap[0] = m_heap[last];
			m_heap.RemoveAt(last);
			if (m_heap.Count > 0)
				siftDown(0);
			return true;
		}

		private bool less(int _a, int _b) {
			int c = m_comparer.Compare(m_heap[_a].priority, m_heap[_b].priority);
			return c < 0 || (c == 0 && m_heap[_a].order < m_heap[_b].order);
		}

		private void swap(int _a, int _b) {
			var tmp = m_heap[_a];
			m_heap[_a] = m_heap[_b];
			m_heap[_b] = tmp;
		}

		private void siftUp(int _i) {
			while (_i > 0) {
				// (i - 1) / 2 gives the parent. When priorities are equal, a newer entry never
				// climbs past an older one, because its order is larger.
				int parent = (_i - 1) / 2;
				if (!less(_i, parent))
					break;
				swap(_i, parent);
				_i = parent;
			}
		}

		private void siftDown(int _i) {
			while (true) {
				int left = 2 * _i + 1, right = left + 1, smallest = _i;
				if (left < m_heap.Count && less(left, smallest))
					smallest = left;
				if (right < m_heap.Count && less(right, smallest))
					smallest = right;
				if (smallest == _i)
					return;
				swap(_i, smallest);
				_i = smallest;
			}
		}
	}
}
