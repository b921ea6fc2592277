/*
 * Runs the plugin's jobs end to end through IGoogleContactInterface: signing in, listing,
 * creating, opening, reading, writing, saving and deleting contacts, and copying WSCard data and
 * card images both ways. Most tests build a contact on m_plugin with the base class helpers
 * SaveNew, Write and Read, then check it through another plugin object from SignIn or OpenAnew, so
 * the values must come back through a new session. Field reads and writes work on a contact that
 * is open, either just created or opened by URI, and stop once CloseContact ends it. Failing calls
 * are checked through LastError.
 */
using System;
using System.Drawing;
using Google.Contacts;
using Google.GData.Contacts;
using GoogleContactPlugin.GoogleContactInterface;
using WSBKernel;
using Xunit;
using FieldID = GoogleContactPlugin.GoogleContactImpl.GoogleContact.GoogleContactFieldID;
using ShareFieldID = GoogleContactPlugin.GoogleContactImpl.GoogleContact.GoogleContactShareFieldID;

namespace GoogleContactPlugin.Tests
{
    /// <summary>
    /// One test for each job the card application gives the plugin.
    /// </summary>
    public class JobTests : PluginTestBase
    {
        [Fact]
        public void LogOnFindsOrMakesTheCardImageAlbum()
        {
            Assert.Single(Albums());
            // A second plugin object signs in to the same account; it must find the album rather
            // than make one, so the count stays at one.
            IGoogleContactInterface second = SignIn();
            Assert.Single(Albums());
            Assert.True(second.LogOff());
        }

        [Fact]
        public void ContactsAreCountedAndListedAlsoAfterSaveAndDelete()
        {
            string strFirst = SaveNew(uri => Write(m_plugin, uri, FieldID.GoogleContact_First_Name, "One"));
            string strSecond = SaveNew(uri => Write(m_plugin, uri, FieldID.GoogleContact_First_Name, "Two"));
            string strURI;
            DateTime dtUpdated;
            // With two contacts saved, index 1 is expected to give the later one.
            Assert.True(m_plugin.GetContactURIByIndex(1, out strURI, out dtUpdated));
            Assert.Equal(strSecond, strURI);

            string strThird = SaveNew(uri => Write(m_plugin, uri, FieldID.GoogleContact_First_Name, "Three"));
            // The second contact is reopened and saved as an existing contact (false), which sets
            // dtEdited to its new update time.
            Assert.True(m_plugin.OpenContactByURI(strSecond));
            DateTime dtEdited = DateTime.MinValue;
            string strNone;
            Assert.True(m_plugin.SaveContact(strSecond, out strNone, false, ref dtEdited));
            // Deleting the first contact shifts the others down: count 2, index 0 is the second
            // and index 1 the third. So the edit does not move the second contact behind the
            // third, and its listed update time equals the one SaveContact returned.
            Assert.True(m_plugin.DeleteContact(strFirst));

            int nCount;
            Assert.True(m_plugin.GetContactCount(out nCount));
            Assert.Equal(2, nCount);
            Assert.True(m_plugin.GetContactURIByIndex(0, out strURI, out dtUpdated));
            Assert.Equal(strSecond, strURI);
            Assert.Equal(dtEdited, dtUpdated);
            Assert.True(m_plugin.GetContactURIByIndex(1, out strURI, out dtUpdated));
            Assert.Equal(strThird, strURI);

            // A new session lists contacts past the server's first page as well.
            string strLast = null;
            // Two contacts remain, so 24 more make 26, at indexes 0 to 25. The last saved is
            // expected at index 25, and index 0 still holds the second contact with its edited
            // time.
            for (int i = 0; i < 24; i++)
                strLast = SaveNew(uri => Write(m_plugin, uri, FieldID.GoogleContact_First_Name, "More"));
            IGoogleContactInterface other = SignIn();
            Assert.True(other.GetContactURIByIndex(0, out strURI, out dtUpdated));
            Assert.Equal(strSecond, strURI);
            Assert.Equal(dtEdited, dtUpdated);
            Assert.True(other.GetContactURIByIndex(25, out strURI, out dtUpdated));
            Assert.Equal(strLast, strURI);
        }

