/*
 * A message thread's id, time, text, status, writer and participant profiles.
 */
using System;
using drataVio.models.profiles;

namespace drataVio.models.messaging {
public sealed class Thread {
        public int threadID;
        public DateTime dt;
        public string message;
        public string status;
        public IProfile writer;
        public IProfile[] participants;
}
}
