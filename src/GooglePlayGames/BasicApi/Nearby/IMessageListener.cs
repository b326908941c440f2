namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// A listener for messages. This received should be sent to
    /// Send methods.
    /// </summary>
    /// <seealso cref="GooglePlayGames.BasicApi.Nearby.INearbyConnectionClient.SendReliable(byte[],string[])"></seealso>
    /// <seealso cref="GooglePlayGames.BasicApi.Nearby.INearbyConnectionClient.SendUnreliable(byte[],string[])"></seealso>
    public interface IMessageListener
    {
        /// <summary>
        /// Handler for OnMessageReceived messages. Called when a new message has been received
        /// from a specific endpoint.
        /// </summary>
        /// <param name="remoteEndpointId">Remote endpoint identifier.</param>
        /// <param name="data">Data recived from the remote endpoint.</param>
        /// <param name="isReliableMessage">If set to <c>true</c> is a reliable message.</param>
        void  OnMessageReceived(string remoteEndpointId, byte[] data, bool isReliableMessage);

        /// <summary>
        /// Called when a remote endpoint has disconnected from this endpoint.
        /// This does not indicate that a remote endpoint has lost (for example moving out
        /// of range of discovery), but that it has actively disconnected.
        /// </summary>
        /// <param name="remoteEndpointId">Remote endpoint identifier.</param>
        void  OnRemoteEndpointDisconnected(string remoteEndpointId);
    }
}
