/*
 * Provides shared setup for the plugin tests. Each instance gets a fresh account name and a
 * temporary folder, and its constructor signs m_plugin in on that account before any test runs.
 * SaveNew runs a caller's fill step between CreateContact and SaveContact. OpenAnew signs in a
 * separate session so that checks read what was saved rather than the writing session's objects.
 * Write and Read assert on every plugin call. Albums and Groups query the account through the data
 * libraries directly, so they see what the plugin actually sent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Google.Contacts;
using Google.GData.Client;
using Google.GData.Photos;
using GoogleContactPlugin.GoogleContactImpl;
using GoogleContactPlugin.GoogleContactInterface;
using WSBKernel;
using Xunit;
using FieldID = GoogleContactPlugin.GoogleContactImpl.GoogleContact.GoogleContactFieldID;

namespace GoogleContactPlugin.Tests
{
    /// <summary>
    /// Each test signs in as the card application does, on an account of its own, so that tests
    /// share no server state; images are made in a temporary folder.
    /// </summary>
    public abstract class PluginTestBase : IDisposable
    {
        protected const string PASSWORD = "secret";
        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens, so each instance gets a distinct
        /// account name.
        /// </summary>
        protected readonly string m_strAccount = Guid.NewGuid().ToString("N") + "@mail.example";
        /// <summary>
        /// The folder is named the same way, under the system temp path, so parallel test instances
        /// never share image files.
        /// </summary>
        protected readonly string m_strFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        protected readonly IGoogleContactInterface m_plugin;

        protected PluginTestBase()
        {
            // The folder is created before signing in, so it exists even for tests that never call
            // MakeImage, and Dispose can always delete it.
            Directory.CreateDirectory(m_strFolder);
            m_plugin = SignIn();
        }

        public void Dispose()
        {
            // The recursive flag removes every image MakeImage wrote. Nothing on the server is
            // touched here.
            Directory.Delete(m_strFolder, true);
        }

        /// <summary>
        /// A new session of the card application on the test's account.
        /// </summary>
        protected IGoogleContactInterface SignIn()
        {
            // Each call builds a separate plugin object. The LogOn result is asserted so that a
            // failed sign-in fails the test at this point rather than at some later field call.
            IGoogleContactInterface plugin = new GoogleContactImpl.GoogleContactImpl();
            Assert.True(plugin.LogOn(m_strAccount, PASSWORD));
            return plugin;
        }

        /// <summary>
        /// Creates a contact, lets fill write it by its temporary URI, saves it and returns its
        /// server URI.
        /// </summary>
        protected string SaveNew(Action<string> fill)
        {
            string strTempURI;
            string strURI;
            DateTime dtUpdated = DateTime.MinValue;
            // The contact gets a temporary URI first, and fill writes its fields against that URI.
            Assert.True(m_plugin.CreateContact(out strTempURI));
            fill(strTempURI);
            // After saving, the returned strURI, not strTempURI, is the one OpenAnew and later
            // sessions open.
            Assert.True(m_plugin.SaveContact(strTempURI, out strURI, true, ref dtUpdated));
            return strURI;
        }

        /// <summary>
        /// The contact as the server holds it, opened in a new session.
        /// </summary>
        protected IGoogleContactInterface OpenAnew(string strURI)
        {
            IGoogleContactInterface plugin = SignIn();
            Assert.True(plugin.OpenContactByURI(strURI));
            return plugin;
        }

        protected static void Write(IGoogleContactInterface plugin, string strURI, FieldID fieldID, string strValue)
        {
            // Passing the field ID's name as the message shows which field the plugin refused.
            Assert.True(plugin.SetContactStringField(strURI, fieldID, strValue), fieldID.ToString());
        }

        protected static string Read(IGoogleContactInterface plugin, string strURI, FieldID fieldID)
        {
            string strValue;
            // The getter takes the field ID as a ulong while the setter takes the enum itself,
            // hence the cast.
            Assert.True(plugin.GetContactStringField(strURI, (ulong)fieldID, out strValue), fieldID.ToString());
            return strValue;
        }

        protected static ulong LastError(IGoogleContactInterface plugin)
        {
            ulong nCode;
            // The plugin's return value is ignored; only the code it writes to nCode is returned.
            plugin.GetLastErrorCode(out nCode);
            return nCode;
        }

        protected string MakeImage(Color color)
        {
            // A fresh GUID name per image lets one test keep several images at once.
            string strPath = Path.Combine(m_strFolder, Guid.NewGuid().ToString("N") + ".png");
            // An 8-by-8 bitmap is big enough for AssertImage to sample its centre pixel.
            using (Bitmap bitmap = new Bitmap(8, 8))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                    graphics.Clear(color);
                // PNG is lossless, so the sampled colour reads back exactly and AssertImage can
                // compare ARGB values for equality.
                bitmap.Save(strPath, ImageFormat.Png);
            }
            return strPath;
        }

        protected static void AssertImage(Color color, string strPath)
        {
            Assert.True(File.Exists(strPath), strPath);
            using (Bitmap bitmap = new Bitmap(strPath))
                Assert.Equal(color.ToArgb(), bitmap.GetPixel(4, 4).ToArgb());
        }

        /// <summary>
        /// The account's albums on the album server, as title and photos still free.
        /// </summary>
        protected List<KeyValuePair<string, int>> Albums()
        {
            PicasaService service = new PicasaService("tests");
            service.setUserCredentials(m_strAccount, PASSWORD);
            AlbumQuery query = new AlbumQuery();
            // The album feed URI is built from the account name, so only this test's albums are
            // listed.
            query.Uri = new Uri(PicasaQuery.CreatePicasaUri(m_strAccount));
            List<KeyValuePair<string, int>> albums = new List<KeyValuePair<string, int>>();
            foreach (PicasaEntry entry in service.Query(query).Entries)
                albums.Add(new KeyValuePair<string, int>(entry.Title.Text, new AlbumAccessor(entry).NumPhotosRemaining));
            return albums;
        }

        /// <summary>
        /// The account's contact groups on the server.
        /// </summary>
        protected List<Group> Groups()
        {
            // A separate request with the same credentials lists the groups, so groups created by
            // the plugin during a save are counted.
            return new ContactsRequest(new RequestSettings("tests", m_strAccount, PASSWORD)).GetGroups().Entries;
        }

        protected static WSField Field(WCFieldCateID cateID, string strValue)
        {
            // The card field takes its ID from the category, so the category decides the field's
            // kind.
            return new WSField(WSField.GetFieldID(cateID), strValue);
        }

        /// <summary>
        /// A card with every kind that the plugin maps both ways.
        /// </summary>
        protected WSCard MakeCard(string strFrontImage, string strBackImage)
        {
            WSCard card = new WSCard();
            // AddEmpty is followed by index 0, which relies on the new card's name list starting
            // empty.
            card.Name.AddEmpty();
            card.Name[0].FirstName = "Taro";
            card.Name[0].LastName = "Yamada";
            card.Name[0].MiddleName = "K";
            int nOrg = card.Organization.AddEmpty();
            card.Organization[nOrg].Company = "Acme";
            card.Organization[nOrg].Department = "Sales";
            card.Organization[nOrg].Position = "Manager";
            card.Phone.Add(Field(WCFieldCateID.WorkPhoneCate, "03-1111-2222"));
            card.Phone.Add(Field(WCFieldCateID.MobilePhoneCate, "090-3333-4444"));
            card.Web.Add(Field(WCFieldCateID.WebCate_Work, "http://acme.example"));
            card.EMail.Add(Field(WCFieldCateID.EMailCate_Work, "taro@acme.example"));
            card.Ims.Add(Field(WCFieldCateID.SkypeCate, "taro.skype"));
            WSField address = new WSField(WSField.GetFieldID(WCFieldCateID.AddressCate_Work));
            // The address parts are set on the object GetBinInfo returns, and the field is added
            // to the card afterwards.
            WXAddressObject parts = (WXAddressObject)address.GetBinInfo();
            parts.Street = "1-2-3 Marunouchi";
            parts.city = "Chiyoda";
            parts.state = "Tokyo";
            parts.zip = "100-0005";
            parts.country = "Japan";
            card.Address.Add(address);
            card.NickName.Add(new WSField(WSCard.NICK_NAME, "Taro-san"));
            card.Note = "Met at the fair";
            // One category is a special one turned into its string form, and the other is a custom
            // name with no special string.
            card.Category.AddCate(null, WCSQLDB.WCSpecCategory.ToSpecString(WCSpecCate.Coworkers));
            card.Category.AddCate("Golf", null);
            // The pictures are file paths, for example ones returned by MakeImage.
            card.Front_Pic = strFrontImage;
            card.Back_Pic = strBackImage;
            return card;
        }
    }
}
