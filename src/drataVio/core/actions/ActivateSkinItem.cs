/*
 * Requests activation of a skin item, and throws for any type missing from the loaded constants'
 * skin items.
 */
using System;
using drataVio.models;

namespace drataVio.core.actions {
    public sealed class ActivateSkinItem : AbstractUpdate<DefaultResult> {
        public ActivateSkinItem(string type) : base("activateSkinItem") {
            if (!Models.con.skinItems.ContainsKey(type)) throw new ArgumentException("type = " + type);

            AddField("type", type);
        }
    }
}
