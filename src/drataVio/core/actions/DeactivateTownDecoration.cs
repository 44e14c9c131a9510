/*
 * Deactivates a town decoration; an id missing from the loaded constants throws, and a valid id is
 * sent as a string.
 */
using System;
using drataVio.models;

namespace drataVio.core.actions {
    public sealed class DeactivateTownDecoration : AbstractUpdate<DefaultResult> {
        public DeactivateTownDecoration(int id) : base("deactivateTownDecoration") {
            if (!Models.con.townDecorations.ContainsKey(id)) throw new ArgumentException("id = " + id);

            AddField("id", id.ToString());
        }
    }
}
