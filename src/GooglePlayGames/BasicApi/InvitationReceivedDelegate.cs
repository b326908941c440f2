namespace GooglePlayGames.BasicApi
{
    using GooglePlayGames.BasicApi.Multiplayer;

    /// <summary>
    /// Delegate definition for receiving notifications about new invitations. The
    /// method is called when Google Play services has received a new invitation.
    /// </summary>
    /// <param name="invitation">Invitation that has been received.</param>
    /// <param name="shouldAutoAccept">If set to <c>true</c> should auto accept.</param>
    public delegate void InvitationReceivedDelegate(Invitation invitation,
                                                    bool shouldAutoAccept);
}
