/*
 * Combines repeated items into one SummaryNode each, found by linear search with Equals. Adding an
 * existing item sums its count and keeps the larger value.
 */
using System;
using System.Collections.Generic;
using AOCrafter.Core;

namespace AOCrafter.Client.Data
{
    public class SummaryList<T> : List<SummaryNode<T>>
    {
        /// <summary>
        /// Example: Add(x, 5, 2) then Add(x, 3, 4) leaves one node with Count 6 and Value 5.
        /// </summary>
        public void Add(T item, int value, int count)
        {
            if (Contains(item)) {
                this[item].Count += count;
                if (this[item].Value < value) {
                    this[item].Value = value;
                }
            }
            else {
                SummaryNode<T> node = new SummaryNode<T>(item);
                node.Count = count;
                node.Value = value;
                Add(node);
            }
        }

        public bool Contains(T item)
        {
            foreach (SummaryNode<T> node in this) {
                if (node.Item.Equals(item)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null if no node matches; Add calls Contains first.
        /// </summary>
        public SummaryNode<T> this[T item] {
            get {
                foreach (SummaryNode<T> node in this) {
                    if (node.Item.Equals(item)) {
                        return node;
                    }
                }
                return null;
            }
        }
    }
}
