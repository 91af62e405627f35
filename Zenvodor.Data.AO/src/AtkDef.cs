/*
 * Immutable integer key and value pair with value equality: two instances are equal when both
 * fields match, and the hash combines the same two fields, so equal pairs hash alike.
 */
using System;
using Zenvodor.Utilities;

namespace Zenvodor.Data.AO
{
    public class AtkDef : IEquatable<AtkDef>
    {
        private int mKey;
        private int mValue;

        public AtkDef()
        { }

        public AtkDef(int key, int value)
        {
            mKey = key;
            mValue = value;
        }

        public int Key
        {
            get { return mKey; }
        }

        public int Value
        {
            get { return mValue; }
        }

        public bool Equals(AtkDef other)
        {
            // A null argument is never equal, and Equals(object) routes here through as, so an
            // object of another type also gives false.
            if (other == null)
                return false;

            return ((mKey == other.mKey) && (mValue == other.mValue));
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as AtkDef);
        }

        public override int GetHashCode()
        {
            HashCode hash = HashCode.Start;
            return hash.Hash(mKey).Hash(mValue);
        }
    }
}
