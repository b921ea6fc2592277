// Stand-in for Google's data client library (namespaces Google.GData.Photos and Google.Picasa). Its
// requests go to the in-process photo-album server (GDataServer), not to Google.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Google.GData.Client;

namespace Google.GData.Photos
{
    [Serializable]
    public class MediaContent
    {
        public Hashtable Attributes { get; } = new Hashtable();
    }

    [Serializable]
    public class MediaGroup
    {
        public List<MediaContent> Contents { get; } = new List<MediaContent>();
    }

    /// <summary>
    /// An album or a photo of an album.
    /// </summary>
    [Serializable]
    public class PicasaEntry : AtomEntry
    {
        internal string m_strAlbumID;
        internal string m_strPhotoID;
        internal int m_nPhotosRemaining;

        public AtomTextConstruct Title { get; } = new AtomTextConstruct();
        public AtomUri MediaUri { get; set; }
        public AtomUri AlternateUri { get; set; }
        public MediaGroup Media { get; } = new MediaGroup();
    }

    public class PicasaFeed : Feed<PicasaEntry>
    {
        internal string m_strUser;
    }

    public class PicasaQuery
    {
        protected PicasaQuery()
        {
        }

        public PicasaQuery(string strUri)
        {
            Uri = new Uri(strUri);
        }

        public Uri Uri { get; set; }

        public static string CreatePicasaUri(string strUser)
        {
            return "https://picasaweb.google.com/data/feed/api/user/" + strUser;
        }

        public static string CreatePicasaUri(string strUser, string strAlbumID)
        {
            return CreatePicasaUri(strUser) + "/albumid/" + strAlbumID;
        }

        public static string CreatePicasaUri(string strUser, string strAlbumID, string strPhotoID)
        {
            return CreatePicasaUri(strUser, strAlbumID) + "/photoid/" + strPhotoID;
        }
    }

    public class AlbumQuery : PicasaQuery
    {
    }

    public class AlbumAccessor
    {
        private PicasaEntry m_entry;

        public AlbumAccessor(PicasaEntry entry)
        {
            m_entry = entry;
        }

        public string Id
        {
            get { return m_entry.m_strAlbumID; }
        }

        public int NumPhotosRemaining
        {
            get { return m_entry.m_nPhotosRemaining; }
        }
    }

    /// <summary>
    /// The photo-album service of the signed-in account.
    /// </summary>
    public class PicasaService : Service
    {
        /// <summary>
        /// How many photos one album holds.
        /// </summary>
        internal const int ALBUM_CAPACITY = 1000;

        public PicasaService(string strApplicationName)
        {
        }

        /// <summary>
        /// A user's feed lists the user's albums; a photo's feed or entry URI gives that photo, or
        /// nothing once it is deleted.
        /// </summary>
        public PicasaFeed Query(PicasaQuery query)
        {
            lock (GDataServer.Lock)
            {
                PicasaFeed feed = new PicasaFeed();
                feed.m_strUser = Owner(query.Uri, "user");
                GDataServer.Account account = GDataServer.GetAccount(feed.m_strUser);
                string strAlbumID = GDataServer.Segment(query.Uri, "albumid");
                string strPhotoID = GDataServer.Segment(query.Uri, "photoid");
                if (strAlbumID == null)
                {
                    foreach (PicasaEntry album in account.Albums)
                    {
                        PicasaEntry copy = GDataServer.Copy(album);
                        copy.m_nPhotosRemaining = PhotosRemaining(account, album.m_strAlbumID);
                        feed.Entries.Add(copy);
                    }
                }
                else
                {
                    foreach (PicasaEntry photo in account.Photos)
                    {
                        if (photo.m_strAlbumID == strAlbumID && photo.m_strPhotoID == strPhotoID)
                            feed.Entries.Add(HandOut(account, photo));
                    }
                }
                return feed;
            }
        }

        /// <summary>
        /// A photo's bytes by its content URL, with or without a size segment such as "/s1600"
        /// before the file name.
        /// </summary>
        public Stream Query(Uri uri)
        {
            lock (GDataServer.Lock)
            {
                return GDataServer.GetMedia(Regex.Replace(uri.AbsoluteUri, "/s[0-9]+(/[^/]*)$", "$1"));
            }
        }

