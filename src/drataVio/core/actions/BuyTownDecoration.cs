/*
 * Buys a town decoration; an id missing from the loaded constants throws, and a valid id is sent
 * as a string.
 */
using System;
using drataVio.models;

namespace drataVio.core.actions {
    public sealed class BuyTownDecoration : AbstractUpdate<DefaultResult> {
        public BuyTownDecoration(int id) : base("buyTownDecoration") {
            if (!Models.con.townDecorations.ContainsKey(id)) throw new ArgumentException("id = " + id);

            AddField("id", id.ToString());
        }
    }
}
