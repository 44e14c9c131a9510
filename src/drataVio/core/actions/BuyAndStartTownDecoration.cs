/*
 * Buys and starts a town decoration; an id missing from the loaded constants throws, and a valid
 * id is sent as a string.
 */
using System;
using drataVio.models;

namespace drataVio.core.actions {
    public sealed class BuyAndStartTownDecoration : AbstractUpdate<DefaultResult> {
        public BuyAndStartTownDecoration(int id) : base("buyAndStartTownDecoration") {
            if (!Models.con.townDecorations.ContainsKey(id)) throw new ArgumentException("id = " + id);

            AddField("id", id.ToString());
        }
    }
}
