// Stand-in for Google's contacts, photo-album and sign-in servers: one store in the process's
// memory, for the life of the process, keyed by account. It makes no network call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Google.Contacts;
using Google.GData.Contacts;
using Google.GData.Photos;

namespace Google.GData.Client
{
    internal static class GDataServer
    {
        /// <summary>
        /// What the servers hold for one account.
        /// </summary>
        internal class Account
        {
            public List<ContactEntry> Contacts = new List<ContactEntry>();
            public List<Group> Groups = new List<Group>();
            public List<PicasaEntry> Albums = new List<PicasaEntry>();
            public List<PicasaEntry> Photos = new List<PicasaEntry>();
        }

        /// <summary>
        /// Every request takes this lock, so that callers on several threads see one state.
        /// </summary>
        internal static readonly object Lock = new object();

        private static Dictionary<string, Account> s_accounts = new Dictionary<string, Account>();
        /// <summary>
        /// Media by URL: contact photos and album photos.
        /// </summary>
        private static Dictionary<string, byte[]> s_media = new Dictionary<string, byte[]>();
        private static long s_nLastID;
        private static DateTime s_dtLastUpdate = DateTime.MinValue;

        /// <summary>
        /// Gives a token for any account with a name and a password; it keeps no list of accounts.
        /// </summary>
        internal static string SignIn(string strUser, string strPassword)
        {
            if (String.IsNullOrEmpty(strUser) || String.IsNullOrEmpty(strPassword))
                throw new AuthenticationException("Invalid credentials");
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// The account's data, made with the four system groups on first use.
        /// </summary>
        internal static Account GetAccount(string strUser)
        {
            if (String.IsNullOrEmpty(strUser))
                throw new AuthenticationException("No account is signed in");
            Account account;
            if (!s_accounts.TryGetValue(strUser, out account))
            {
                account = new Account();
                foreach (string strSystemGroup in new string[] { "Contacts", "Friends", "Family", "Coworkers" })
                {
                    Group group = new Group();
                    group.Title = "System Group: " + strSystemGroup;
                    group.SystemGroup = strSystemGroup;
                    group.Id = GroupUri(strUser) + NextID();
                    account.Groups.Add(group);
                }
                s_accounts.Add(strUser, account);
            }
            return account;
        }

        internal static string GroupUri(string strUser)
        {
            return "http://www.google.com/m8/feeds/groups/" + strUser + "/base/";
        }

        internal static string NextID()
        {
            s_nLastID++;
            return s_nLastID.ToString();
        }

        /// <summary>
        /// An update time later than any given before.
        /// </summary>
        internal static DateTime NextUpdateTime()
        {
            DateTime dtNow = DateTime.Now;
            s_dtLastUpdate = dtNow > s_dtLastUpdate ? dtNow : s_dtLastUpdate.AddTicks(1);
            return s_dtLastUpdate;
        }

        /// <summary>
        /// The unescaped path segment after the segment strKey, or null.
        /// </summary>
        internal static string Segment(Uri uri, string strKey)
        {
            string[] segments = uri.AbsolutePath.Split('/');
            for (int i = 0; i + 1 < segments.Length; i++)
            {
                if (segments[i] == strKey)
                    return Uri.UnescapeDataString(segments[i + 1]);
            }
            return null;
        }

        /// <summary>
        /// A deep copy, so that what the server holds and what a caller holds never share state.
        /// </summary>
        internal static T Copy<T>(T source)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream())
            {
                formatter.Serialize(stream, source);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }

        internal static void PutMedia(string strUrl, Stream stream)
        {
            MemoryStream copy = new MemoryStream();
            stream.CopyTo(copy);
            s_media[strUrl] = copy.ToArray();
        }

        internal static Stream GetMedia(string strUrl)
        {
            byte[] data;
            if (!s_media.TryGetValue(strUrl, out data))
                throw new GDataRequestException("Not found: " + strUrl);
            return new MemoryStream(data);
        }

        internal static void RemoveMedia(string strUrl)
        {
            s_media.Remove(strUrl);
        }
    }
}
