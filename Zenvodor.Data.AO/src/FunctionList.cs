using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenvodor.Data.AO
{
    /// <summary>
    /// The functions of one event, by target (TargetKey number), in their order.
    /// </summary>
    public class FunctionList : Dictionary<int, List<Function>>, IEquatable<FunctionList>
    {
        /// <summary>
        /// Reading a missing target adds and returns an empty list, so callers can append without
        /// checking.
        /// </summary>
        public new List<Function> this[int key]
        {
            get
            {
                if (!ContainsKey(key))
                    Add(key, new List<Function>());
                return base[key];
            }
            set { base[key] = value; }
        }

        public bool Equals(FunctionList other)
        {
            if (other == null || other.Count != Count)
                return false;

            foreach (KeyValuePair<int, List<Function>> target in this)
            {
                List<Function> funcs;
                if (!other.TryGetValue(target.Key, out funcs) || !target.Value.SequenceEqual(funcs))
                    return false;
            }
            return true;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as FunctionList);
        }

        public override int GetHashCode()
        {
            return Count;
        }
    }
}