        [Fact]
        public void CreatedContactIsSavedUnderTheServersUri()
        {
            string strTempURI;
            string strURI;
            DateTime dtUpdated = DateTime.MinValue;
            Assert.True(m_plugin.CreateContact(out strTempURI));
            Write(m_plugin, strTempURI, FieldID.GoogleContact_First_Name, "Hanako");
            // true marks a contact made by CreateContact. The save returns the server's URI in
            // strURI, which differs from the temporary one, and fills dtUpdated; dtUpdated starts
            // at DateTime.MinValue, so a missing update time shows.
            Assert.True(m_plugin.SaveContact(strTempURI, out strURI, true, ref dtUpdated));

            Assert.NotEqual(strTempURI, strURI);
            // The server's URI lies under the account's contacts feed as given by
            // ContactsQuery.CreateContactsUri, and the name must read back through a fresh
            // session.
            Assert.StartsWith(ContactsQuery.CreateContactsUri(m_strAccount) + "/", strURI);
            Assert.NotEqual(DateTime.MinValue, dtUpdated);
            Assert.Equal("Hanako", Read(OpenAnew(strURI), strURI, FieldID.GoogleContact_First_Name));
        }

        [Fact]
        public void SavedContactOpensAndCloses()
        {
            string strURI = SaveNew(uri => Write(m_plugin, uri, FieldID.GoogleContact_Last_Name, "Sato"));
            Assert.True(m_plugin.OpenContactByURI(strURI));
            Assert.Equal("Sato", Read(m_plugin, strURI, FieldID.GoogleContact_Last_Name));
            // After CloseContact the same read fails, so field access needs the contact open.
            Assert.True(m_plugin.CloseContact(strURI));
            string strValue;
            Assert.False(m_plugin.GetContactStringField(strURI, (ulong)FieldID.GoogleContact_Last_Name, out strValue));
        }

        [Fact]
        public void StringFieldsReadBackAsWritten()
        {
            string strURI;
            Assert.True(m_plugin.CreateContact(out strURI));
            // The group field takes a group id, here the id of the account's system group named
            // Friends.
            string strGroupID = Groups().Find(group => group.SystemGroup == "Friends").Id;
            var fields = new[]
            {
                Tuple.Create(FieldID.GoogleContact_Name, "Taro K Yamada"),
                Tuple.Create(FieldID.GoogleContact_First_Name, "Taro"),
                Tuple.Create(FieldID.GoogleContact_Last_Name, "Yamada"),
                Tuple.Create(FieldID.GoogleContact_Middle_Name, "K"),
                Tuple.Create(FieldID.GoogleContact_Company, "Acme"),
                Tuple.Create(FieldID.GoogleContact_Title, "Manager"),
                Tuple.Create(FieldID.GoogleContact_Department, "Sales"),
                Tuple.Create(FieldID.GoogleContact_Work_Phone, "03-1111"),
                Tuple.Create(FieldID.GoogleContact_Personal_Phone, "03-2222"),
                Tuple.Create(FieldID.GoogleContact_Work_Fax, "03-3333"),
                Tuple.Create(FieldID.GoogleContact_Personal_Fax, "03-4444"),
                Tuple.Create(FieldID.GoogleContact_Mobile, "090-5555"),
                Tuple.Create(FieldID.GoogleContact_Pager, "020-6666"),
                Tuple.Create(FieldID.GoogleContact_Work_EMail, "taro@acme.example"),
                Tuple.Create(FieldID.GoogleContact_Personal_EMail, "taro@home.example"),
                Tuple.Create(FieldID.GoogleContact_Other_EMail, "taro@other.example"),
                Tuple.Create(FieldID.GoogleContact_Work_Address, "1 Main;Town;ST;12345;XX"),
                Tuple.Create(FieldID.GoogleContact_Office_Web, "http://acme.example"),
                Tuple.Create(FieldID.GoogleContact_Home_Web, "http://home.example"),
                Tuple.Create(FieldID.GoogleContact_Blog, "http://blog.example"),
                Tuple.Create(FieldID.GoogleContact_Msn, "taro.msn"),
                Tuple.Create(FieldID.GoogleContact_Skype, "taro.skype"),
                Tuple.Create(FieldID.GoogleContact_Spouse, "Hanako"),
                Tuple.Create(FieldID.GoogleContact_Manager, "Suzuki"),
                Tuple.Create(FieldID.GoogleContact_NickName, "Taro-san"),
                Tuple.Create(FieldID.GoogleContact_Notes, "Met at the fair"),
                Tuple.Create(FieldID.GoogleContact_CATEGORY, "Suppliers"),
                Tuple.Create(FieldID.GoogleContact_GROUP, strGroupID),
            };
            // Every field is written before any is read. A write that overwrote another field,
            // such as the full name against its parts or one phone kind against another, would
            // therefore show up in the reads.
            foreach (var field in fields)
                Write(m_plugin, strURI, field.Item1, field.Item2);
            // Each value must read back unchanged, the address keeping its semicolon-separated
            // parts, and GetContactStringFieldV must report true for every field written.
            foreach (var field in fields)
            {
                Assert.Equal(field.Item2, Read(m_plugin, strURI, field.Item1));
                Assert.True(m_plugin.GetContactStringFieldV(strURI, (ulong)field.Item1));
            }
        }

