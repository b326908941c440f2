namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Initialization statuses.
    /// </summary>
    /// <remarks>
    /// Used to communcate status during initialization, most significantly
    /// if an update is required.
    /// </remarks>
    /// <seealso cref="GooglePlayGames.BasicApi.Nearby.INearbyConnectionClient"/>
    public enum InitializationStatus 
    {
        /// <summary>
        /// Status indicating success.
        /// </summary>
        Success = 0,

        /// <summary>
        /// A newer version is required. 
        /// </summary>
        VersionUpdateRequired = 1,

        /// <summary>
        /// An internal error occurred.
        /// </summary>
        InternalError = 2
    }

}
