// Stand-in for Google's data client library (namespace Google.GData.Client). The real library talks
// to Google's servers; this one keeps their data in the process's memory (see GDataServer).
using System;
using System.Collections.Generic;

namespace Google.GData.Client
{
    /// <summary>
    /// Thrown when the sign-in server refuses the credentials.
    /// </summary>
    public class AuthenticationException : Exception
    {
        public AuthenticationException(string strMessage) : base(strMessage)
        {
        }
    }

    /// <summary>
    /// Thrown when a server refuses a request; the inner exception carries the server's answer.
    /// </summary>
    public class GDataRequestException : Exception
    {
        public GDataRequestException(string strMessage) : base(strMessage, new System.Net.WebException(strMessage))
        {
        }
    }

    public enum GDataRequestType
    {
        Update
    }

    /// <summary>
    /// Connection settings of a service.
    /// </summary>
    public class GDataRequestFactory
    {
        public bool KeepAlive { get; set; }
    }

    /// <summary>
    /// A link held by an entry.
    /// </summary>
    [Serializable]
    public class AtomUri
    {
        public AtomUri(string strContent)
        {
            Content = strContent;
        }

        public string Content { get; set; }

        public override string ToString()
        {
            return Content;
        }
    }

    [Serializable]
    public class AtomTextConstruct
    {
        public string Text { get; set; }
    }

    [Serializable]
    public class AtomContent
    {
        public string Content { get; set; }
    }

    /// <summary>
    /// An entry of a feed. An entry handed out by a server can delete itself there.
    /// </summary>
    [Serializable]
    public class AtomEntry
    {
        [NonSerialized]
        internal Action m_actDelete;

        public AtomUri EditUri { get; set; }

        public DateTime Updated { get; set; }

        public void Delete()
        {
            if (m_actDelete == null)
                throw new GDataRequestException("The entry is not on the server.");
            m_actDelete();
        }
    }

    public class Feed<T>
    {
        private List<T> m_entries = new List<T>();

        public List<T> Entries
        {
            get { return m_entries; }
        }
    }

    /// <summary>
    /// Account and options for a request object.
    /// </summary>
    public class RequestSettings
    {
        public RequestSettings(string strApplicationName, string strUser, string strPassword)
        {
            User = strUser;
            Password = strPassword;
        }

        public bool AutoPaging { get; set; }

        internal string User { get; private set; }

        internal string Password { get; private set; }
    }

    /// <summary>
    /// What the contacts and album services share: the signed-in account, and "default" in a feed
    /// URI standing for it.
    /// </summary>
    public abstract class Service
    {
        private string m_strUser;
        private string m_strPassword;

        public void setUserCredentials(string strUser, string strPassword)
        {
            m_strUser = strUser;
            m_strPassword = strPassword;
        }

        public string QueryAuthenticationToken()
        {
            return GDataServer.SignIn(m_strUser, m_strPassword);
        }

        /// <summary>
        /// The account named in uri after the segment strKey.
        /// </summary>
        internal string Owner(Uri uri, string strKey)
        {
            string strUser = GDataServer.Segment(uri, strKey);
            return strUser == "default" ? m_strUser : strUser;
        }
    }
}
