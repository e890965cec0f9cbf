/*
 * Holds a list of tokens, each keyed by a command identifier, as a snapshot of state. It can
 * deep-copy itself and report which tokens differ from another snapshot. Differences and Clone
 * both copy tokens through Token.Clone, so their results hold new Token instances rather than the
 * originals.
 */
using DYMO.CrossPlatform.Common.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DYMO.CrossPlatform.Services.ServiceImplementations.UndoService
{
    public class Memento : List<Token>, IDYMOCloneable
    {
        /// <summary>
        /// Determines what are the differences between this Memento and another
        /// </summary>
        public Memento Differences(Memento other)
        {
            Memento diffMemento = new Memento();
            foreach (Token token in this)
            {
                // Only this memento's tokens are walked, so identifiers that exist only in other
                // are not reported. A missing match comes back as null, which Token.Equals treats
                // as unequal, so that token is included.
                Token oToken = other.TokenFromIdentifier(token.CommandIdentifier);
                if (token.Equals(oToken) == false)
                {
                    diffMemento.Add(token.Clone() as Token);
                }
            }

            return diffMemento;
        }

        public Token TokenFromIdentifier(string commandIdentifier)
        {
            // If an identifier appears more than once, the first token wins. Returns null when the
            // identifier is absent.
            return this.FirstOrDefault(tt => tt.CommandIdentifier == commandIdentifier);
        }

        public List<string> ObjectChangedPayload
        {
            get
            {
                // Identifiers come out in list order, and duplicates are kept.
                List<string> payload = new List<string>();
                foreach (Token token in this)
                {
                    payload.Add(token.CommandIdentifier);
                }

                return payload;
            }
        }

        public object Clone()
        {
            Memento newMemento = new Memento();
            foreach (Token token in this)
            {
                newMemento.Add(token.Clone() as Token);
            }

            return newMemento;
        }
    }
}
