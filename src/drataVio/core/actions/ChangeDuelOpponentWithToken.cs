/*
 * Asks for a new duel opponent through changeDuelOpponentWithToken, with no extra fields.
 */
namespace drataVio.core.actions {
    public class ChangeDuelOpponentWithToken : AbstractUpdate<GetDuelOpponent.Result> {
        public ChangeDuelOpponentWithToken() : base("changeDuelOpponentWithToken") {
        }
    }
}