        /// <summary>
        /// Creates an album in the account of the feed.
        /// </summary>
        public PicasaEntry Insert(PicasaFeed feed, PicasaEntry entry)
        {
            lock (GDataServer.Lock)
            {
                PicasaEntry album = GDataServer.Copy(entry);
                album.m_strAlbumID = GDataServer.NextID();
                GDataServer.GetAccount(feed.m_strUser).Albums.Add(album);
                PicasaEntry copy = GDataServer.Copy(album);
                copy.m_nPhotosRemaining = ALBUM_CAPACITY;
                return copy;
            }
        }

        /// <summary>
        /// Stores a photo in the album of albumUri and returns its entry.
        /// </summary>
        public PicasaEntry Insert(Uri albumUri, Stream stream, string strContentType, string strSlug)
        {
            lock (GDataServer.Lock)
            {
                string strUser = Owner(albumUri, "user");
                string strAlbumID = GDataServer.Segment(albumUri, "albumid");
                GDataServer.Account account = GDataServer.GetAccount(strUser);
                if (!account.Albums.Exists(album => album.m_strAlbumID == strAlbumID))
                    throw new GDataRequestException("Not found: " + albumUri);
                if (PhotosRemaining(account, strAlbumID) == 0)
                    throw new GDataRequestException("The album is full.");

                PicasaEntry photo = new PicasaEntry();
                photo.m_strAlbumID = strAlbumID;
                photo.m_strPhotoID = GDataServer.NextID();
                photo.Title.Text = Path.GetFileName(strSlug);
                photo.MediaUri = new AtomUri("https://picasaweb.google.com/data/media/api/user/" + strUser + "/albumid/" + strAlbumID + "/photoid/" + photo.m_strPhotoID);
                photo.AlternateUri = new AtomUri("https://picasaweb.google.com/" + strUser + "/" + strAlbumID + "#" + photo.m_strPhotoID);
                Uri contentUri = new Uri("https://picasaweb.google.com/data/content/" + strUser + "/" + strAlbumID + "/" + photo.m_strPhotoID + "/" + Uri.EscapeDataString(photo.Title.Text));
                MediaContent content = new MediaContent();
                content.Attributes["url"] = contentUri.AbsoluteUri;
                photo.Media.Contents.Add(content);
                GDataServer.PutMedia(contentUri.AbsoluteUri, stream);
                account.Photos.Add(photo);
                return HandOut(account, photo);
            }
        }

        /// <summary>
        /// How many more photos the album takes.
        /// </summary>
        private static int PhotosRemaining(GDataServer.Account account, string strAlbumID)
        {
            return ALBUM_CAPACITY - account.Photos.FindAll(photo => photo.m_strAlbumID == strAlbumID).Count;
        }

        /// <summary>
        /// A copy of a stored photo that can delete the stored one and its bytes.
        /// </summary>
        private static PicasaEntry HandOut(GDataServer.Account account, PicasaEntry stored)
        {
            PicasaEntry copy = GDataServer.Copy(stored);
            copy.m_actDelete = delegate
            {
                lock (GDataServer.Lock)
                {
                    if (!account.Photos.Remove(stored))
                        throw new GDataRequestException("Not found: " + stored.MediaUri);
                    GDataServer.RemoveMedia((string)stored.Media.Contents[0].Attributes["url"]);
                }
            };
            return copy;
        }
    }
}

namespace Google.Picasa
{
    using Google.GData.Photos;

    /// <summary>
    /// A new album's settings over the entry that is sent to create it.
    /// </summary>
    public class Album
    {
        private PicasaEntry m_entry = new PicasaEntry();

        public PicasaEntry PicasaEntry
        {
            get { return m_entry; }
        }

        public string Title
        {
            get { return m_entry.Title.Text; }
            set { m_entry.Title.Text = value; }
        }

        public string Summary { get; set; }

        public string Access { get; set; }

        public bool CommentingEnabled { get; set; }
    }
}
