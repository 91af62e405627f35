/*
 * Holds the requirements of one item and renders them as HTML. ToHtml walks the list from the last
 * entry to the first, so operator entries (And, Or, Not, target selectors) come up before the
 * terms they govern. The owner supplies the Mmdb that ItemFormatter uses to name targets and
 * operators.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenvodor.Data.AO
{
    public class RequirementList : List<Requirement>, IEquatable<RequirementList>
    {
        private ItemInfo mOwner;

        /// <summary>
        /// The owner must be non-null before ToHtml reaches a target or a plain term, since both
        /// read mOwner.Mmdb.
        /// </summary>
        public RequirementList(ItemInfo owner)
        {
            mOwner = owner;
        }

        public string ToHtml(bool raw)
        {
            if(this.Count <= 0)
            {
                return null;
            }
            // lastOp remembers the current And/Or joining terms. indentCount counts div tags
            // opened for operator changes that are still to be closed.
            int lastOp = -1;
            int indentCount = 0;
            bool targetShown = false;
            string ret = string.Empty;
            for(int i = this.Count - 1; i >= 0; i--)
            {
                Requirement req = this[i];
                OperatorKey op = (OperatorKey)req.Operator;
                switch(op)
                {
                    case OperatorKey.Not:
                        // A Not rewrites the entry just before it into its negated operator; that
                        // entry is handled next in this backwards walk. Operators outside the
                        // listed pairs stay as they are, and a Not at index 0 does nothing.
                        if(i > 0)
                        {
                            Requirement reqOld = this[i - 1];
                            if(reqOld.Operator == (int) OperatorKey.Eq) reqOld.Operator = (int) OperatorKey.NotEqual;
                            else if(reqOld.Operator == (int) OperatorKey.BitAnd) reqOld.Operator = (int) OperatorKey.NotBitAnd;
                            else if(reqOld.Operator == (int) OperatorKey.HasWornItem) reqOld.Operator = (int) OperatorKey.HasNotWornItem;
                            else if(reqOld.Operator == (int) OperatorKey.HasWieldedItem) reqOld.Operator = (int) OperatorKey.HasNotWieldedItem;
                            else if(reqOld.Operator == (int) OperatorKey.HasFormula) reqOld.Operator = (int) OperatorKey.HasNotFormula;
                            else if(reqOld.Operator == (int) OperatorKey.HasRunningNano) reqOld.Operator = (int) OperatorKey.HasNotRunningNano;
                            else if(reqOld.Operator == (int) OperatorKey.HasRunningNanoLine) reqOld.Operator = (int) OperatorKey.HasNotRunningNanoLine;
                            else if(reqOld.Operator == (int) OperatorKey.HasItem) reqOld.Operator = (int) OperatorKey.HasNotItem;
                            else if(reqOld.Operator == (int) OperatorKey.HasPerk) reqOld.Operator = (int) OperatorKey.HasNotPerk;
                            // The rewritten entry is stored back, so ToHtml changes the list
                            // itself and a later call sees the negated operators.
                            this[i - 1] = reqOld;
                        }
                        break;
                    case OperatorKey.OnTarget:
                    case OperatorKey.OnSelf:
                    case OperatorKey.OnCaster:
                    case OperatorKey.OnUser:
                    case OperatorKey.OnValidTarget:
                    case OperatorKey.OnInvalidTarget:
                    case OperatorKey.OnValidUser:
                    case OperatorKey.OnInvalidUser:
                    case OperatorKey.OnGeneralBeholder:
                    case OperatorKey.SomethingOrOther:
                        // A new target closes every open indent before its label is written.
                        while(indentCount > 0) { indentCount--; ret += "</div>"; }
                        ret += ItemFormatter.GetTarget(req.Operator, mOwner.Mmdb) + "<br>";
                        targetShown = true;
                        break;
                    case OperatorKey.And:
                    case OperatorKey.Or:
                        // The first And/Or only sets the joining word. A later one that differs
                        // opens a deeper indent.
                        if(lastOp == -1)
                        {
                            lastOp = req.Operator;
                            break;
                        }
                        else if(lastOp != req.Operator)
                        {
                            lastOp = req.Operator;
                            indentCount++;
                            ret += "<div class='indent'>";
                        }
                        break;
                    default:
                        // For example, with [A, B, And] the walk first sets lastOp to And. It then
                        // writes the self target and B followed by the italic And word. Last comes
                        // A with no word, because it is at index 0.
                        string term = req.ToHtml(raw);
                        if(!targetShown)
                        {
                            // With no target seen yet, the self target is put in front of
                            // everything built so far.
                            ret = ItemFormatter.GetTarget((int) OperatorKey.OnSelf, mOwner.Mmdb) + "<br>" + ret;
                            targetShown = true;
                        }
                        if(i > 0 && lastOp != -1)
                        {
                            term += string.Format(" <i>{0}</i>", ItemFormatter.GetAttrOp(lastOp));    
                        }
                        ret += string.Format("<div class='indent'>{0}</div>", term);
                        break;
                }
            }
            while(indentCount-->0) ret += "</div>";
            return ret;
        }

        /// <summary>
        /// Equal when both hold equal requirements in the same order; the owner is not part of
        /// equality.
        /// </summary>
        public bool Equals(RequirementList other)
        {
            return other != null && this.SequenceEqual(other);
        }
    }
}
