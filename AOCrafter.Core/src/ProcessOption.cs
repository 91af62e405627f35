/*
 * Pairs a ProcItem with the index of the node that a menu choice would select. Equality and
 * hashing use only the item, so two options for the same item at different indexes are equal.
 * ProcessOptionManager relies on this, using IndexOf to keep a single option per item.
 */
namespace AOCrafter.Core
{
    using System;

    public class ProcessOption : IEquatable<ProcessOption>
    {
        private ProcItem mItem;
        private int mIndex;

        /// <summary>
        /// index is a position in the ProcessNodeCollection whose alternatives the option was built
        /// from.
        /// </summary>
        public ProcessOption(ProcItem item, int index)
        {
            this.mItem = item;
            this.mIndex = index;
        }

        public override int GetHashCode()
        {
            // The hash follows the item so that it agrees with Equals; with no item, the object's
            // own hash is used.
            if (this.mItem != null)
            {
                return this.mItem.GetHashCode();
            }
            return base.GetHashCode();
        }

        public bool Equals(ProcessOption other)
        {
            // Compares the items with whatever == operator ProcItem defines; the index is ignored.
            return ((other != null) && (this.mItem == other.mItem));
        }

        public override bool Equals(object obj)
        {
            ProcessOption other = obj as ProcessOption;
            return ((other != null) && this.Equals(other));
        }

        public static bool operator ==(ProcessOption option1, ProcessOption option2)
        {
            // Reference equality comes first, so two null options are equal; otherwise the result
            // comes from Equals.
            if (ReferenceEquals(option1, option2))
            {
                return true;
            }
            if (ReferenceEquals(option1, null))
            {
                return false;
            }
            if (ReferenceEquals(option2, null))
            {
                return false;
            }
            return option1.Equals(option2);
        }

        public static bool operator !=(ProcessOption option1, ProcessOption option2)
        {
            // Mirrors ==: two nulls are not unequal, and one null against an option is.
            if (ReferenceEquals(option1, option2))
            {
                return false;
            }
            if (ReferenceEquals(option1, null))
            {
                return true;
            }
            if (ReferenceEquals(option2, null))
            {
                return true;
            }
            return !option1.Equals(option2);
        }

        /// <summary>
        /// Setting Item changes the option's equality and hash, so it should not change while the
        /// option sits in a hashed collection.
        /// </summary>
        public ProcItem Item
        {
            get
            {
                return this.mItem;
            }
            set
            {
                this.mItem = value;
            }
        }

        public int Index
        {
            get
            {
                return this.mIndex;
            }
            set
            {
                this.mIndex = value;
            }
        }
    }
}
