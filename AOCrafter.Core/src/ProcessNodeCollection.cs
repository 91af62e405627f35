/*
 * Holds the alternative process nodes at one level of the tree and marks one of them as selected;
 * a null owner node marks the top, or result, level. Create builds the whole tree from the process
 * database by finding, for each item, the processes that produce it, then recursing into their
 * sources and targets. A static map lets repeated processes reuse a subtree already built.
 * Calculate, Reset, Save and Dispose recurse through every alternative, while EnumProcesses and
 * EnumProcessesReverse follow only the selected path. Link processes below the top level cannot be
 * selected and are not calculated.
 */
namespace AOCrafter.Core
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Zenvodor.Data.AO;
    using Zenvodor.Utilities;

    public class ProcessNodeCollection : List<ProcessNode>, IDisposable
    {
        private ProcessNode mOwner;
        private int mSelectedIndex;
        private bool mDisposed;
        /// <summary>
        /// Maps a process Id to the first node built for it during one Create call; it is static,
        /// so every collection uses the same map, and Create clears it each time.
        /// </summary>
        private static Dictionary<int, ProcessNode> mUniqueNodes = new Dictionary<int, ProcessNode>();

        public ProcessNodeCollection(ProcessNode owner)
        {
            this.mOwner = owner;
        }

        /// <summary>
        /// Each node is copied with ProcessNode's copy constructor; mSelectedIndex is not copied
        /// and stays 0.
        /// </summary>
        public ProcessNodeCollection(ProcessNode owner, ProcessNodeCollection other)
        {
            this.mOwner = owner;
            foreach (ProcessNode node in other)
            {
                base.Add(new ProcessNode(this, node));
            }
        }

        /// <summary>
        /// Pumps the message loop for every node to keep the UI responsive. Link processes are
        /// calculated only at the top level. Child levels are driven by the final QL this node
        /// produced. The selected node comes last, so a Process that its subtree shares with
        /// another alternative keeps the values of the selected path.
        /// </summary>
        public void Calculate(int ql)
        {
            // Starts just after the selected index and wraps around, so the selected node is
            // calculated last. Example: with 3 nodes and index 1 the order is 2, 0, 1. An empty
            // collection skips the loop, so the modulo never divides by zero.
            for (int i = 1; i <= this.Count; i++)
            {
                ProcessNode node = base[(this.mSelectedIndex + i) % this.Count];
                Application.DoEvents();
                if (!node.Process.Flags.IsSet<ProcessFlags>(ProcessFlags.LinkProcess) || this.IsResult)
                {
                    node.Process.Calculate(ql);
                    // Each child level is calculated at the QL of this process's final source or
                    // target, not at the ql passed in.
                    node.Sources.Calculate(node.Process.FinalSource.QL);
                    node.Targets.Calculate(node.Process.FinalTarget.QL);
                }
            }
        }

        /// <summary>
        /// Puts the selection back on the first alternative at every level below, as well as here.
        /// </summary>
        public void Reset()
        {
            this.mSelectedIndex = 0;
            foreach (ProcessNode node in this)
            {
                node.Sources.Reset();
                node.Targets.Reset();
            }
        }

        public static ProcessNodeCollection Create(ProcessList processes, bool recursive)
        {
            mUniqueNodes.Clear();
            // A null owner marks the top level, which makes IsResult true for this collection.
            ProcessNodeCollection nodes = new ProcessNodeCollection(null);
            foreach (Process process in processes)
            {
                CreateNode(process, nodes, recursive, true);
            }
            // CreateNode selects each new node as it is added, so the selection is moved back to
            // the first alternative here.
            nodes.mSelectedIndex = 0;
            return nodes;
        }

        /// <summary>
        /// Every process whose result column equals the item's Id becomes an alternative in nodes.
        /// Link processes are not expanded further, because recursive is false for them. When no
        /// process database is open, the method returns null and nodes stays empty.
        /// </summary>
        private static ProcessNodeCollection CreateChildren(ProcItem item, ProcessNodeCollection nodes, bool unique)
        {
            SQLiteDatabase processDatabase = DatabaseManager.ProcessDatabase;
            if (processDatabase == null)
            {
                return null;
            }
            SQLiteResults results = processDatabase.Query("SELECT * FROM 'processes' WHERE result='{0}';", new object[] { item.Id });
            foreach (SQLiteResult result in results)
            {
                Process process = new Process(result);
                CreateNode(process, nodes, !process.Flags.IsSet<ProcessFlags>(ProcessFlags.LinkProcess), unique);
            }
            nodes.mSelectedIndex = 0;
            return nodes;
        }

        private static void CreateNode(Process process, ProcessNodeCollection nodes, bool recursive, bool unique)
        {
            // For a process already built, the code walks backwards from the top level's selected
            // node along the current path. If the process is already on that path, the existing
            // node's Count goes up. If not, a copy of the first node built for it is added, which
            // shares its Process and deep-copies its subtree.
            if (unique && mUniqueNodes.ContainsKey(process.Id))
            {
                bool found = false;
                foreach (ProcessNode node in nodes.TopLevel.EnumProcessesReverse())
                {
                    if (node.Process == process)
                    {
                        node.Count++;
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    nodes.Add(new ProcessNode(nodes, mUniqueNodes[process.Id]));
                }
            }
            else
            {
                ProcessNode node = new ProcessNode(nodes) {
                    Process = process
                };
                nodes.Add(node);
                // Selecting the new node before its children are built makes the reverse walk in
                // later duplicate checks follow the branch currently being built.
                nodes.mSelectedIndex = nodes.IndexOf(node);
                if (recursive)
                {
                    CreateChildren(process.Target, node.Targets, unique);
                    CreateChildren(process.Source, node.Sources, unique);
                }
                if (unique)
                {
                    mUniqueNodes.Add(process.Id, node);
                }
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (!this.mDisposed && disposing)
            {
                foreach (ProcessNode node in this)
                {
                    node.Dispose();
                }
            }
            this.mDisposed = true;
        }

        /// <summary>
        /// Yields the selected path in post-order, starting from FirstNode and ending with the
        /// top-level selected node; a null SelectedNode ends the path at that level.
        /// </summary>
        public IEnumerable<ProcessNode> EnumProcesses()
        {
            ProcessNode node = this.FirstNode;
            while (node != null)
            {
                yield return node;
                node = node.NextNode;
            }
        }

        /// <summary>
        /// Yields the same nodes as EnumProcesses in reverse order, starting at this collection's
        /// selected node.
        /// </summary>
        public IEnumerable<ProcessNode> EnumProcessesReverse()
        {
            ProcessNode node = this.SelectedNode;
            while (node != null)
            {
                yield return node;
                node = node.PreviousNode;
            }
        }

        public bool Contains(Process process)
        {
            return (this[process] != null);
        }

        /// <summary>
        /// Saves only processes flagged as Modified and clears the flag, and it recurses into every
        /// alternative, not only the selected one.
        /// </summary>
        public void Save()
        {
            foreach (ProcessNode node in this)
            {
                if (node.Modified)
                {
                    node.Process.Save();
                    node.Modified = false;
                }
                node.Sources.Save();
                node.Targets.Save();
            }
        }

        /// <summary>
        /// Removes the first node holding the process; does nothing when no node holds it.
        /// </summary>
        public new void Remove(Process process)
        {
            ProcessNode item = this[process];
            if (item != null)
            {
                base.Remove(item);
            }
        }

        internal ProcessNode Owner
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

        public int SelectedIndex
        {
            get
            {
                return this.mSelectedIndex;
            }
            set
            {
                this.mSelectedIndex = value;
            }
        }

        /// <summary>
        /// Returns null when the collection is empty, when the index is out of range, or when the
        /// selected alternative is a link process below the top level.
        /// </summary>
        public ProcessNode SelectedNode
        {
            get
            {
                if ((this.Count <= 0) || ((this.mSelectedIndex < 0) || (this.mSelectedIndex >= this.Count)))
                {
                    return null;
                }
                if (base[this.mSelectedIndex].Process.Flags.IsSet<ProcessFlags>(ProcessFlags.LinkProcess) && !this.IsResult)
                {
                    return null;
                }
                return base[this.mSelectedIndex];
            }
        }

        /// <summary>
        /// Descends through the selected alternatives, trying sources before targets, and returns
        /// the deepest such node; this is where post-order along the selected path begins.
        /// </summary>
        public ProcessNode FirstNode
        {
            get
            {
                if (this.SelectedNode != null)
                {
                    if (this.SelectedNode.Sources.FirstNode != null)
                    {
                        return this.SelectedNode.Sources.FirstNode;
                    }
                    if (this.SelectedNode.Targets.FirstNode != null)
                    {
                        return this.SelectedNode.Targets.FirstNode;
                    }
                }
                return this.SelectedNode;
            }
        }

        /// <summary>
        /// Linear search that returns the first node whose Process equals the argument, or null.
        /// </summary>
        public ProcessNode this[Process process]
        {
            get
            {
                foreach (ProcessNode node in this)
                {
                    if (node.Process == process)
                    {
                        return node;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Climbs from each collection to its owner node's owning collection until it reaches a
        /// collection with no parent node.
        /// </summary>
        public ProcessNodeCollection TopLevel
        {
            get
            {
                ProcessNodeCollection topLevel = this;
                while ((topLevel.Owner != null) && (topLevel.Owner.Owner != null))
                {
                    topLevel = topLevel.Owner.Owner;
                }
                return topLevel;
            }
        }

        /// <summary>
        /// True at the top level, and also when the owner node itself has no owning collection.
        /// </summary>
        internal bool IsResult
        {
            get
            {
                return ((this.Owner == null) || (this.Owner.Owner == null));
            }
        }
    }
}
