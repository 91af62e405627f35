/*
 * Builds a WinForms context menu that lists process options. Each entry shows the item's name and
 * icon at a given QL and carries its ProcessOption in Tag. Seven or fewer options give a flat
 * menu. Eight or more are grouped into submenus by shared name prefixes, and the grouping is
 * retried with longer prefixes until more than one group forms or the group count stops changing.
 */
namespace AOCrafter.Core
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Zenvodor.Data.AO;
    using Zenvodor.Utilities;

    public class ProcessOptionCollection : List<ProcessOption>
    {
        public ContextMenuStrip CreateMenu(int ql)
        {
            // Example: 7 options give a flat menu, and 8 give a grouped one.
            if (base.Count >= 8)
            {
                return this.CreateGroupedMenu(ql);
            }
            return this.CreateFlatMenu(ql);
        }

        private ContextMenuStrip CreateFlatMenu(int ql)
        {
            ContextMenuStrip strip = new ContextMenuStrip();
            foreach (ProcessOption option in this)
            {
                strip.Items.Add(CreateMenuItem(option, ql));
            }
            return strip;
        }

        /// <summary>
        /// The name and icon come from the item's data interpolated at ql; the entry has no image
        /// when no icon loads. Tag lets a click handler recover the option.
        /// </summary>
        private static ToolStripMenuItem CreateMenuItem(ProcessOption option, int ql)
        {
            ItemRef itemRef = option.Item.GetItemRef(ql);
            ItemInfo info = ItemParser.Interpolate(itemRef);
            Zenvodor.Data.AO.Icon icon = Zenvodor.Data.AO.Icon.Load(info.Attributes[AttributeKey.Icon]);
            ToolStripMenuItem item = new ToolStripMenuItem(info.Name);
            if (icon != null)
            {
                item.Image = icon.Image;
            }
            item.Tag = option;
            return item;
        }

        /// <summary>
        /// The first pass groups on prefixes longer than 3 characters. Each later pass raises the
        /// limit to one more than the last group name's length. The loop stops when the group count
        /// repeats or when it exceeds one. Example: a first pass with one group named by 10
        /// characters sets the limit to 11, and a second pass that again gives one group stops the
        /// loop.
        /// </summary>
        private ContextMenuStrip CreateGroupedMenu(int ql)
        {
            ContextMenuStrip result = null;
            int limit = 3;
            int previousGroupCount = 0;
            do
            {
                int groupCount;
                int groupLen;
                // A retry builds a new menu, so the one before it is released.
                if (result != null)
                {
                    result.Dispose();
                }
                result = this.CreateGroupedMenu(ql, limit, out groupCount, out groupLen);
                if (previousGroupCount == groupCount)
                {
                    break;
                }
                previousGroupCount = groupCount;
                if (groupLen > 0)
                {
                    limit = groupLen + 1;
                }
                Application.DoEvents();
            }
            while (previousGroupCount <= 1);
            // A group that ended up with a single entry is turned back into that entry, taking
            // over its text, image and tag.
            foreach (ToolStripMenuItem item in result.Items)
            {
                if (item.DropDownItems.Count == 1)
                {
                    ToolStripMenuItem entry = item.DropDownItems[0] as ToolStripMenuItem;
                    if (entry != null)
                    {
                        item.Text = entry.Text;
                        item.Image = entry.Image;
                        item.Tag = entry.Tag;
                        item.DropDownItems.Clear();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Each option goes either straight onto the strip or into the submenu of its group.
        /// groupLen reports the length of the last option's group only.
        /// </summary>
        private ContextMenuStrip CreateGroupedMenu(int ql, int limit, out int groupCount, out int groupLen)
        {
            ContextMenuStrip strip = new ContextMenuStrip();
            Dictionary<string, ToolStripMenuItem> groups = new Dictionary<string, ToolStripMenuItem>();
            string group = null;
            foreach (ProcessOption option in this)
            {
                ToolStripMenuItem menuItem = CreateMenuItem(option, ql);
                group = GetGroup(menuItem.Text, groups, limit);
                if (string.IsNullOrEmpty(group))
                {
                    strip.Items.Add(menuItem);
                }
                else
                {
                    SetGroup(menuItem.Text, groups, ref group, strip);
                    groups[group].DropDownItems.Add(menuItem);
                }
                Application.DoEvents();
            }
            groupCount = groups.Count;
            groupLen = (group != null) ? group.Length : 0;
            return strip;
        }

        /// <summary>
        /// For each existing group key, StartingSubstring's result with text is trimmed. If it is
        /// longer than limit, the group is re-keyed and relabelled with it, and it is returned.
        /// When no key matches, the whole text is returned as a new group name. The dictionary is
        /// changed just before returning, so the enumeration over its keys never continues after a
        /// change.
        /// </summary>
        private static string GetGroup(string text, Dictionary<string, ToolStripMenuItem> groups, int limit)
        {
            foreach (string key in groups.Keys)
            {
                string prefix = StringCompare.StartingSubstring(text, key);
                if (!string.IsNullOrEmpty(prefix))
                {
                    prefix = prefix.Trim();
                    if (prefix.Length > limit)
                    {
                        if (key != prefix)
                        {
                            groups.Add(prefix, groups[key]);
                            groups.Remove(key);
                            groups[prefix].Text = prefix;
                        }
                        return prefix;
                    }
                }
                Application.DoEvents();
            }
            return text;
        }

        /// <summary>
        /// When group is not yet a key, the first existing key found inside text is used instead.
        /// Failing that, a new submenu labelled with group is added to the strip and recorded.
        /// </summary>
        private static void SetGroup(string text, Dictionary<string, ToolStripMenuItem> groups, ref string group, ContextMenuStrip menuStrip)
        {
            if (!groups.ContainsKey(group))
            {
                foreach (string key in groups.Keys)
                {
                    if (text.Contains(key))
                    {
                        group = key;
                        return;
                    }
                }
                ToolStripMenuItem item = new ToolStripMenuItem(group);
                menuStrip.Items.Add(item);
                groups.Add(group, item);
            }
        }
    }
}
