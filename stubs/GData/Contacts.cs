// Stand-in for Google's data client library (namespaces Google.GData.Contacts and Google.Contacts).
// Its requests go to the in-process contacts server (GDataServer), not to Google.
using System;
using System.IO;
using Google.GData.Client;
using Google.GData.Extensions;

namespace Google.GData.Contacts
{
    [Serializable]
    public class Website
    {
        public string Rel { get; set; }
        public string Href { get; set; }
        public string Label { get; set; }
    }

    [Serializable]
    public class Relation
    {
        public string Rel { get; set; }
        public string Value { get; set; }
    }

    [Serializable]
    public class Event
    {
        public string Relation { get; set; }
        public When When { get; set; }
    }

    [Serializable]
    public class GroupMembership
    {
        public string HRef { get; set; }
    }

    [Serializable]
    public class UserDefinedField
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// One contact. Name is null until set; Content is made on first read.
    /// </summary>
    [Serializable]
    public class ContactEntry : AtomEntry
    {
        private AtomContent m_content;

        public Name Name { get; set; }
        public string Nickname { get; set; }
        public string Birthday { get; set; }
        public Uri PhotoUri { get; set; }
        public ExtensionCollection<Organization> Organizations { get; } = new ExtensionCollection<Organization>();
        public ExtensionCollection<PhoneNumber> Phonenumbers { get; } = new ExtensionCollection<PhoneNumber>();
        public ExtensionCollection<EMail> Emails { get; } = new ExtensionCollection<EMail>();
        public ExtensionCollection<IMAddress> IMs { get; } = new ExtensionCollection<IMAddress>();
        public ExtensionCollection<StructuredPostalAddress> PostalAddresses { get; } = new ExtensionCollection<StructuredPostalAddress>();
        public ExtensionCollection<Website> Websites { get; } = new ExtensionCollection<Website>();
        public ExtensionCollection<Relation> Relations { get; } = new ExtensionCollection<Relation>();
        public ExtensionCollection<Event> Events { get; } = new ExtensionCollection<Event>();
        public ExtensionCollection<ExtendedProperty> ExtendedProperties { get; } = new ExtensionCollection<ExtendedProperty>();
        public ExtensionCollection<GroupMembership> GroupMembership { get; } = new ExtensionCollection<GroupMembership>();
        public ExtensionCollection<UserDefinedField> UserDefinedFields { get; } = new ExtensionCollection<UserDefinedField>();

        public AtomContent Content
        {
            get
            {
                if (m_content == null)
                    m_content = new AtomContent();
                return m_content;
            }
            set { m_content = value; }
        }
    }

    public class ContactsQuery
    {
        public ContactsQuery(string strUri)
        {
            Uri = new Uri(strUri);
        }

        public Uri Uri { get; set; }

        /// <summary>
        /// At most this many entries are returned; 0 leaves the server's default page.
        /// </summary>
        public int NumberToRetrieve { get; set; }

        public static string CreateContactsUri(string strUser)
        {
            return "https://www.google.com/m8/feeds/contacts/" + strUser + "/full";
        }
    }

    public class ContactsFeed : Feed<ContactEntry>
    {
        public ContactsFeed(string strUri, ContactsService service)
        {
        }
    }

    /// <summary>
    /// The contacts service of the signed-in account. Entries sent and received are copies of what
    /// the server holds, so local edits change nothing there until Insert or Update.
    /// </summary>
    public class ContactsService : Service
    {
        public ContactsService(string strApplicationName)
        {
            RequestFactory = new GDataRequestFactory();
        }

        /// <summary>
        /// How many entries the server returns when a query sets no number.
        /// </summary>
        internal const int DEFAULT_PAGE = 25;

        public GDataRequestFactory RequestFactory { get; private set; }

        public ContactsFeed Query(ContactsQuery query)
        {
            lock (GDataServer.Lock)
            {
                GDataServer.Account account = GDataServer.GetAccount(Owner(query.Uri, "contacts"));
                ContactsFeed feed = new ContactsFeed(query.Uri.ToString(), this);
                foreach (ContactEntry stored in account.Contacts)
                {
                    if (feed.Entries.Count >= (query.NumberToRetrieve > 0 ? query.NumberToRetrieve : DEFAULT_PAGE))
                        break;
                    feed.Entries.Add(HandOut(account, stored));
                }
                return feed;
            }
        }

        /// <summary>
        /// The photo of a contact, by its PhotoUri.
        /// </summary>
        public Stream Query(Uri uri)
        {
            lock (GDataServer.Lock)
            {
                return GDataServer.GetMedia(uri.AbsoluteUri);
            }
        }

