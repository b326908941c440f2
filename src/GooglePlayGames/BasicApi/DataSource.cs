namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Values are numbered implicitly, so ReadCacheOrNetwork is 0 and is the value an unset field
    /// holds.
    /// </summary>
    public enum DataSource
    {
        ///  Read from cache, and if data is stale, load from network afterwards
        ReadCacheOrNetwork,
        /// Read from network only, if possible
        ReadNetworkOnly,
    }

    /// <summary>
    /// Explicit values start at 1, so a default-initialized field holds 0, which names no member.
    /// </summary>
    public enum LeaderboardStart
    {
        /// <summary>
        /// Top scores for a leaderboard.
        /// </summary>
        TopScores = 1,

        /// <summary>
        /// Player-centered scores for a leaderboard. This value requires authenticating with the
        /// server.
        /// </summary>
        PlayerCentered = 2,
    }

    /// <summary>
    /// Starts at 1, so 0 is not a valid time span.
    /// </summary>
    public enum LeaderboardTimeSpan
    {
        /// <summary>
        /// Results for the past day.
        /// </summary>
        Daily = 1,
        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// Results for the past week.
        /// </summary>
        Weekly = 2,
        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// Results for all time.
        /// </summary>
        AllTime = 3,
    }

    /// <summary>
    /// Starts at 1, so 0 is not a valid collection.
    /// </summary>
    public enum LeaderboardCollection
    {
        /// <summary>
        /// Player's public leaderboard
        /// </summary>
        Public = 1,
        /// <summary>
        /// Player's social leaderboards
        /// </summary>
        Social = 2,
    }
}
