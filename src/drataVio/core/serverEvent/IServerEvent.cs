namespace drataVio.core.serverEvent {
    /// <summary>
    /// An event sent with a server reply; fired after the models are updated.
    /// </summary>
    public interface IServerEvent {
        void Fire();
    }
}
