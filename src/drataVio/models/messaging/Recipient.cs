using drataVio.models.profiles;

namespace drataVio.models.messaging {
/**
 * A recipient is a generic object, which is either a user or a group
 */
public class Recipient {
        /// <summary>
        /// The type string tells whether id is a user or a group ID.
        /// </summary>
        public int id;
        public string type;

        public Recipient(int id, string type) {
            this.id = id;
            this.type = type;
        }
}
}
