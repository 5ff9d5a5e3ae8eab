namespace CalvoTra.DuelingBlades.Facebook
{
    /// <summary>
    /// The mobile game's Facebook session, through the platform's native Facebook plug-in. The
    /// login's outcome comes back as messages to the mobile starter: OnFacebookSuccessLogin,
    /// OnRequireFacebookLogin or OnFacebookLoginError, and OnReceivedUserInfo after LoadUserInfo.
    /// </summary>
    public interface FacebookConnect
    {
        bool IsLoggedIn();
        void Login();
        /// <summary>
        /// Asks for the logged in user's id; OnReceivedUserInfo tells when GetUserID has it.
        /// </summary>
        void LoadUserInfo();
        string GetFacebookAccessToken();
        long GetUserID();
        /// <summary>
        /// Posts a story on the user's wall; the link carries the feed id.
        /// </summary>
        void FacebookPostFeedMessage(string name, string feedId, string caption, string link, string picture);
        void ShowFriendsInviteDialog();
        /// <summary>
        /// The action is one of the names the plug-in was set up with, the object a page's URL.
        /// </summary>
        void SubmitOpenGraphAction(string actionName, string objectUrl);
    }
}