        [Fact]
        public void DateFieldsReadBack()
        {
            string strURI;
            Assert.True(m_plugin.CreateContact(out strURI));
            var dates = new[]
            {
                Tuple.Create(FieldID.GoogleContact_Birthday, new DateTime(1980, 5, 17)),
                Tuple.Create(FieldID.GoogleContact_ANNIVERSARY, new DateTime(2005, 6, 1)),
                Tuple.Create(FieldID.GoogleContact_Other_Event, new DateTime(2010, 11, 3)),
                Tuple.Create(FieldID.GoogleContact_Update_Time, new DateTime(2020, 1, 2, 3, 4, 5)),
            };
            // The update time is set like the other dates and must keep its hours, minutes and
            // seconds when read back; the other three dates are whole days.
            foreach (var date in dates)
                Assert.True(m_plugin.SetContactTimeField(strURI, (ulong)date.Item1, date.Item2));
            foreach (var date in dates)
            {
                DateTime dtValue;
                Assert.True(m_plugin.GetContactDateTimeField(strURI, (ulong)date.Item1, out dtValue));
                Assert.Equal(date.Item2, dtValue);
            }
        }

        [Fact]
        public void ShareFieldsAreSetByAbsolutePosition()
        {
            string strURI;
            Assert.True(m_plugin.CreateContact(out strURI));
            // The index is the position among all fields of the share kind, not within one field
            // id. Position 0 is first a work phone "111" and position 1 a mobile "222"; then
            // position 0 is rewritten as a personal phone "333".
            Assert.True(m_plugin.SetContactShareFiled(strURI, ShareFieldID.GCSF_PHONE, 0, FieldID.GoogleContact_Work_Phone, "111"));
            Assert.True(m_plugin.SetContactShareFiled(strURI, ShareFieldID.GCSF_PHONE, 1, FieldID.GoogleContact_Mobile, "222"));
            Assert.True(m_plugin.SetContactShareFiled(strURI, ShareFieldID.GCSF_PHONE, 0, FieldID.GoogleContact_Personal_Phone, "333"));
            Assert.True(m_plugin.SetContactShareFiled(strURI, ShareFieldID.GCSF_ADDRESS, 0, FieldID.GoogleContact_Work_Address, "1 Main;Town;ST;12345;XX"));
            Assert.True(m_plugin.SetContactShareFiled(strURI, ShareFieldID.GCSF_EMAIL, 0, FieldID.GoogleContact_Personal_EMail, "me@home.example"));
            Assert.True(m_plugin.SetContactShareFiled(strURI, ShareFieldID.GCSF_IMS, 0, FieldID.GoogleContact_Skype, "me.skype"));
            Assert.True(m_plugin.SetContactShareFiled(strURI, ShareFieldID.GCSF_WEB, 0, FieldID.GoogleContact_Office_Web, "http://work.example"));

            // So the work phone is gone and reads "", "333" sits under the personal phone and
            // "222" stays under the mobile. Each other kind takes its single value at position 0.
            Assert.Equal("", Read(m_plugin, strURI, FieldID.GoogleContact_Work_Phone));
            Assert.Equal("333", Read(m_plugin, strURI, FieldID.GoogleContact_Personal_Phone));
            Assert.Equal("222", Read(m_plugin, strURI, FieldID.GoogleContact_Mobile));
            Assert.Equal("1 Main;Town;ST;12345;XX", Read(m_plugin, strURI, FieldID.GoogleContact_Work_Address));
            Assert.Equal("me@home.example", Read(m_plugin, strURI, FieldID.GoogleContact_Personal_EMail));
            Assert.Equal("me.skype", Read(m_plugin, strURI, FieldID.GoogleContact_Skype));
            Assert.Equal("http://work.example", Read(m_plugin, strURI, FieldID.GoogleContact_Office_Web));
        }

