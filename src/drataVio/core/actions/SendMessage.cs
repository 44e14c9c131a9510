/*
 * Sends a new message through "sendMessage" to one or more recipients, written as writeAs. The
 * recipients go as one JSON field.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using drataVio.models.messaging;
using drataVio.models;

namespace drataVio.core.actions {
	public sealed class SendMessage : AbstractUpdate<DefaultResult> {
        /// <summary>
        /// A single user ID is wrapped as a one-element recipient array of type "user" and handed
        /// to the main constructor.
        /// </summary>
        public SendMessage(int recipient, string message, string writeAs) : this(UserIDToRecipientArray(recipient), 
                message, writeAs) {
		}

        public SendMessage(IEnumerable<Recipient> recipients, string message, string writeAs) :
            base("sendMessage") {
            AddField("message", message);
            AddField("writeAs", writeAs);
            // The recipient objects are serialized into one JSON string field.
            AddField("recipients", JsonConvert.SerializeObject(recipients)); 
        }

        private static Recipient[] UserIDToRecipientArray(int userID) {
            return new Recipient[] { new Recipient(userID, "user") };
        }
    }
}
