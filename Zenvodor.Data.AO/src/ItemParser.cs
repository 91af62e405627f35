/*
 * Builds an item at any quality level from the two stored items that bracket it. Interpolate picks
 * a source item, copies its identity fields, then walks its attributes, action requirements and
 * event functions. Wherever Low and High both hold a matching entry, Between places the value
 * linearly between them. FindFunctions finds the function lists, and CopyRequirements matches
 * requirements by list position. Entries that cannot be matched keep the source's value.
 */
using System;
using System.Collections.Generic;

namespace Zenvodor.Data.AO
{
    /// <summary>
    /// Parse (the game record reader) is in the game-reader sources; Interpolate is here.
    /// </summary>
    public static partial class ItemParser
    {
        /// <summary>
        /// Makes the item at itemRef.QL from its Low and High items: attribute, requirement and
        /// function argument values that both hold in the same place lie linearly between the two;
        /// everything else is copied from Low (from High when the QL is High's).
        /// </summary>
        public static ItemInfo Interpolate(ItemRef itemRef)
        {
            Item low = itemRef.Low;
            Item high = itemRef.High;
            // High is the source only when the QL equals High's, so an exact match takes High's
            // own fields and entries; any other QL, including one equal to Low's, uses Low.
            Item source = itemRef.QL == high.QL ? high : low;
            // Factor is the QL's fraction of the way from Low to High: Low 100, High 200 and QL
            // 150 give 0.5. Equal QLs give 0 instead of dividing by zero, so every value then
            // stays at Low's.
            double factor = high.QL == low.QL ? 0 : (double)(itemRef.QL - low.QL) / (high.QL - low.QL);

            ItemInfo info = new ItemInfo();
            info.Id = source.Id;
            info.Name = source.Name;
            info.Description = source.Description;
            info.Type = source.Type;
            info.QL = itemRef.QL;
            info.Database = source.Database;
            info.Mmdb = source.Mmdb;

            // Keys come from source only; an attribute is interpolated just when Low and High both
            // have it, otherwise source's value is kept.
            foreach (KeyValuePair<int, int> attr in source.Attributes)
            {
                int lowValue, highValue;
                if (low.Attributes.TryGetValue(attr.Key, out lowValue) && high.Attributes.TryGetValue(attr.Key, out highValue))
                    info.Attributes.Add(attr.Key, Between(lowValue, highValue, factor));
                else
                    info.Attributes.Add(attr.Key, attr.Value);
            }

            // Attack and defense entries, like the anim and sound sets below, are copied from
            // source as they are and never interpolated.
            info.Attack.AddRange(source.Attack);
            info.Defense.AddRange(source.Defense);

            foreach (KeyValuePair<int, RequirementList> action in source.Actions)
            {
                RequirementList lowReqs, highReqs;
                // Either lookup may leave its list null, in which case CopyRequirements keeps
                // source's values for that action.
                low.Actions.TryGetValue(action.Key, out lowReqs);
                high.Actions.TryGetValue(action.Key, out highReqs);
                CopyRequirements(action.Value, lowReqs, highReqs, info.Actions[action.Key], info, factor);
            }

            foreach (KeyValuePair<int, FunctionList> evt in source.Events)
            {
                foreach (KeyValuePair<int, List<Function>> target in evt.Value)
                {
                    List<Function> lowFuncs = FindFunctions(low, evt.Key, target.Key);
                    List<Function> highFuncs = FindFunctions(high, evt.Key, target.Key);
                    for (int i = 0; i < target.Value.Count; i++)
                    {
                        Function func = target.Value[i];
                        // Functions are matched by position in the event/target list and must
                        // share source's Key there; a missing or different function at index i
                        // gives null, and that function is copied without interpolation.
                        Function lowFunc = lowFuncs != null && i < lowFuncs.Count && lowFuncs[i].Key == func.Key ? lowFuncs[i] : null;
                        Function highFunc = highFuncs != null && i < highFuncs.Count && highFuncs[i].Key == func.Key ? highFuncs[i] : null;

                        Function copy = new Function(info);
                        copy.Key = func.Key;
                        // Cloning the argument array lets the loop below overwrite entries without
                        // changing source's function.
                        copy.Arguments = (object[])func.Arguments.Clone();
                        if (lowFunc != null && highFunc != null)
                        {
                            for (int a = 0; a < copy.Arguments.Length; a++)
                            {
                                // Only int arguments present at the same index in both Low and
                                // High are interpolated; other argument types keep source's value.
                                if (a < lowFunc.Arguments.Length && lowFunc.Arguments[a] is int
                                    && a < highFunc.Arguments.Length && highFunc.Arguments[a] is int)
                                    copy.Arguments[a] = Between((int)lowFunc.Arguments[a], (int)highFunc.Arguments[a], factor);
                            }
                        }
                        CopyRequirements(func.Requirements, lowFunc == null ? null : lowFunc.Requirements,
                            highFunc == null ? null : highFunc.Requirements, copy.Requirements, info, factor);
                        info.Events[evt.Key][target.Key].Add(copy);
                    }
                }
            }

            info.AnimSets.AddRange(source.AnimSets);
            info.SoundSets.AddRange(source.SoundSets);
            return info;
        }

        /// <summary>
        /// Math.Round's default rounds midpoints to even: 10 to 13 at 0.5 gives 11.5, which becomes
        /// 12, while 10 to 11 at 0.5 gives 10.5, which becomes 10.
        /// </summary>
        private static int Between(int lowValue, int highValue, double factor)
        {
            return (int)Math.Round(lowValue + (highValue - lowValue) * factor);
        }

        /// <summary>
        /// Returns null when the item has no such event or target, which Interpolate treats as
        /// having no counterpart.
        /// </summary>
        private static List<Function> FindFunctions(ItemInfo item, int evt, int target)
        {
            FunctionList funcs;
            List<Function> list;
            if (item.Events.TryGetValue(evt, out funcs) && funcs.TryGetValue(target, out list))
                return list;
            return null;
        }

        /// <summary>
        /// Copies the requirements to the new owner's list; a value is interpolated when the low
        /// and high lists hold the same key and operator at that position.
        /// </summary>
        private static void CopyRequirements(RequirementList source, RequirementList lowReqs, RequirementList highReqs, RequirementList target, ItemInfo owner, double factor)
        {
            for (int i = 0; i < source.Count; i++)
            {
                Requirement req = source[i];
                int value = req.Value;
                // Matching is positional: entry i is interpolated only when both lists reach i and
                // hold source's key and operator there.
                if (lowReqs != null && highReqs != null && i < lowReqs.Count && i < highReqs.Count
                    && lowReqs[i].Key == req.Key && lowReqs[i].Operator == req.Operator
                    && highReqs[i].Key == req.Key && highReqs[i].Operator == req.Operator)
                    value = Between(lowReqs[i].Value, highReqs[i].Value, factor);
                // Each copied requirement is bound to the new item rather than to the item it came
                // from.
                target.Add(new Requirement(req.Key, value, req.Operator, owner));
            }
        }
    }
}