        [Fact]
        public void EditedContactIsSavedWithANewUpdateTime()
        {
            string strURI = SaveNew(uri => Write(m_plugin, uri, FieldID.GoogleContact_Last_Name, "Old"));
            DateTime dtCreated;
            Assert.True(m_plugin.OpenContactByURI(strURI));
            // The update time read after opening is the one the contact got when it was first
            // saved.
            Assert.True(m_plugin.GetContactDateTimeField(strURI, (ulong)FieldID.GoogleContact_Update_Time, out dtCreated));
            Write(m_plugin, strURI, FieldID.GoogleContact_Last_Name, "New");
            DateTime dtUpdated = DateTime.MinValue;
            string strNone;
            // false saves an existing contact. dtUpdated gets the new update time, which must be
            // later than the first and equal what a fresh session reads.
            Assert.True(m_plugin.SaveContact(strURI, out strNone, false, ref dtUpdated));

            Assert.True(dtUpdated > dtCreated);
            IGoogleContactInterface other = OpenAnew(strURI);
            Assert.Equal("New", Read(other, strURI, FieldID.GoogleContact_Last_Name));
            DateTime dtServer;
            Assert.True(other.GetContactDateTimeField(strURI, (ulong)FieldID.GoogleContact_Update_Time, out dtServer));
            Assert.Equal(dtUpdated, dtServer);
        }

        [Fact]
        public void DeletedContactAndItsCardImagesAreGone()
        {
            // The value read from the first album is expected to drop by one for each card image
            // stored, here by 2 for front and back, and to return to nFree once the contact is
            // deleted.
            int nFree = Albums()[0].Value;
            string strURI = SaveNew(uri =>
            {
                Write(m_plugin, uri, FieldID.GoogleContact_HomePage, "http://home.example");
                Write(m_plugin, uri, FieldID.GoogleContact_PIC_ID_FRONT, MakeImage(Color.Red));
                Write(m_plugin, uri, FieldID.GoogleContact_PIC_ID_BACK, MakeImage(Color.Blue));
            });
            Assert.Equal(nFree - 2, Albums()[0].Value);

            Assert.True(m_plugin.DeleteContact(strURI));

            Assert.Equal(nFree, Albums()[0].Value);
            int nCount;
            // A new session must count no contacts and fail to open the deleted URI.
            IGoogleContactInterface other = SignIn();
            Assert.True(other.GetContactCount(out nCount));
            Assert.Equal(0, nCount);
            Assert.False(other.OpenContactByURI(strURI));

            // A contact past the server's first page is deleted, also after signing in again.
            for (int i = 0; i < 26; i++)
                strURI = SaveNew(uri => Write(m_plugin, uri, FieldID.GoogleContact_First_Name, "More"));
            Assert.True(m_plugin.GetContactCount(out nCount));
            // The plugin logs off and on again, and the last of the 26 new contacts must still be
            // deletable in that new session.
            Assert.True(m_plugin.LogOff());
            Assert.True(m_plugin.LogOn(m_strAccount, PASSWORD));
            Assert.True(m_plugin.DeleteContact(strURI));
        }

        [Fact]
        public void CardReachesTheContact()
        {
            // The card's front and back images are red and blue. SetContactByCard must carry every
            // part of the card to the contact, checked below in a fresh session.
            WSCard card = MakeCard(MakeImage(Color.Red), MakeImage(Color.Blue));
            string strURI = SaveNew(uri => Assert.True(m_plugin.SetContactByCard(uri, ref card)));

            IGoogleContactInterface other = OpenAnew(strURI);
            Assert.Equal("Taro", Read(other, strURI, FieldID.GoogleContact_First_Name));
            Assert.Equal("Yamada", Read(other, strURI, FieldID.GoogleContact_Last_Name));
            Assert.Equal("K", Read(other, strURI, FieldID.GoogleContact_Middle_Name));
            Assert.Equal("Acme", Read(other, strURI, FieldID.GoogleContact_Company));
            Assert.Equal("Sales", Read(other, strURI, FieldID.GoogleContact_Department));
            Assert.Equal("Manager", Read(other, strURI, FieldID.GoogleContact_Title));
            // Phone, web, e-mail, IM and address values land under the work, mobile and Skype
            // field ids that match their kinds on the card.
            Assert.Equal("03-1111-2222", Read(other, strURI, FieldID.GoogleContact_Work_Phone));
            Assert.Equal("090-3333-4444", Read(other, strURI, FieldID.GoogleContact_Mobile));
            Assert.Equal("http://acme.example", Read(other, strURI, FieldID.GoogleContact_Office_Web));
            Assert.Equal("taro@acme.example", Read(other, strURI, FieldID.GoogleContact_Work_EMail));
            Assert.Equal("taro.skype", Read(other, strURI, FieldID.GoogleContact_Skype));
            // An address arrives as its five parts joined with semicolons:
            // street;city;state;zip;country.
            Assert.Equal("1-2-3 Marunouchi;Chiyoda;Tokyo;100-0005;Japan", Read(other, strURI, FieldID.GoogleContact_Work_Address));
            Assert.Equal("Taro-san", Read(other, strURI, FieldID.GoogleContact_NickName));
            Assert.Equal("Met at the fair", Read(other, strURI, FieldID.GoogleContact_Notes));
            // The card's Coworkers category becomes a group field holding the id of the system
            // group Coworkers. Golf becomes a group titled Golf, and the account must hold only
            // one such group.
            Assert.Equal(Groups().Find(group => group.SystemGroup == "Coworkers").Id, Read(other, strURI, FieldID.GoogleContact_GROUP));
            Assert.Single(Groups(), group => group.Title == "Golf");
            AssertImage(Color.Red, Read(other, strURI, FieldID.GoogleContact_PIC_ID_FRONT));
            AssertImage(Color.Blue, Read(other, strURI, FieldID.GoogleContact_PIC_ID_BACK));
        }

