namespace JTHubAndTrayInterfaces
{

    /// <summary>
    /// Query-string key names read by the hub on connect; agent and hub must use identical strings.
    /// </summary>
    public class Constants
    {
        public const string CONST_QUERYSTRING_UNIQUETRAYKEY = "UniqueTrayKey";
        public const string CONST_QUERYSTRING_MACHINENAME = "MachineName";
        public const string CONST_QUERYSTRING_WINDOWSUSERNAME = "WindowsUserName";

        //Tray has client message version.  Let hub know which version.
        public const string CONST_QUERYSTRING_CLIENT_MESSAGESVERSION = "ClientMessagesVersion";

    }
}
