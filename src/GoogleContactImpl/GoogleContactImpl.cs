/*
 * Bridges a COM client to Google Contacts and Picasa Web Albums. GoogleContactImpl keeps one
 * ContactsService and an editor that holds the contacts being edited, keyed by URI; LogOn adds the
 * connector, opener, saver and remover. Contacts fetched from the server sit in a shared pool and
 * in a list of URI and update-time pairs, and two flags decide when those are fetched again. Saves
 * and deletes patch the list and clear the pool flag. PicasaAlbum logs into Picasa, finds or
 * creates a named album that still has room, and uploads, checks, downloads or deletes photos by
 * album and photo ID.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using GoogleContactPlugin.GoogleContactInterface;
using Google.GData.Contacts;
using Google.GData.Client;
using GoogleContactPlugin.GoogleContactUtility;
using Google.GData.Extensions;
using Google.GData.Photos;
using Google.Contacts;
using Google.Picasa;

namespace GoogleContactPlugin.GoogleContactImpl
{
    using ErrorMessage = GoogleContactMessages.ErrorMessage;

    class GoogleContactCreator : IGoogleContactCreator
    {
        /// <summary>
        /// Builds a fresh GoogleContact and returns both the object and its temporary URI through
        /// the ref parameters; whatever the caller passed in newContact is replaced, and the result
        /// is always true.
        /// </summary>
        public bool CreateContact(ref string strURI, ref IGoogleContact newContact)
        {
            IGoogleContact aContact = new GoogleContact();
            newContact = aContact;
            strURI = newContact.GetTempURI();
            return true;
        }
    }

    /// <summary>
    /// Wraps one Picasa login and one target album. Open must succeed before the other members are
    /// useful, since they check or use the service and account fields it fills.
    /// </summary>
    class PicasaAlbum
    {
        /// <summary>
        /// Created by the first Open and reused by later calls, so a second Open only replaces the
        /// credentials on the same service.
        /// </summary>
        PicasaService m_picasaService = null;
        string m_strUserAccount ;
        string m_strAlbumName ;
        string m_strAuth = null;
        /// <summary>
        /// Rejects null or empty arguments up front, then authenticates and makes sure the album
        /// exists. The account and album name are stored before GetorAddAlbum runs because that
        /// method reads m_strUserAccount; they stay stored even when the album step fails and false
        /// is returned.
        /// </summary>
        public bool Open(string strAccount, string strPassword, string strAlbumName)
        {
            if (strAccount == null || strPassword == null || strAlbumName == null)
                return false;
            if (strAlbumName.Length == 0 || strAccount.Length == 0 || strPassword.Length == 0)
                return false;

            try
            {
                if(m_picasaService == null)
                    m_picasaService = new Google.GData.Photos.PicasaService("Picasaalbum Library");
                if (m_picasaService != null)
                {
                    m_picasaService.setUserCredentials(strAccount, strPassword);
                    // A null token or any exception from the login ends in false.
                    m_strAuth = m_picasaService.QueryAuthenticationToken();
                    if( m_strAuth != null )
                    {
                        m_strUserAccount = strAccount;
                        m_strAlbumName = strAlbumName;
                        string albumID = null;
                        // The album ID found here is discarded; each upload looks the album up
                        // again by name.
                        if (GetorAddAlbum(m_strAlbumName, ref albumID) != 0)
                            return false;
                        return true;
                    }
                }
                return false;
            }
            catch (AuthenticationException ex)
            {
                ex.ToString();
                return false;
            }
            catch (Exception ex)
            {
                ex.ToString();
                return false;
            }
        }
        // 0 = success; 1 = invalid account, service or album name; 2 = cannot connect to the google server
        // 3 = the album could not be found or created
        private ulong GetorAddAlbum(string strAlbumName, ref string rfAlbumID)
        {
            if (m_strUserAccount == null)
                return 1;
            if(m_picasaService == null)
                return 1;
            if (strAlbumName == null)
                return 1;
            if (strAlbumName.Length == 0)
                return 1;

            // Lists every album of the account and takes the first whose title equals the name
            // exactly and whose NumPhotosRemaining is not zero. A full album with the same title
            // is passed over, so another album with that title gets created.
            AlbumQuery query = new AlbumQuery();
            query.Uri = new Uri(PicasaQuery.CreatePicasaUri(m_strUserAccount));
            PicasaFeed feed = null;
            
            try
            {
                feed = m_picasaService.Query(query);
            }
            catch (Exception ex)
            {
                ex.ToString();
                return 2;
            }

            if(feed != null)
            {
                bool bFind = false;
                if (feed.Entries.Count != 0)
                {
                    foreach (PicasaEntry entry in feed.Entries)
                    {
                        if (entry.Title.Text == strAlbumName)
                        {
                            AlbumAccessor accessor = null;
                            try
                            {
                                accessor = new AlbumAccessor(entry);
                            }
                            catch (Exception ex)
                            {
                                // If an entry cannot be wrapped in an AlbumAccessor, the search
                                // stops here and control falls through to creating a new album
                                // instead of trying later entries.
                                ex.ToString();
                                break;
                            }
                            if (accessor != null)
                            {
                                if (accessor.NumPhotosRemaining != 0)
                                {
                                    bFind = true;
                                    rfAlbumID = accessor.Id;
                                    return 0;
                                }
                            }
                        }
                    }
                }

                if (!bFind)
                {
                    // The new album is private with commenting enabled and a fixed summary text,
                    // and it is inserted into the same feed that was just queried.
                    Album anewAlbum = new Album();
                    anewAlbum.Title = strAlbumName;
                    anewAlbum.Summary = "スマート名刺管理アルバム";
                    anewAlbum.Access = "private";
                    anewAlbum.CommentingEnabled = true;
                    PicasaEntry newAlbum = null;
                    try
                    {
                        newAlbum = m_picasaService.Insert(feed, anewAlbum.PicasaEntry);
                    }
                    catch (Exception ex)
                    {
                        ex.ToString();
                        return 2;
                    }
                    if (newAlbum !=null)
                    {
                        AlbumAccessor newAccessor = new AlbumAccessor(newAlbum);
                        if (newAccessor != null)
                        {
                            rfAlbumID = newAccessor.Id;
                            return 0;
                        }
                    }
                }
            }

            // Reached when the album query returned no feed or the insert returned no entry.
            return 3;
        }
        /// <summary>
        /// Uploads the file, then splits the returned media URL into album and photo IDs for the
        /// caller; the parsed user ID is dropped. A false result can still follow a finished
        /// upload, when the media URL does not match the pattern URL2ID expects.
        /// </summary>
        public bool AddPhoto(string strPhotoFile, ref string strAlbumID, ref string strPhotoID, ref string strPhotoURL)
        {
            string l_strUserID = null;
            string l_strmediaURL = null;
            if (AddPhoto(strPhotoFile, ref strPhotoURL, ref l_strmediaURL))
            {
                if (URL2ID(l_strmediaURL, ref l_strUserID, ref strAlbumID, ref strPhotoID))
                {
                    return true;
                }
            }
            return false;
        }
        private bool AddPhoto(string strPhotoFile, ref string strPhotoUrl, ref string strmediaURL)
        {
            if(m_picasaService == null)
                return false;
            if(m_strUserAccount == null)
                return false;
            string strAlbumID = null;
            // The album is resolved again on every upload, so a full album is exchanged for a new
            // one before the file is sent.
            if (GetorAddAlbum(m_strAlbumName, ref strAlbumID) == 0)
            {
                Uri webContentsUploadUri = new Uri(PicasaQuery.CreatePicasaUri(m_strUserAccount, strAlbumID));
                if (webContentsUploadUri != null)
                {
                    PicasaEntry photoEntry = null;
                    try
                    {
                        // A missing or unreadable file throws here; that exception, like one from
                        // the upload, ends in false.
                        FileInfo fileInfo = new FileInfo(strPhotoFile);
                        using (FileStream fileStream = fileInfo.OpenRead())
                        {
                            // The file is always sent as "image/jpeg", whatever its real format.
                            photoEntry = m_picasaService.Insert(webContentsUploadUri, fileStream,"image/jpeg", strPhotoFile) as PicasaEntry;
                        }
                    }
                    catch (Exception ex)
                    {
                        ex.ToString();
                        return false;
                    }
                    if (photoEntry != null)
                    {
                        // strmediaURL is stored as .../data/media/api/user/<user>/albumid/<album id>/photoid/<photo id>
                        strmediaURL = photoEntry.MediaUri.ToString();
                        // Cuts off any query string so only the path holding the IDs reaches
                        // URL2ID.
                        int id = strmediaURL.IndexOf('?');
                        if (id >= 0)
                            strmediaURL = strmediaURL.Substring(0, id);
                        // strPhotoUrl is stored as the photo's web page link
                        strPhotoUrl = photoEntry.AlternateUri.ToString();
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Cuts the user, album and photo IDs out of a URL that contains the fixed Picasa media
        /// prefix; any other URL returns false and leaves the ref values unchanged. Each ID runs
        /// from the end of its marker to the slash before the next marker, so the markers must
        /// appear in the order user/, albumid/, photoid/.
        /// </summary>
        private bool URL2ID(string strURL, ref string strUserID, ref string strAlbumID, ref string strPhotoID)
        {
            int nFindString = strURL.IndexOf("https://picasaweb.google.com/data/media/api/user/");
            if (nFindString >= 0)
            {
                int userid = strURL.IndexOf("user/");
                int albumid = strURL.IndexOf("albumid/");
                int photoid = strURL.IndexOf("photoid/");
                int j = strURL.IndexOf("?");
                if ((userid >= 0) && (albumid >= 0) && (photoid >= 0)
                    && (photoid > albumid) && (albumid > userid))
                {
                    // The length is the gap to the next marker minus that slash. For the tail
                    // "user/bob/albumid/42/photoid/7" with user/ at 0, albumid/ is at 9, so the
                    // length is 9 - 0 - 1 - 5 = 3, giving "bob"; photoid/ is at 20, so the album
                    // length is 20 - 9 - 1 - 8 = 2, giving "42".
                    strUserID = strURL.Substring(userid + "user/".Length, albumid - userid - 1 - "user/".Length);
                    strAlbumID = strURL.Substring(albumid + "albumid/".Length, photoid - albumid - 1 - "albumid/".Length);
                    if (j <= 0)  //將後面的?feat=directlink除去
                    {
                        // With no '?' the photo ID is everything after photoid/; in the example
                        // above that is 29 - 20 - 8 = 1 character, "7".
                        strPhotoID = strURL.Substring(photoid + "photoid/".Length,strURL.Length - photoid - "photoid/".Length);
                    }
                    else
                    {
                        strPhotoID = strURL.Substring(photoid + "photoid/".Length, j - photoid  - "photoid/".Length);
                    }
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Asks for the single photo entry and reports true only when it carries at least one media
        /// content item; a missing photo, an empty feed or any exception gives false.
        /// </summary>
        public bool IsPhotoExist(string strAlbumID, string strPhotoID)
        {
            if(m_picasaService == null)
                return false;
            if(m_strUserAccount == null)
                return false;
            PicasaFeed feed = null;
            try
            {
                string strEntryFeedUri = PicasaQuery.CreatePicasaUri(m_strUserAccount, strAlbumID, strPhotoID);
                // Turns the feed URI into an entry URI by swapping the first "feed" for "entry":
                // the text before "feed", then "entry", then the text from index + 5 - 1 = index +
                // 4, just past "feed". If "feed" is absent the index is -1, Substring throws, and
                // the catch leads to false.
                int index = strEntryFeedUri.IndexOf("feed");
                string strFeedUri = strEntryFeedUri.Substring(0, index) + "entry" + strEntryFeedUri.Substring("entry".Length + index - 1, strEntryFeedUri.Length - "entry".Length - index + 1);

                PicasaQuery query = new PicasaQuery(strFeedUri);

                feed = m_picasaService.Query(query) as PicasaFeed;
                if (feed != null)
                {
                    foreach (PicasaEntry entry in feed.Entries)
                    {
                        if (entry.Media.Contents.Count >= 1)
                            return true;
                    }
                }

            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            return false;
        }
        /// <summary>
        /// Downloads the first entry's media content through the logged-in service, decodes it as a
        /// bitmap and writes it to stFileName, returning after that first entry. An empty feed, a
        /// decode failure or a write failure gives false.
        /// </summary>
        public bool SavePhotoToFile(string strAlbumID, string strPhotoID, string stFileName)
        {
            if(m_picasaService == null)
                return false;
            if(m_strUserAccount == null)
                return false;
            PicasaFeed feed = null;
            try
            {
                string strEntryFeedUri = PicasaQuery.CreatePicasaUri(m_strUserAccount, strAlbumID, strPhotoID);
                int index = strEntryFeedUri.IndexOf("feed");
                string strFeedUri = strEntryFeedUri.Substring(0,index) +"entry"+strEntryFeedUri.Substring("entry".Length + index - 1,strEntryFeedUri.Length - "entry".Length - index + 1);
                PicasaQuery query = new PicasaQuery(strFeedUri);

                feed = m_picasaService.Query(query) as PicasaFeed;
                if (feed != null)
                {
                    foreach (PicasaEntry entry in feed.Entries)
                    {
                        using (Stream stream = m_picasaService.Query(new Uri(entry.MediaUri.Content)))
                        using (System.Drawing.Bitmap image = new System.Drawing.Bitmap(stream))
                        {
                            image.Save(stFileName);
                        }
                        return true;
                    }
                }

            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            return false;
        }
        /// <summary>
        /// Same existence check as the ID-based overload, but the IDs come from a media URL. The
        /// user ID parsed from the URL is ignored and the query uses the logged-in account.
        /// </summary>
        public bool IsPhotoExist(string strPhotoUrl)
        {
            if (m_picasaService == null)
                return false;
            string strUserID = null;
            string strAlbumID = null;
            string strPhotoID = null;
            if (URL2ID(strPhotoUrl, ref strUserID, ref strAlbumID, ref strPhotoID))
            {
                PicasaFeed feed = null;
                try
                {
                    string strEntryFeedUri = PicasaQuery.CreatePicasaUri(m_strUserAccount, strAlbumID, strPhotoID);
                    int index = strEntryFeedUri.IndexOf("feed");
                    string strFeedUri = strEntryFeedUri.Substring(0, index) + "entry" + strEntryFeedUri.Substring("entry".Length + index - 1, strEntryFeedUri.Length - "entry".Length - index + 1);

                    PicasaQuery query = new PicasaQuery(strFeedUri);

                    feed = m_picasaService.Query(query) as PicasaFeed;
                    if (feed != null)
                    {
                        foreach (PicasaEntry entry in feed.Entries)
                        {
                            if (entry.Media.Contents.Count >= 1)
                                return true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ex.ToString();
                }
            }
            return false;
        }
        /// <summary>
        /// strPhotoFile is the output path and must be non-null. Unlike SavePhotoToFile, this reads
        /// the url attribute of the first media content and rewrites it to ask for a larger size.
        /// </summary>
        public bool GetPhoto(string strAlbumID, string strPhotoID, ref string strPhotoFile)
        {
            if (strAlbumID == null || strPhotoID == null || strPhotoFile == null)
                return false;
            PicasaFeed feed = null;
            try
            {
                string strEntryFeedUri = PicasaQuery.CreatePicasaUri(m_strUserAccount, strAlbumID, strPhotoID);
                int index = strEntryFeedUri.IndexOf("feed");
                string strFeedUri = strEntryFeedUri.Substring(0, index) + "entry" + strEntryFeedUri.Substring("entry".Length + index - 1, strEntryFeedUri.Length - "entry".Length - index + 1);

                PicasaQuery query = new PicasaQuery(strFeedUri);

                feed = m_picasaService.Query(query) as PicasaFeed;
                if (feed != null)
                {
                    foreach (PicasaEntry entry in feed.Entries)
                    {
                        if(entry.Media.Contents.Count >= 1)
                        {
                            string url = entry.Media.Contents[0].Attributes["url"] as string;
                            if( url != null )
                            {
                                // Example: ".../abc/photo.jpg" becomes ".../abc/s1600/photo.jpg".
                                // A url with no slash, or whose only slash is at index 0, is
                                // fetched unchanged.
                                int k = url.LastIndexOf("/");
                                if(k > 0)
                                {
                                    // the content url has no original size, so insert the /s1600 size segment before the file name
                                    url = url.Substring(0,k) + "/s1600" + url.Substring(k,url.Length - k);
                                }
                                using (Stream stream = m_picasaService.Query(new Uri(url)))
                                using (System.Drawing.Bitmap image = new System.Drawing.Bitmap(stream))
                                {
                                    image.Save(strPhotoFile);
                                }
                                // Only the first entry with a usable url is saved.
                                return true;
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            return false;
        }
        /// <summary>
        /// Deletes every entry returned for the photo's entry URI. True means a feed came back,
        /// even one with nothing to delete; an exception from the query or from a delete gives
        /// false.
        /// </summary>
        public bool DeletePhoto(string strAlbumID, string strPhotoID)
        {
            if(m_picasaService == null)
                return false;
            if(m_strUserAccount == null)
                return false;
            PicasaFeed feed = null;
            try
            {
                string strEntryFeedUri = PicasaQuery.CreatePicasaUri(m_strUserAccount, strAlbumID, strPhotoID);
                int index = strEntryFeedUri.IndexOf("feed");
                string strFeedUri = strEntryFeedUri.Substring(0, index) + "entry" + strEntryFeedUri.Substring("entry".Length + index - 1, strEntryFeedUri.Length - "entry".Length - index + 1);

                PicasaQuery query = new PicasaQuery(strFeedUri);

                feed = m_picasaService.Query(query) as PicasaFeed;
                if (feed != null)
                {
                    foreach (PicasaEntry entry in feed.Entries)
                    {
                        entry.Delete();
                    }
                    return true;
                }

            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            return false;
        }
        public void Close()
        {
            if(m_picasaService != null)
            {
            }
        }
    }

    /// <summary>
    /// COM-visible class with a fixed GUID and no generated class interface; clients reach it
    /// through IGoogleContactInterface and receive events through the declared source interface.
    /// </summary>
    [Guid("BE707C3F-9177-49ae-933C-5C48D489B3D1")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(WorldCard_Events))]
    public class GoogleContactImpl : IGoogleContactInterface
    {
        /// <summary>
        /// One service shared with the connector and used directly for bitmap downloads; it stays
        /// authenticated once LogOn has set its credentials.
        /// </summary>
        private ContactsService contactsService;

        private IGoogleConnector googleConnector;

        /// <summary>
        /// Set only by a LogOn that gets past both the contacts and the Picasa login, like
        /// contactRemover; SaveContact and DeleteContact depend on it.
        /// </summary>
        private IGoogleContactSaver contactSaver;

        private IGoogleContactEditor contactEditor;

        private IGoogleContactCreator contactCreator;

        private IGoogleContactRemover contactRemover;

        /// <summary>
        /// Created at the start of LogOn, before authentication, so it exists even after a failed
        /// LogOn.
        /// </summary>
        private IGoogleContactOpener contactOpener;


        /// <summary>
        /// Set once the URI list has been fetched; nothing in this class clears it, so later
        /// changes reach contactURIList only through SaveContact and DeleteContact.
        /// </summary>
        private bool bIsContactURIRefreshed;

        /// <summary>
        /// True while the pool is taken to match the server. Saves and deletes clear it, and a
        /// failed fetch leaves it false, so the next open or count fetches again.
        /// </summary>
        private bool bIsContactRefreshed;

        /// <summary>
        /// Holds the contacts from the last full fetch; OpenContactByURI looks them up here by URI.
        /// </summary>
        private IGoogleContactPool openedContacts;

        /// <summary>
        /// GoogleSyncItem entries pairing a contact URL with its last update time.
        /// </summary>
        private System.Collections.ArrayList contactURIList;

        private GoogleContactPlugin.GoogleContactUtility.Utility util;

        /// <summary>
        /// Holds the most recent failure; successful calls do not reset it, so a read after a true
        /// result still shows the last failure.
        /// </summary>
        private ErrorMessage lastErrorCode;
        /// <summary>
        /// Group feed read at logon and again before every card read or write.
        /// </summary>
        private Feed<Google.Contacts.Group> m_rGroup;
        /// <summary>
        /// Separate request object with auto paging, built in LogOn from the same credentials; it
        /// serves the group lookups and is handed to SetContactByCard.
        /// </summary>
        private ContactsRequest m_crContactRequest;

        /// <summary>
        /// Builds only the service, pool, creator, editor and URI list; the remaining helpers need
        /// a LogOn first.
        /// </summary>
        public GoogleContactImpl()
        {
            bIsContactRefreshed = false;
            bIsContactURIRefreshed = false;
            contactsService = new ContactsService("Worldcard - Google Communicating Service ");

            // Create tool for saving, opening creating ,etc 

            openedContacts = new GoogleContactPool();


            // Turns off HTTP keep-alive so each request uses its own connection.
            contactsService.RequestFactory.KeepAlive = false;


            contactCreator = new GoogleContactCreator();

            contactEditor = new GoogleContactEditor();

            contactURIList = new System.Collections.ArrayList();
            util = new GoogleContactPlugin.GoogleContactUtility.Utility();
            lastErrorCode = ErrorMessage.MSG_NO_ERROR;
        }

        /// <summary>
        /// The connector and opener are built first, then the token query authenticates the
        /// service. The Picasa login through the editor must also succeed, or LogOn fails with the
        /// Picasa code even though the contacts login worked. An authentication exception maps to
        /// the username/password code and any other exception to the connect code.
        /// </summary>
        public bool LogOn(string strMailAddress, string strPassword)
        {
            // true : pass ; false: failed
            try
            {
                // login into the google mail with an account: default uri is https
                googleConnector = new GoogleConnector(this.contactsService, strMailAddress);
                contactOpener = new GoogleContactOpener(googleConnector);
                contactsService.setUserCredentials(strMailAddress, strPassword);
                string authentication = contactsService.QueryAuthenticationToken();
                if (authentication == null)
                {
                    // failed to login
                    lastErrorCode = ErrorMessage.MSG_INVALID_USERNAME_OR_PASSWORD;
                    return false;
                }

                if (!contactEditor.LoginPicasa(strMailAddress, strPassword))
                {
                    // failed to connect google picasa
                    lastErrorCode = ErrorMessage.MSG_PICASA_NOT_ACTIVED;
                    return false;
                }

                // Create tool for saving, removing
                contactSaver = new GoogleContactSaver(googleConnector);

                contactRemover = new GoogleContactRemover(googleConnector);

                // The settings reuse the raw account and password, and the group feed is read at
                // once so the card calls have it.
                RequestSettings l_rsSettings = new RequestSettings("GOOGLE TEST", strMailAddress, strPassword);
                l_rsSettings.AutoPaging = true;
                m_crContactRequest = new ContactsRequest(l_rsSettings);
                m_rGroup = m_crContactRequest.GetGroups();

            }
            catch (AuthenticationException)
            {
                lastErrorCode = ErrorMessage.MSG_INVALID_USERNAME_OR_PASSWORD;
                return false;
            }
            catch (Exception)
            {

                lastErrorCode = ErrorMessage.MSG_CONNECT_ERROR;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Does nothing and always reports success; the service and helpers stay logged in.
        /// </summary>
        public bool LogOff()
        {
            return true;

        }

        /// <summary>
        /// Fetches the URI list only on the first call and serves later calls from that list. An
        /// index at or past the end gives an empty URI, a zero time and false; a negative index
        /// throws inside the try and ends the same way. The fetch sits outside the try, so its
        /// exceptions reach the caller.
        /// </summary>
        public bool GetContactURIByIndex(int index, out string strURI, out System.DateTime updatetime)
        {
            // Ask googleConnector to open all contacts
            if (!bIsContactURIRefreshed)
            {
                contactOpener.GetAllContactURI(ref contactURIList);
                bIsContactURIRefreshed = true;
            }
            // Extract all URIs
            try
            {
                bIsContactURIRefreshed = true;

                if (index >= contactURIList.Count)
                {
                    strURI = "";
                    updatetime = new DateTime(0);
                    lastErrorCode = ErrorMessage.MSG_GET_URI_ERROR;
                    // index out of bound
                    return false;
                }
                // The cast throws for an item that is not a GoogleSyncItem, and the catch turns
                // that into false.
                strURI = ((GoogleSyncItem)contactURIList[index]).strContactURL;
                updatetime = ((GoogleSyncItem)contactURIList[index]).dtUpdateTime;
                return true;
            }

            catch (Google.GData.Client.AuthenticationException)
            {
                strURI = "";
                lastErrorCode = ErrorMessage.MSG_GET_URI_ERROR;
                updatetime = new DateTime(0);

                return false;
            }

            catch (Exception)
            {
                strURI = "";
                lastErrorCode = ErrorMessage.MSG_GET_URI_ERROR;
                updatetime = new DateTime(0);
                return false;
            }
        }

        /// <summary>
        /// The temporary URI returned here is the key under which the editor holds the new contact
        /// until SaveContact, with bIsNewContact true, exchanges it for the server URI.
        /// </summary>
        public bool CreateContact(out string strURI)
        {
            // get new contact, and store it in contact editor
            strURI = "";
            string aURI = "";
            // This instance is replaced by the creator's own contact.
            IGoogleContact newContact = new GoogleContact();
            bool bIsCreated = contactCreator.CreateContact(ref aURI, ref newContact);
            if (bIsCreated)
            {
                strURI = aURI;
                contactEditor.AddEditingContact(newContact);
                return true;
            }
            else
            {
                lastErrorCode = ErrorMessage.MSG_ADD_CONTACT_ERROR;
                return false;
            }

        }

        public bool OpenContactByURI(string strURI)
        {
            // The pool is rebuilt from the server only after a save or delete, or after a failed
            // fetch.
            if (!bIsContactRefreshed)
            {
                System.Collections.ArrayList contactArray = new System.Collections.ArrayList();
                bool bRetrieveDone = contactOpener.RetrieveAllContactsFromServer(ref contactArray);
                // Add all contacts into shared pool
                openedContacts.ResetContactPool(contactArray);

                bIsContactRefreshed = bRetrieveDone;
            }
            // then retrieve the contact by URI from the local pool
            // the contact is instantiated first, because the pool may not find it
            util.DebugMessage("strURI:" + strURI);
            // A non-null placeholder to pass by ref; FindContact overwrites it when the URI is in
            // the pool.
            IGoogleContact l_rIGoogleContact = new GoogleContact();
            bool bFindContact = openedContacts.FindContact(strURI, ref l_rIGoogleContact);

            util.DebugMessage("FindContact over:");
            if (bFindContact)
            {
                contactEditor.AddEditingContact(l_rIGoogleContact);
                return true;
            }
            else
            {
                lastErrorCode = ErrorMessage.MSG_OPEN_CONTACT_ERROR;
                return false;
            }
        }

        /// <summary>
        /// Looks up the contact being edited under strURI; if there is none, a blank GoogleContact
        /// is saved instead. For a new contact the saver rewrites the URI to the server one, which
        /// is returned and appended to contactURIList; for an existing contact strRealURI is empty
        /// and the matching list item takes the new update time.
        /// </summary>
        public bool SaveContact(string strURI, out string strRealURI, bool bIsNewContact, ref System.DateTime dtUpdateTime)
        {
            bool bIsSaved;
            string l_strURI = strURI;
            IGoogleContact theContact = new GoogleContact();
            if (contactEditor.IsCurrentEditingContact(l_strURI))
            {
                contactEditor.GetEditingContact(l_strURI, ref theContact);
            }
            else
            {
                util.DebugMessage("IsCurrentEditingContact : false");
            }

            if (bIsNewContact)
            {
                // dtUpdateTime comes back from the saver with the server's update time, which the
                // list item then records.
                bIsSaved = contactSaver.SaveCreatedContact(ref l_strURI, ref dtUpdateTime, theContact);
                // Clearing the flag makes the next open or count fetch the pool again, so it picks
                // up the saved contact.
                this.bIsContactRefreshed = false;
                strRealURI = l_strURI;
                // maintain a list of contacts
                if (bIsSaved)
                {
                    GoogleSyncItem item = new GoogleSyncItem();
                    item.strContactURL = strRealURI;
                    item.dtUpdateTime = dtUpdateTime;
                    contactURIList.Add(item);
                }
            }
            else
            {
                bIsSaved = contactSaver.SaveEditingContact(theContact, ref dtUpdateTime);
                this.bIsContactRefreshed = false;
                strRealURI = "";
                foreach (GoogleSyncItem item in contactURIList)
                {
                    if (bIsSaved && item.strContactURL == l_strURI)
                        item.dtUpdateTime = dtUpdateTime;
                }
            }

            if (bIsSaved)
            {
                return true;
            }
            else
            {
                lastErrorCode = ErrorMessage.MSG_SAVING_CONTACT_ERROR;
                return false;
            }

        }

        public bool DeleteContact(string strURI)
        {
            // if the target contact is currently opened, clear its photo fields and remove it from the table of editing contacts
            if (this.OpenContactByURI(strURI))
            {
                string strData = "";
                SetContactStringField(strURI, (ulong)GoogleContact.GoogleContactFieldID.GoogleContact_PIC_ID_FRONT, strData);
                SetContactStringField(strURI, (ulong)GoogleContact.GoogleContactFieldID.GoogleContact_PIC_ID_BACK, strData);
                this.CloseContact(strURI);
            }
            // then remove the contact
            bool bIsRemoved = contactRemover.RemoveContact(strURI);
            if (bIsRemoved)
            {
                this.bIsContactRefreshed = false;
                foreach (GoogleSyncItem item in contactURIList)
                {
                    if (item.strContactURL == strURI)
                    {
                        // Breaking right after Remove is required: continuing a foreach over the
                        // modified ArrayList would throw. Only the first matching item is removed.
                        contactURIList.Remove(item);
                        break;
                    }
                }
                return true;
            }
            else
            {
                lastErrorCode = ErrorMessage.MSG_DELETE_CONTACT_ERROR;
                return false;

            }
        }

        public bool CloseContact(string strURI)
        {
            // both of an opened and a new-created contact can be closed:
            // the contact is removed from the current table of editing contacts
            bool bIsRemoved = contactEditor.RemoveEditingContact(strURI);
            if (!bIsRemoved)
            {
                lastErrorCode = ErrorMessage.MSG_CLOSE_CONTACT_ERROR;
            }
            return bIsRemoved;
        }

        public bool GetContactCount(out int out_Count)
        {
            bool bSucceed = true;
            // When the pool is already current, no fetch happens and bSucceed stays true.
            if (!bIsContactRefreshed)
            {
                System.Collections.ArrayList contactArray = new System.Collections.ArrayList();


                // The count is taken from the pool even when the fetch fails, so it may be zero.
                // The failure is reported as code 19, and the next call fetches again.
                bSucceed = contactOpener.RetrieveAllContactsFromServer(ref contactArray);
                // Add all contacts into shared pool
                openedContacts.ResetContactPool(contactArray);

                bIsContactRefreshed = bSucceed;
            }
            out_Count = openedContacts.GetContactCount();
            
            if (bSucceed)
            {
                return true;
            }
            else
            {
                lastErrorCode = ErrorMessage.MSG_CLOSE_CONTACT_ERROR;
                return false;
            }
        }

        public bool SetContactTimeField(string strURI, ulong googleFieldID, System.DateTime dtFieldValue)
        {
            bool bSetResult = contactEditor.SetGoogleContactField(strURI, googleFieldID, dtFieldValue);
            if (bSetResult)
            {
                return true;
            }
            else
            {
                lastErrorCode = ErrorMessage.MSG_SETTING_CONTACT_ERROR;
                return false;
            }
        }
        public bool SetContactPhotoField(string strURI, ulong googleFieldID, string stfFileName)
        {
            bool bSetResult = contactEditor.SetContactPhotoField(this.contactsService, strURI, googleFieldID, stfFileName);
            if (bSetResult)
            {
                return true;
            }
            else
            {
                lastErrorCode = ErrorMessage.MSG_SETTING_CONTACT_ERROR;
                return false;
            }
        }

        /// <summary>
        /// Reads the groups again before each call so the editor fills the card with current group
        /// data; an exception returns false without setting lastErrorCode.
        /// </summary>
        public bool GetContactByCard(string strURI, ref WSBKernel.WSCard rCard)
        {
            bool bFindResult = false;
            try
            {
                m_rGroup = m_crContactRequest.GetGroups();
                bFindResult = contactEditor.GetContactByCard(strURI, ref rCard, ref m_rGroup);
            }
            catch (Exception e)
            {
                e.ToString();
                return false;
            }
            if (bFindResult)
            {
                return true;
            }
            else
            {
                lastErrorCode = ErrorMessage.MSG_GET_CONTACTID_ERROR;
                return false;
            }
        }

        /// <summary>
        /// Same group refresh as GetContactByCard, and the request object is passed as well so the
        /// editor can write through it; an exception returns false without setting lastErrorCode.
        /// </summary>
        public bool SetContactByCard(string strURI, ref WSBKernel.WSCard rCard)
        {
            bool bFindResult = false;
            try
            {
                m_rGroup = m_crContactRequest.GetGroups();
                bFindResult = contactEditor.SetContactByCard(strURI, ref rCard, ref m_rGroup, ref m_crContactRequest);
            }
            catch (Exception e)
            {
                e.ToString();
                return false;
            }
            if (bFindResult)
            {
                return true;
            }
            else
            {
                lastErrorCode = ErrorMessage.MSG_SETTING_CONTACT_ERROR;
                return false;
            }
        }

        /// <summary>
        /// Overload that casts the enum value to the numeric field ID.
        /// </summary>
        public bool SetContactStringField(string strURI, GoogleContact.GoogleContactFieldID fID, string strFieldValue)
        {
            return SetContactStringField(strURI, (ulong)fID, strFieldValue);
        }
        public bool SetContactStringField(string strURI, ulong googleFieldID, string strFieldValue)
        {
            bool bSetResult = false;
            try
            {
                bSetResult = contactEditor.SetGoogleContactField(strURI, googleFieldID, strFieldValue);
            }
            catch (Exception e)
            {
                e.ToString();
                return false;
            }

            if (bSetResult)
            {
                return true;
            }
            else
            {
                lastErrorCode = ErrorMessage.MSG_SETTING_CONTACT_ERROR;
                return false;
            }
        }

        /// <summary>
        /// nIdx selects which instance of the repeated shared field sfID receives field fid.
        /// </summary>
        public bool SetContactShareFiled(string strURI, GoogleContact.GoogleContactShareFieldID sfID, int nIdx, GoogleContact.GoogleContactFieldID fid, string strFieldValue)
        {
            bool bSetResult = false;
            try
            {
                bSetResult = contactEditor.SetGoogleContactShareField(strURI, (ulong)sfID, nIdx, (ulong)fid, strFieldValue);
            }
            catch (Exception e)
            {
                e.ToString();
                return false;
            }
            if (bSetResult)
            {
                return true;
            }
            else
            {
                lastErrorCode = ErrorMessage.MSG_SETTING_CONTACT_ERROR;
                return false;
            }

        }
        /// <summary>
        /// The editor resolves the field to a URI, which is fetched through the authenticated
        /// service and decoded into a new bitmap assigned to rBmp. A field without a URI, a null
        /// stream or any exception gives false and leaves rBmp as passed in.
        /// </summary>
        public bool GetContactBitmap(string strURI, ulong googleFieldID, ref System.Drawing.Bitmap rBmp)
        {
            try
            {
                System.Uri uri = null;
                if (contactEditor.GetGoogleContactUri(strURI, googleFieldID, ref uri))
                {
                    Stream stream;
                    stream = this.contactsService.Query(uri);
                    if (stream != null)
                    {
                        rBmp = new System.Drawing.Bitmap(stream);
                        return true;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// out_StringValue is set even on failure, to whatever the editor left in the local, which
        /// starts empty.
        /// </summary>
        public bool GetContactStringField(string strURI, ulong googleFieldID, out string out_StringValue)
        {
            util.DebugMessage("GetContactStringField 1" + googleFieldID.ToString());
            string l_rValue = "";
            bool bSucceed = contactEditor.GetGoogleContactField(strURI, googleFieldID, ref l_rValue);
            out_StringValue = l_rValue;
            if (bSucceed)
            {
                util.DebugMessage("GetContactStringField 1a");
                return true;
            }
            else
            {
                util.DebugMessage("GetContactStringField 1b");
                lastErrorCode = ErrorMessage.MSG_GETTNG_CONTACT_ERROR;
                return false;
            }

        }

        /// <summary>
        /// Only checks that the field can be read; the value is dropped, and a failure does not set
        /// lastErrorCode.
        /// </summary>
        public bool GetContactStringFieldV(string strURI, ulong googleFieldID)
        {
            util.DebugMessage("GetContactStringFieldV 1" + googleFieldID.ToString());
            bool bSucceed = true;           
            util.DebugMessage("GetContactStringFieldV in string id= " + ((GoogleContact.GoogleContactFieldID)googleFieldID).ToString());
            string l_rValue = "";
            bSucceed = contactEditor.GetGoogleContactField(strURI, googleFieldID, ref l_rValue);
            
            if (bSucceed)
            {
                util.DebugMessage("GetContactStringFieldV 1a");
                return true;
            }
            else
            {
                util.DebugMessage("GetContactStringField V1b");
                return false;
            }
        }

        /// <summary>
        /// On failure out_timeValue still gets the local, which is the default DateTime unless the
        /// editor changed it.
        /// </summary>
        public bool GetContactDateTimeField(string strURI, ulong googleFieldID, out System.DateTime out_timeValue)
        {
            bool bSucceed;
            System.DateTime l_dtTime;
            l_dtTime = new System.DateTime();
            bSucceed = contactEditor.GetGoogleContactField(strURI, googleFieldID, ref l_dtTime);
            out_timeValue = l_dtTime;
            if (bSucceed)
            {
                return true;
            }
            else
            {
                lastErrorCode = ErrorMessage.MSG_GETTNG_CONTACT_ERROR;
                return false;
            }
        }

        /// <summary>
        /// Returns the numeric value of the last failure code, or of MSG_NO_ERROR if nothing has
        /// failed since construction.
        /// </summary>
        public void GetLastErrorCode(out ulong errorCodeID)
        {
            errorCodeID = (ulong)lastErrorCode;
        }

        //// Test code
        public void TestAll()
        {
            // Uses empty URIs for opening and deleting, so those calls take the failure paths; no
            // result is checked.
            LogOn("test.user@mail.example", "<password>");
            string strURI = "";
            string strNewURI = "";

            // test count
            int nCount;
            GetContactCount(out nCount);

            // test open contact
            OpenContactByURI(strURI);
            DeleteContact(strURI);

            // test create contact
            CreateContact(out strNewURI);

            #region add some field
            SetContactStringField(strNewURI, (ulong)GoogleContact.GoogleContactFieldID.GoogleContact_Last_Name, "TestFamily");

            // test set contact field
            SetContactStringField(strNewURI, (ulong)GoogleContact.GoogleContactFieldID.GoogleContact_Notes, "note");

            // test add related field like (work,e-mail)
            SetContactStringField(strNewURI, (ulong)GoogleContact.GoogleContactFieldID.GoogleContact_Work_EMail, "GoogleContact_Work_EMail@mail.example");
           
            #endregion

            // test close
            CloseContact(strNewURI);


            // retest by re-open
            OpenContactByURI(strURI);
            string strDetail = "";
            GetContactStringField(strURI, (ulong)GoogleContact.GoogleContactFieldID.GoogleContact_Last_Name, out strDetail);

            GetContactStringField(strURI, (ulong)GoogleContact.GoogleContactFieldID.GoogleContact_Notes, out strDetail);
            GetContactStringField(strURI, (ulong)GoogleContact.GoogleContactFieldID.GoogleContact_Work_EMail, out strDetail);
        }
    }
}