        [Fact]
        public void ContactComesBackIntoACard()
        {
            WSCard card = MakeCard(MakeImage(Color.Red), MakeImage(Color.Blue));
            string strURI = SaveNew(uri => Assert.True(m_plugin.SetContactByCard(uri, ref card)));

            WSCard read = new WSCard();
            // GetContactByCard, called from a fresh session, must fill a new empty card from the
            // saved contact.
            Assert.True(OpenAnew(strURI).GetContactByCard(strURI, ref read));
            Assert.Equal("Taro", read.Name[0].FirstName);
            Assert.Equal("Yamada", read.Name[0].LastName);
            Assert.Equal("K", read.Name[0].MiddleName);
            Assert.Equal("Acme", read.Organization[0].Company);
            Assert.Equal("Sales", read.Organization[0].Department);
            Assert.Equal("Manager", read.Organization[0].Position);
            // The two phones come back in order, work then mobile, each with its kind in CateID,
            // which WSField takes from the upper bits of its field id.
            Assert.Equal(2, read.Phone.Count);
            Assert.Equal(WCFieldCateID.WorkPhoneCate, read.Phone[0].CateID);
            Assert.Equal("03-1111-2222", read.Phone[0].ToString());
            Assert.Equal(WCFieldCateID.MobilePhoneCate, read.Phone[1].CateID);
            Assert.Equal("090-3333-4444", read.Phone[1].ToString());
            Assert.Equal(WCFieldCateID.WebCate_Work, read.Web[0].CateID);
            Assert.Equal("http://acme.example", read.Web[0].ToString());
            Assert.Equal(WCFieldCateID.EMailCate_Work, read.EMail[0].CateID);
            Assert.Equal("taro@acme.example", read.EMail[0].ToString());
            Assert.Equal(WCFieldCateID.SkypeCate, read.Ims[0].CateID);
            Assert.Equal("taro.skype", read.Ims[0].ToString());
            Assert.Equal(WCFieldCateID.AddressCate_Work, read.Address[0].CateID);
            // The address comes back as WXAddressObject parts from GetBinInfo: the semicolon
            // string split into street, city, state, zip and country.
            WXAddressObject parts = (WXAddressObject)read.Address[0].GetBinInfo();
            Assert.Equal(new[] { "1-2-3 Marunouchi", "Chiyoda", "Tokyo", "100-0005", "Japan" }, new[] { parts.Street, parts.city, parts.state, parts.zip, parts.strCountry });
            Assert.Equal("Taro-san", read.NickName[0].ToString());
            Assert.Equal("Met at the fair", read.Note);
            // The group returns as a built-in category whose ID is
            // WCSQLDB.WCSpecCategory.ToSpecString(Coworkers), that is the spec prefix followed by
            // Coworkers. Golf returns by name.
            Assert.Equal(2, read.Category.Count);
            Assert.Equal(WCSQLDB.WCSpecCategory.ToSpecString(WCSpecCate.Coworkers), read.Category[0].ID);
            Assert.Equal("Golf", read.Category[1].Name);
            AssertImage(Color.Red, read.Front_Pic);
            AssertImage(Color.Blue, read.Back_Pic);
        }

