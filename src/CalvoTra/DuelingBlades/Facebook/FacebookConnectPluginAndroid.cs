namespace CalvoTra.DuelingBlades.Facebook
{
    /// <summary>
    /// FacebookConnect through the Android Facebook plug-in, which has to be set up with Init
    /// before any other call.
    /// </summary>
    public class FacebookConnectPluginAndroid : FacebookConnect
    {
        /// <summary>
        /// Sets up the plug-in with the Facebook application, its open graph namespace and the open
        /// graph actions ("verb:object") it may submit.
        /// </summary>
        public void Init(string appId, string appNamespace, string[] actions)
        {
            FacebookConnectPlugin.init(appId, appNamespace, actions);
        }

        public bool IsLoggedIn()
        {
            return FacebookConnectPlugin.isLoggedIn();
        }

        public void Login()
        {
            FacebookConnectPlugin.login();
        }

        public void LoadUserInfo()
        {
            FacebookConnectPlugin.loadUserInfo();
        }

        public string GetFacebookAccessToken()
        {
            return FacebookConnectPlugin.getAccessToken();
        }

        public long GetUserID()
        {
            return FacebookConnectPlugin.getUserId();
        }

        public void FacebookPostFeedMessage(string name, string feedId, string caption, string link, string picture)
        {
            FacebookConnectPlugin.postFeedMessage(name, feedId, caption, link, picture);
        }

        public void ShowFriendsInviteDialog()
        {
            FacebookConnectPlugin.showFriendsInviteDialog();
        }

        public void SubmitOpenGraphAction(string actionName, string objectUrl)
        {
            FacebookConnectPlugin.submitOpenGraphAction(actionName, objectUrl);
        }
    }
}
