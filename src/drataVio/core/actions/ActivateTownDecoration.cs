/*
 * Requests activation of a town decoration, and throws for an id missing from the loaded
 * constants; the id is sent as a string.
 */
using System;
using drataVio.models;

namespace drataVio.core.actions {
    public sealed class ActivateTownDecoration : AbstractUpdate<DefaultResult> {
        public ActivateTownDecoration(int id) : base("activateTownDecoration") {
            if (!Models.con.townDecorations.ContainsKey(id)) throw new ArgumentException("id = " + id);

            AddField("id", id.ToString());
        }
    }
}