        [Fact]
        public void CardImageIsUploadedReadAndRemovedByFieldID()
        {
            int nFree = Albums()[0].Value;
            string strURI = SaveNew(uri => Write(m_plugin, uri, FieldID.GoogleContact_HomePage, "http://home.example"));
            Assert.True(m_plugin.OpenContactByURI(strURI));
            // A card image is written from a file through the front picture field id and must read
            // back with the same colour.
            Write(m_plugin, strURI, FieldID.GoogleContact_PIC_ID_FRONT, MakeImage(Color.Green));
            AssertImage(Color.Green, Read(m_plugin, strURI, FieldID.GoogleContact_PIC_ID_FRONT));

            // Writing "" to the field removes the image: it then reads "", the home page is
            // untouched and the album value returns to nFree.
            Write(m_plugin, strURI, FieldID.GoogleContact_PIC_ID_FRONT, "");

            Assert.Equal("", Read(m_plugin, strURI, FieldID.GoogleContact_PIC_ID_FRONT));
            Assert.Equal("http://home.example", Read(m_plugin, strURI, FieldID.GoogleContact_HomePage));
            Assert.Equal(nFree, Albums()[0].Value);
        }

        [Fact]
        public void PhotoFileBecomesTheContactsBitmap()
        {
            string strURI = SaveNew(uri => Write(m_plugin, uri, FieldID.GoogleContact_First_Name, "Photo"));
            Assert.True(m_plugin.OpenContactByURI(strURI));
            // SetContactPhotoField stores the file as the contact's photo, which GetContactBitmap
            // must return as a Bitmap in a fresh session.
            Assert.True(m_plugin.SetContactPhotoField(strURI, (ulong)FieldID.GoogleContact_PIC_ID_FRONT, MakeImage(Color.Orange)));

            Bitmap bitmap = null;
            Assert.True(OpenAnew(strURI).GetContactBitmap(strURI, (ulong)FieldID.GoogleContact_PIC_ID_FRONT, ref bitmap));
            // Colours are compared by ToArgb because Color equality also compares names, and
            // Color.Orange is a named colour while a read pixel's colour is not.
            Assert.Equal(Color.Orange.ToArgb(), bitmap.GetPixel(4, 4).ToArgb());
        }

        [Fact]
        public void FailedCallsLeaveTheirErrorCodes()
        {
            // strUnknown is a URI under the account's contacts feed that no contact is expected to
            // have.
            string strUnknown = ContactsQuery.CreateContactsUri(m_strAccount) + "/999999";
            string strURI;
            DateTime dtValue;

            // Each failing call is followed by the code it must leave in LastError. First, a new
            // plugin object must be refused sign-in with an empty password.
            IGoogleContactInterface refused = new GoogleContactImpl.GoogleContactImpl();
            Assert.False(refused.LogOn(m_strAccount, ""));
            Assert.Equal(2ul, LastError(refused));
            // No contact has been saved in this test, so index 0 must fail.
            Assert.False(m_plugin.GetContactURIByIndex(0, out strURI, out dtValue));
            Assert.Equal(5ul, LastError(m_plugin));
            Assert.False(m_plugin.OpenContactByURI(strUnknown));
            Assert.Equal(6ul, LastError(m_plugin));
            Assert.True(m_plugin.CreateContact(out strURI));
            // The write fails on a valid new contact because its value, cast to the field-id type,
            // is not a field id the plugin accepts.
            Assert.False(m_plugin.SetContactStringField(strURI, (FieldID)0x9990, "x"));
            Assert.Equal(7ul, LastError(m_plugin));
            Assert.False(m_plugin.GetContactDateTimeField(strUnknown, (ulong)FieldID.GoogleContact_Birthday, out dtValue));
            Assert.Equal(9ul, LastError(m_plugin));
            Assert.False(m_plugin.DeleteContact(strUnknown));
            Assert.Equal(13ul, LastError(m_plugin));
            Assert.False(m_plugin.CloseContact(strUnknown));
            Assert.Equal(19ul, LastError(m_plugin));
            // The later successful close leaves the previous code, 19, in place, so a success does
            // not reset LastError.
            Assert.True(m_plugin.CloseContact(strURI));
            Assert.Equal(19ul, LastError(m_plugin));
        }

        [Fact]
        public void SelfTestRunsWithoutAnException()
        {
            // Record.Exception returns null only when TestAll, run on a fresh plugin object,
            // throws nothing.
            Assert.Null(Record.Exception(() => new GoogleContactImpl.GoogleContactImpl().TestAll()));
        }
    }
}
