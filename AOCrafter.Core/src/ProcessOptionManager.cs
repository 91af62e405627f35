/*
 * Sorts the alternatives of a node collection into three option lists, by whether the result,
 * source or target differs from a reference process. Each option keeps the index of the node it
 * selects. ParseOptions must run before the lists are read, and it clears them on every call.
 */
namespace AOCrafter.Core
{
    using System;

    public class ProcessOptionManager
    {
        private ProcessNodeCollection mNodes;
        private Process mProcess;
        private ProcessOptionCollection mSources = new ProcessOptionCollection();
        private ProcessOptionCollection mTargets = new ProcessOptionCollection();
        private ProcessOptionCollection mResults = new ProcessOptionCollection();

        /// <summary>
        /// When the item is already listed, one option is kept, but its index moves to node i if
        /// node i matches the reference in a slot where the stored node does not. Example: both
        /// nodes offer the same item, but only node i has the reference's source. The stored option
        /// then switches to i.
        /// </summary>
        private void AddOption(ProcItem item, int i, ProcessOptionCollection options, Process current)
        {
            ProcessOption option = new ProcessOption(item, i);
            int index = options.IndexOf(option);
            if (index >= 0)
            {
                int nodeIndex = options[index].Index;
                if ((((current.Source != item) && (current.Source == this.mProcess.Source)) && (this.mNodes[nodeIndex].Process.Source != this.mProcess.Source)) || ((((current.Target != item) && (current.Target == this.mProcess.Target)) && (this.mNodes[nodeIndex].Process.Target != this.mProcess.Target)) || (((current.Result != item) && (current.Result == this.mProcess.Result)) && (this.mNodes[nodeIndex].Process.Result != this.mProcess.Result))))
                {
                    options[index].Index = i;
                }
            }
            else
            {
                options.Add(option);
            }
        }

        public void ParseOptions(ProcessNodeCollection nodes, Process process)
        {
            if (nodes == null)
            {
                throw new ArgumentNullException("nodes");
            }
            if (process == null)
            {
                throw new ArgumentNullException("process");
            }
            this.mSources.Clear();
            this.mTargets.Clear();
            this.mResults.Clear();
            // A single alternative yields no options; the lists stay empty, and mNodes and
            // mProcess keep their earlier values.
            if (nodes.Count > 1)
            {
                this.mNodes = nodes;
                this.mProcess = process;
                for (int i = 0; i < this.mNodes.Count; i++)
                {
                    ProcessNode node = this.mNodes[i];
                    // Slots are checked in the order result, source, target. A node that differs
                    // in several slots goes only into the first list that applies, and a node
                    // matching the reference in all three adds nothing.
                    if (node.Process.Result != this.mProcess.Result)
                    {
                        this.AddOption(node.Process.Result, i, this.mResults, node.Process);
                    }
                    else if (node.Process.Source != this.mProcess.Source)
                    {
                        this.AddOption(node.Process.Source, i, this.mSources, node.Process);
                    }
                    else if (node.Process.Target != this.mProcess.Target)
                    {
                        this.AddOption(node.Process.Target, i, this.mTargets, node.Process);
                    }
                }
            }
        }

        public ProcessOptionCollection Results
        {
            get
            {
                return this.mResults;
            }
        }

        public ProcessOptionCollection Sources
        {
            get
            {
                return this.mSources;
            }
        }

        public ProcessOptionCollection Targets
        {
            get
            {
                return this.mTargets;
            }
        }
    }
}
