namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// A listener for discovery events. This listener should be provided
    /// when making a discover request.
    /// </summary>
    /// <seealso cref="GooglePlayGames.BasicApi.Nearby.INearbyConnectionClient.StartDiscovery"></seealso>
    public interface IDiscoveryListener
    {
        /// <summary>
        /// Called when an advertiser is found. When an advertiser is found
        /// requests can be sent to connect to it.
        /// </summary>
        /// <param name="discoveredEndpoint">The details of the advertiser.</param>
        void OnEndpointFound(EndpointDetails discoveredEndpoint);

        /// <summary>
        /// Called when an adveriser is lost.
        /// Note that the advertiser may still be in advertising state,
        /// however the client is no longer receiving advertisements.
        /// In general this implies that the client is far away
        /// from the advertiser, or the app may not be in discovery state
        /// any more.
        /// </summary>
        /// <param name="lostEndpointId">The Id of the advertiser.</param>
        void OnEndpointLost(string lostEndpointId);
    }
}
