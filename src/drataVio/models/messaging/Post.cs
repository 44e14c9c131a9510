/*
 * One message: id, time, text, and two profile references.
 */
using System;
using drataVio.models.profiles;

namespace drataVio.models.messaging {
public sealed class Post {
        public int messageID;
        public DateTime dt;
        public string message;
        public IProfile writer;
        public IProfile userWriter;
}
}
