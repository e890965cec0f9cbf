/*
 * Pairs a command identifier with a cloneable value and gives the pair value-based equality and
 * copying. Memento relies on both to find differences between snapshots and to copy them.
 */
using DYMO.CrossPlatform.Common.Interfaces;
using System;


namespace DYMO.CrossPlatform.Services.ServiceImplementations.UndoService
{
    public class Token : IDYMOCloneable
    {
        public IDYMOCloneable Value { get; set; }

        public string CommandIdentifier { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as Token;
            if (other == null)
            {
                return false;
            }

            // This token's CommandIdentifier must be non-null, or this call throws. Two tokens are
            // equal when their identifiers match and either both values are null or the values
            // report Equals. If only one value is null, they are unequal.
            if (this.CommandIdentifier.Equals(other.CommandIdentifier))
            {
                if (this.Value == null && other.Value == null)
                {
                    return true;
                }
                else if (this.Value != null && other.Value == null || this.Value == null && other.Value != null)
                {
                    return false;
                }
                else
                {
                    return this.Value.Equals(other.Value);
                }
            }

            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public object Clone()
        {
            IDYMOCloneable clonedValue = null;
            // A null value stays null in the copy. A non-null value is copied through its own
            // Clone, so the copy is only as deep as that Clone makes it.
            if (this.Value != null)
            {
                clonedValue = (IDYMOCloneable)this.Value.Clone();
            }
            Token token = new Token { CommandIdentifier = this.CommandIdentifier, Value = clonedValue };
            return token;
        }
    }
}
