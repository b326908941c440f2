namespace GooglePlayGames.BasicApi.Multiplayer
{
    /// <summary>
    /// Delegate method that represents a multiplayer callback. The first argument
    /// is the <see cref="GooglePlayGames.BasicApi.Multiplayer.TurnBasedMatch"/>, and
    /// the second argument tells whether the match should be automatically launched.
    /// </summary>
    /// <remarks>
    /// When registered via
    /// <see cref="GooglePlayGames.BasicApi.Multiplayer.RealTimeMultiplayerAPI.RegisterMatchDelegate"/> for real time multiplayer,
    /// or <see cref="GooglePlayGames.BasicApi.Multiplayer.TurnBaseMultiplayerAPI.RegisterMatchDelegate"/> for turn based multiplayer,
    /// this delegate is used to indicate the request from either multiplayer update.
    /// </remarks>
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
