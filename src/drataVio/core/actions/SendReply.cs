/*
 * Posts a reply to an existing thread through "sendReply", acting as replyAs. It reads the
 * thread's posts back from the reply.
 */
using System.Collections.Generic;
using drataVio.models.messaging;
using drataVio.models;

namespace drataVio.core.actions {
    public sealed class SendReply : AbstractUpdate<SendReply.Result> {
        public SendReply(Thread thread, string message, string replyAs) :
            base("sendReply") {
            AddField("message", message);
            AddField("replyAs", replyAs);
            // Only the thread's ID is sent, not the thread object.
            AddField("threadID", thread.threadID);
        }

        public class Result : DefaultResult {
            public List<Post> thread;
        }
    }
}