        /// <summary>
        /// Stores a copy under a new id, edit link, photo link and update time.
        /// </summary>
        public ContactEntry Insert(Uri feedUri, ContactEntry entry)
        {
            lock (GDataServer.Lock)
            {
                string strUser = Owner(feedUri, "contacts");
                GDataServer.Account account = GDataServer.GetAccount(strUser);
                ContactEntry stored = GDataServer.Copy(entry);
                string strID = GDataServer.NextID();
                stored.EditUri = new AtomUri(ContactsQuery.CreateContactsUri(strUser) + "/" + strID);
                stored.PhotoUri = new Uri("https://www.google.com/m8/feeds/photos/media/" + strUser + "/" + strID);
                stored.Updated = GDataServer.NextUpdateTime();
                account.Contacts.Add(stored);
                return HandOut(account, stored);
            }
        }

        /// <summary>
        /// Replaces the stored entry that has the entry's edit link.
        /// </summary>
        public ContactEntry Update(ContactEntry entry)
        {
            lock (GDataServer.Lock)
            {
                if (entry.EditUri == null)
                    throw new GDataRequestException("The entry has no edit link.");
                GDataServer.Account account = GDataServer.GetAccount(Owner(new Uri(entry.EditUri.Content), "contacts"));
                int nIdx = account.Contacts.FindIndex(stored => stored.EditUri.Content == entry.EditUri.Content);
                if (nIdx < 0)
                    throw new GDataRequestException("Not found: " + entry.EditUri.Content);
                ContactEntry updated = GDataServer.Copy(entry);
                updated.PhotoUri = account.Contacts[nIdx].PhotoUri;
                updated.Updated = GDataServer.NextUpdateTime();
                account.Contacts[nIdx] = updated;
                return HandOut(account, updated);
            }
        }

        /// <summary>
        /// Stores the stream as the photo of the contact whose PhotoUri is uri; the content type must
        /// be an image's.
        /// </summary>
        public void StreamSend(Uri uri, Stream stream, GDataRequestType type, string strContentType, string strSlug)
        {
            if (strContentType == null || !strContentType.StartsWith("image/"))
                throw new GDataRequestException("Unsupported content type: " + strContentType);
            lock (GDataServer.Lock)
            {
                GDataServer.Account account = GDataServer.GetAccount(Owner(uri, "media"));
                if (!account.Contacts.Exists(stored => stored.PhotoUri == uri))
                    throw new GDataRequestException("Not found: " + uri);
                GDataServer.PutMedia(uri.AbsoluteUri, stream);
            }
        }

        /// <summary>
        /// A copy of a stored entry that can delete the stored one and its photo.
        /// </summary>
        private static ContactEntry HandOut(GDataServer.Account account, ContactEntry stored)
        {
            ContactEntry copy = GDataServer.Copy(stored);
            string strEditUri = stored.EditUri.Content;
            copy.m_actDelete = delegate
            {
                lock (GDataServer.Lock)
                {
                    int nIdx = account.Contacts.FindIndex(entry => entry.EditUri.Content == strEditUri);
                    if (nIdx < 0)
                        throw new GDataRequestException("Not found: " + strEditUri);
                    GDataServer.RemoveMedia(account.Contacts[nIdx].PhotoUri.AbsoluteUri);
                    account.Contacts.RemoveAt(nIdx);
                }
            };
            return copy;
        }
    }
}

namespace Google.Contacts
{
    [Serializable]
    public class Group
    {
        public string Id { get; internal set; }
        public string Title { get; set; }
        public string SystemGroup { get; internal set; }
        public ExtensionCollection<ExtendedProperty> ExtendedProperties { get; } = new ExtensionCollection<ExtendedProperty>();
    }

    /// <summary>
    /// Reads and adds the groups of the account in its settings, which signs in as the services
    /// do.
    /// </summary>
    public class ContactsRequest
    {
        private string m_strUser;

        public ContactsRequest(RequestSettings settings)
        {
            GDataServer.SignIn(settings.User, settings.Password);
            m_strUser = settings.User;
        }

        public Feed<Group> GetGroups()
        {
            lock (GDataServer.Lock)
            {
                Feed<Group> feed = new Feed<Group>();
                foreach (Group group in GDataServer.GetAccount(m_strUser).Groups)
                    feed.Entries.Add(GDataServer.Copy(group));
                return feed;
            }
        }

        /// <summary>
        /// Adds a custom group under a new id; the server takes groups alone.
        /// </summary>
        public T Insert<T>(Uri feedUri, T entry) where T : class
        {
            Group group = entry as Group;
            if (group == null)
                throw new GDataRequestException("Only groups can be inserted here.");
            lock (GDataServer.Lock)
            {
                string strUser = GDataServer.Segment(feedUri, "groups");
                if (strUser == "default")
                    strUser = m_strUser;
                Group stored = GDataServer.Copy(group);
                stored.Id = GDataServer.GroupUri(strUser) + GDataServer.NextID();
                stored.SystemGroup = null;
                GDataServer.GetAccount(strUser).Groups.Add(stored);
                return GDataServer.Copy(stored) as T;
            }
        }
    }
}
