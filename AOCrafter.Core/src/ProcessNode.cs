/*
 * Builds a tree of crafting processes in which each node holds one Process, a multiplier Count,
 * and two child collections for that process's sources and targets. A node reaches its parent
 * through its owning ProcessNodeCollection, whose Owner is the parent node; a top-level collection
 * has no owner. Equality and hashing look only at the Process, so two nodes wrapping the same
 * Process compare equal. NextNode and PreviousNode step along the selected path of the tree, and
 * ProcessNodeCollection's enumerators are built on them.
 */
namespace AOCrafter.Core
{
    using System;
    using Zenvodor.Utilities;

    public class ProcessNode : IEquatable<ProcessNode>, IDisposable
    {
        private Process mProcess;
        /// <summary>
        /// Starts at 1; ProcessNodeCollection.CreateNode raises it when the same Process turns up
        /// again on the path being built.
        /// </summary>
        private int mCount = 1;
        private bool mModified;
        private ProcessNodeCollection mOwner;
        private ProcessNodeCollection mSources;
        private ProcessNodeCollection mTargets;
        private bool mDisposed;
        /// <summary>
        /// Set only by the copy constructor, and it means mProcess is disposed by the node this one
        /// was copied from.
        /// </summary>
        private bool mCopy;

        /// <summary>
        /// Process stays null here; CreateNode sets it right after construction with an object
        /// initializer.
        /// </summary>
        public ProcessNode(ProcessNodeCollection owner)
        {
            this.mOwner = owner;
            this.mSources = new ProcessNodeCollection(this);
            this.mTargets = new ProcessNodeCollection(this);
        }

        /// <summary>
        /// Deep-copies both subtrees under the new owner. The Process instance itself is shared
        /// with other, which keeps disposing it.
        /// </summary>
        public ProcessNode(ProcessNodeCollection owner, ProcessNode other)
        {
            this.mProcess = other.mProcess;
            this.mCopy = true;
            this.mCount = other.mCount;
            this.mOwner = owner;
            this.mSources = new ProcessNodeCollection(this, other.mSources);
            this.mTargets = new ProcessNodeCollection(this, other.mTargets);
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Also disposes the Process, unless this node is a copy made by the other constructor or
        /// has no Process yet.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.mDisposed && disposing)
            {
                // The child collections are disposed even for a copy, because the copy constructor
                // built them as new collections.
                this.mSources.Dispose();
                this.mTargets.Dispose();
                if (!this.mCopy && (this.mProcess != null))
                {
                    this.mProcess.Dispose();
                }
            }
            // The node is marked disposed even when disposing is false, so a later Dispose(true)
            // does nothing.
            this.mDisposed = true;
        }

        public override int GetHashCode()
        {
            // The hash follows only the Process, which keeps it consistent with Equals.
            return HashCode.Start.Hash<Process>(this.mProcess);
        }

        public bool Equals(ProcessNode other)
        {
            // Two nodes that both have a null Process compare equal here.
            return ((other != null) && object.Equals(this.mProcess, other.mProcess));
        }

        public override bool Equals(object obj)
        {
            ProcessNode other = obj as ProcessNode;
            return ((other != null) && this.Equals(other));
        }

        public static bool operator ==(ProcessNode node1, ProcessNode node2)
        {
            // Reference equality is checked first, so two null nodes are equal; otherwise the
            // result comes from Equals.
            if (ReferenceEquals(node1, node2))
            {
                return true;
            }
            if (ReferenceEquals(node1, null))
            {
                return false;
            }
            if (ReferenceEquals(node2, null))
            {
                return false;
            }
            return node1.Equals(node2);
        }

        public static bool operator !=(ProcessNode node1, ProcessNode node2)
        {
            // Mirrors ==: two nulls are not unequal, and one null against a node is.
            if (ReferenceEquals(node1, node2))
            {
                return false;
            }
            if (ReferenceEquals(node1, null))
            {
                return true;
            }
            if (ReferenceEquals(node2, null))
            {
                return true;
            }
            return !node1.Equals(node2);
        }

        public override string ToString()
        {
            return string.Format("[{0} Count={1}]", this.mProcess, this.mCount);
        }

        public Process Process
        {
            get
            {
                return this.mProcess;
            }
            set
            {
                this.mProcess = value;
            }
        }

        public int Count
        {
            get
            {
                return this.mCount;
            }
            set
            {
                this.mCount = value;
            }
        }

        /// <summary>
        /// Multiplies the Counts up the parent chain; for example, Count 2 under a parent with
        /// Count 3 under a root with Count 1 gives 6.
        /// </summary>
        public int RealCount
        {
            get
            {
                if (!this.HasParent)
                {
                    return this.mCount;
                }
                return (this.mCount * this.ParentNode.RealCount);
            }
        }

        public bool Modified
        {
            get
            {
                return this.mModified;
            }
            set
            {
                this.mModified = value;
            }
        }

        internal ProcessNodeCollection Owner
        {
            get
            {
                return this.mOwner;
            }
            set
            {
                this.mOwner = value;
            }
        }

        public ProcessNodeCollection Sources
        {
            get
            {
                return this.mSources;
            }
        }

        public ProcessNodeCollection Targets
        {
            get
            {
                return this.mTargets;
            }
        }

        /// <summary>
        /// Gives post-order along the selected path: from a node in its parent's sources, move to
        /// the parent's first target node if there is one, otherwise to the parent; from a target
        /// node, move to the parent. The walk ends after the top-level node.
        /// </summary>
        internal ProcessNode NextNode
        {
            get
            {
                if (!this.HasParent)
                {
                    return null;
                }
                if (object.ReferenceEquals(this.ParentNode.Sources, this.mOwner) && (this.ParentNode.Targets.FirstNode != null))
                {
                    return this.ParentNode.Targets.FirstNode;
                }
                return this.ParentNode;
            }
        }

        /// <summary>
        /// Steps through the same path in reverse: first the selected target child, then the
        /// selected source child. Otherwise it climbs to the first ancestor level where the node
        /// sits in its parent's targets and the parent has a selected source, and returns that
        /// source.
        /// </summary>
        internal ProcessNode PreviousNode
        {
            get
            {
                if (this.Targets.SelectedNode != null)
                {
                    return this.Targets.SelectedNode;
                }
                if (this.Sources.SelectedNode != null)
                {
                    return this.Sources.SelectedNode;
                }
                for (ProcessNode node = this; node.HasParent; node = node.ParentNode)
                {
                    if (object.ReferenceEquals(node.ParentNode.Targets, node.Owner) && (node.ParentNode.Sources.SelectedNode != null))
                    {
                        return node.ParentNode.Sources.SelectedNode;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Throws if Owner is null, so callers test HasParent first.
        /// </summary>
        internal ProcessNode ParentNode
        {
            get
            {
                return this.Owner.Owner;
            }
        }

        internal bool HasParent
        {
            get
            {
                return ((this.Owner != null) && (this.Owner.Owner != null));
            }
        }
    }
}
