/*
 * Loads the posts of one message thread by ID through "getThread", passing readAs unchanged, and
 * reads them from the thread field.
 */
using System.Collections.Generic;
using drataVio.models.messaging;
using drataVio.models;

namespace drataVio.core.actions {
    public sealed class GetThread : AbstractUpdate<GetThread.Result> {
        public GetThread(int threadID, string readAs) :
            base("getThread") {
            AddField("threadID", threadID);
            AddField("readAs", readAs);
        }

        public class Result : DefaultResult {
            public List<Post> thread;
        }
    }
}
