/*
 * String constants for instant-messaging protocol values. Each is written as a URI under the
 * Google Data 2005 schema namespace, with the protocol name as the fragment. Because they are
 * const, the values are compiled into any code that reads them, so changing one means rebuilding
 * those callers.
 */
namespace GoogleContactPlugin.GoogleContactImpl
{
    public static class ContactProtocol
    {
        public const string IMProtocol_YAHOO			 = "http://schemas.google.com/g/2005#YAHOO";
		public const string IMProtocol_MSN				 = "http://schemas.google.com/g/2005#MSN";
		public const string IMProtocol_SKYPE			 = "http://schemas.google.com/g/2005#SKYPE";
		public const string IMProtocol_GoogleTalk		 = "http://schemas.google.com/g/2005#GOOGLE_TALK";
		public const string IMProtocol_AIM				 = "http://schemas.google.com/g/2005#AIM";
		public const string IMProtocol_QQ				 = "http://schemas.google.com/g/2005#QQ";
		public const string IMProtocol_Yahoo			 = "http://schemas.google.com/g/2005#SKYPE";
		public const string IMProtocol_ICQ				 = "http://schemas.google.com/g/2005#ICQ";
        public const string IMProtocol_Jabber            = "http://schemas.google.com/g/2005#JABBER";
        public const string IMProtocol_other             = "http://schemas.google.com/g/2005#other";
    }
}
