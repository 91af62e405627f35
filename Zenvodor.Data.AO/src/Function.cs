using System;
using System.Linq;

namespace Zenvodor.Data.AO
{
    /// <summary>
    /// One function of an event (a FunctionKey with its arguments) and the requirements that must
    /// hold for it to run. Equality compares key, arguments and requirements, not the owner.
    /// </summary>
    public class Function : IEquatable<Function>
    {
        private int mKey;
        private object[] mArguments = new object[0];
        private RequirementList mRequirements;
        private ItemInfo mOwner;

        public Function(ItemInfo owner)
        {
            mOwner = owner;
            mRequirements = new RequirementList(owner);
        }

        public int Key
        {
            get { return mKey; }
            set { mKey = value; }
        }

        public object[] Arguments
        {
            get { return mArguments; }
            set { mArguments = value; }
        }

        public RequirementList Requirements
        {
            get { return mRequirements; }
        }

        /// <summary>
        /// The function name and its arguments: a stat for the Modify/Set kinds, a nano link for
        /// the functions whose first argument is a nano. Raw mode shows the key and the plain
        /// arguments.
        /// </summary>
        public string ToHtml(bool raw)
        {
            string args = string.Join(", ", Array.ConvertAll(mArguments, arg => Convert.ToString(arg)));
            if (raw)
                return string.Format("{0} ({1}) {2}", (FunctionKey)mKey, mKey, args);

            string name = ItemFormatter.CleanEnum((FunctionKey)mKey);
            if (mArguments.Length > 0 && mArguments[0] is int)
            {
                int first = (int)mArguments[0];
                switch ((FunctionKey)mKey)
                {
                    case FunctionKey.Modify:
                    case FunctionKey.Set:
                    case FunctionKey.Modify_Percentage:
                        if (mArguments.Length > 1 && mArguments[1] is int)
                            return string.Format("{0} {1} {2}", name, ItemFormatter.GetAttr(first, mOwner.Mmdb),
                                ItemFormatter.GetAttrValue(first, 255, (int)mArguments[1], mOwner.Mmdb));
                        break;
                    case FunctionKey.Cast_Nano:
                    case FunctionKey.Team_Cast_Nano:
                    case FunctionKey.Area_Cast_Nano:
                    case FunctionKey.Cast_Stun_Nano:
                    case FunctionKey.Upload_Nano:
                    case FunctionKey.Cast_Nano_If_Possible:
                    case FunctionKey.Remove_Nano:
                        return string.Format("{0} {1}", name, ItemFormatter.GetNanoLink(first, mOwner.Database));
                }
            }
            return string.Format("{0} {1}", name, args);
        }

        public bool Equals(Function other)
        {
            if (other == null)
                return false;

            return mKey == other.mKey && mArguments.SequenceEqual(other.mArguments)
                && mRequirements.SequenceEqual(other.mRequirements);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Function);
        }

        public override int GetHashCode()
        {
            return mKey;
        }
    }
}
