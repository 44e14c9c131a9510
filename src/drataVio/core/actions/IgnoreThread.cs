/*
 * Sets or clears the ignore flag on one thread through "setIgnoreThread", acting as ignoreAs.
 */
using drataVio.models.messaging;
using drataVio.models;

namespace drataVio.core.actions {
    class IgnoreThread : AbstractUpdate<DefaultResult> {
        public IgnoreThread(int threadID, string ignoreAs, bool doIgnore) :
            base("setIgnoreThread") {
            AddField("threadID", threadID);
            AddField("ignoreAs", ignoreAs);
            // The flag is sent as the string "1" or "0".
            AddField("ignoreThread", doIgnore ? "1" : "0");
        }
    }
}
