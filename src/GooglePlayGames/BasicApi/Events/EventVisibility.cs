namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>The visibility modifier for a quest.</summary>
    /// <remarks>The visibility modifier for a quest.</remarks>
    public enum EventVisibility
    {
        /// <summary>
        /// Starts at 1, so 0 names no visibility.
        /// </summary>
        Hidden = 1,
        Revealed = 2,
    }
}
