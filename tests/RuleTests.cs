/*
 * Checks the plugin's field-mapping rules against the test's own fresh account. Indexed field IDs
 * select the nth entry of one kind, and an empty write removes an entry. Addresses read back in a
 * five-part semicolon form. Entries stored without a relation by another client do not upset the
 * count. Front and back images survive saves independently. A custom category becomes a single
 * server group. Most checks re-read through new sessions so that they see saved server state.
 */
using System;
using System.Drawing;
using Google.GData.Contacts;
using Google.GData.Extensions;
using GoogleContactPlugin.GoogleContactInterface;
using WSBKernel;
using Xunit;
using FieldID = GoogleContactPlugin.GoogleContactImpl.GoogleContact.GoogleContactFieldID;

namespace GoogleContactPlugin.Tests
{
    /// <summary>
    /// The rules that the jobs rest on.
    /// </summary>
    public class RuleTests : PluginTestBase
    {
        [Fact]
        public void LowFourBitsPickTheNthEntryOfItsKindAndEmptyRemovesIt()
        {
            string strURI;
            Assert.True(m_plugin.CreateContact(out strURI));
            // Each row lists the first three IDs of one kind in order, then one ID of a different
            // kind in ids[3].
            var kinds = new[]
            {
                new[] { FieldID.GoogleContact_Work_Phone, FieldID.GoogleContact_Work_Phone_2, FieldID.GoogleContact_Work_Phone_3, FieldID.GoogleContact_Mobile },
                new[] { FieldID.GoogleContact_Personal_EMail, FieldID.GoogleContact_Personal_EMail_2, FieldID.GoogleContact_Personal_EMail_3, FieldID.GoogleContact_Work_EMail },
                new[] { FieldID.GoogleContact_Work_Address, FieldID.GoogleContact_Work_Address_2, FieldID.GoogleContact_Work_Address_3, FieldID.GoogleContact_Personal_Address },
                new[] { FieldID.GoogleContact_Office_Web, FieldID.GoogleContact_Office_Web_2, FieldID.GoogleContact_Office_Web_3, FieldID.GoogleContact_OTHER_WEB },
            };
            foreach (FieldID[] ids in kinds)
            {
                // Another kind written between the first and second entries is not counted. The
                // values are in the five-part form so that addresses read back as written.
                Write(m_plugin, strURI, ids[0], "a;;;;");
                // The ids[3] entry is written between the first and second entries of the kind
                // under test.
                Write(m_plugin, strURI, ids[3], "x;;;;");
                Write(m_plugin, strURI, ids[1], "b;;;;");
                Write(m_plugin, strURI, ids[2], "c;;;;");
                // Rewriting ids[1] replaces "b" in place rather than adding a fourth entry.
                Write(m_plugin, strURI, ids[1], "B;;;;");
                Assert.Equal("a;;;;", Read(m_plugin, strURI, ids[0]));
                Assert.Equal("B;;;;", Read(m_plugin, strURI, ids[1]));
                Assert.Equal("c;;;;", Read(m_plugin, strURI, ids[2]));

                // Clearing the first entry removes it, so later entries of the same kind move down
                // one place.
                Write(m_plugin, strURI, ids[0], "");

                // Traced: the entries a, B, c become B, c, so the third ID reads empty, while x of
                // the other kind keeps its value.
                Assert.Equal("B;;;;", Read(m_plugin, strURI, ids[0]));
                Assert.Equal("c;;;;", Read(m_plugin, strURI, ids[1]));
                Assert.Equal("", Read(m_plugin, strURI, ids[2]));
                Assert.Equal("x;;;;", Read(m_plugin, strURI, ids[3]));
            }
        }

        [Fact]
        public void AddressReadsBackInItsFivePartForm()
        {
            string strURI;
            Assert.True(m_plugin.CreateContact(out strURI));
            Write(m_plugin, strURI, FieldID.GoogleContact_Personal_Address, "1 Main;Town;ST;12345;XX");
            // Empty parts keep their positions, so "2 Side;;;54321;" still has five fields.
            Write(m_plugin, strURI, FieldID.GoogleContact_Personal_Address_2, "2 Side;;;54321;");
            // Newline-separated parts are accepted on write and come back joined by semicolons, as
            // the assertion on the third address shows.
            Write(m_plugin, strURI, FieldID.GoogleContact_Personal_Address_3, "3 Hill\nVillage\nRG\n999\nYY");

            Assert.Equal("1 Main;Town;ST;12345;XX", Read(m_plugin, strURI, FieldID.GoogleContact_Personal_Address));
            Assert.Equal("2 Side;;;54321;", Read(m_plugin, strURI, FieldID.GoogleContact_Personal_Address_2));
            Assert.Equal("3 Hill;Village;RG;999;YY", Read(m_plugin, strURI, FieldID.GoogleContact_Personal_Address_3));

            // Written again, an address keeps none of its old parts.
            Write(m_plugin, strURI, FieldID.GoogleContact_Personal_Address, "9 New;;;;ZZ");
            Assert.Equal("9 New;;;;ZZ", Read(m_plugin, strURI, FieldID.GoogleContact_Personal_Address));
        }

        [Fact]
        public void EntriesWithoutARelDoNotStopTheNthEntryBeingFound()
        {
            // Another client of the account stored a phone and an e-mail under a label of their
            // own, with no relation.
            ContactsService service = new ContactsService("tests");
            // A separate service, not the plugin, inserts the entry, so the phone and e-mail carry
            // no relation set by the plugin.
            service.setUserCredentials(m_strAccount, PASSWORD);
            ContactEntry entry = new ContactEntry();
            entry.Phonenumbers.Add(new PhoneNumber("000"));
            entry.Emails.Add(new EMail("own@mail.example"));
            string strURI = service.Insert(new Uri(ContactsQuery.CreateContactsUri("default")), entry).EditUri.Content;
            // The plugin opens the contact by the edit URI that the service returned.
            Assert.True(m_plugin.OpenContactByURI(strURI));

            foreach (FieldID[] ids in new[]
            {
                new[] { FieldID.GoogleContact_Work_Phone, FieldID.GoogleContact_Work_Phone_2 },
                new[] { FieldID.GoogleContact_Work_EMail, FieldID.GoogleContact_Work_EMail_2 },
            })
            {
                // Traced: writing "a" and then "b" to ids[0] leaves "b" as the first entry, and
                // ids[1] reads empty. So the entry with no relation is counted neither as the
                // first entry nor as the second.
                Write(m_plugin, strURI, ids[0], "a");
                Write(m_plugin, strURI, ids[0], "b");
                Assert.Equal("b", Read(m_plugin, strURI, ids[0]));
                Assert.Equal("", Read(m_plugin, strURI, ids[1]));
            }
        }

        [Fact]
        public void FrontAndBackImagesAreKeptTogetherAndClearedApart()
        {
            // Both images are written against the temporary URI before the first save.
            string strURI = SaveNew(uri =>
            {
                Write(m_plugin, uri, FieldID.GoogleContact_PIC_ID_FRONT, MakeImage(Color.Red));
                Write(m_plugin, uri, FieldID.GoogleContact_PIC_ID_BACK, MakeImage(Color.Blue));
            });
            // A second session reads the images back from the saved contact.
            IGoogleContactInterface other = OpenAnew(strURI);
            AssertImage(Color.Red, Read(other, strURI, FieldID.GoogleContact_PIC_ID_FRONT));
            AssertImage(Color.Blue, Read(other, strURI, FieldID.GoogleContact_PIC_ID_BACK));

            // Only the back image is cleared, to show that the two pictures are stored apart.
            Write(other, strURI, FieldID.GoogleContact_PIC_ID_BACK, "");
            System.DateTime dtUpdated = System.DateTime.MinValue;
            string strNone;
            // This save is on the existing server URI, and the URI it returns is not used.
            Assert.True(other.SaveContact(strURI, out strNone, false, ref dtUpdated));

            // A third session confirms that the server kept the front image and dropped the back
            // one.
            IGoogleContactInterface third = OpenAnew(strURI);
            AssertImage(Color.Red, Read(third, strURI, FieldID.GoogleContact_PIC_ID_FRONT));
            Assert.Equal("", Read(third, strURI, FieldID.GoogleContact_PIC_ID_BACK));
            WSCard card = new WSCard();
            // The card view must agree with the field view: the front image holds red and Back_Pic
            // is empty.
            Assert.True(third.GetContactByCard(strURI, ref card));
            AssertImage(Color.Red, card.Front_Pic);
            Assert.Equal("", card.Back_Pic);
        }

        [Fact]
        public void MissingCustomCategoryMakesOneGroupThatLaterCardsReuse()
        {
            // The baseline count comes from the fresh account, so the assertion below is not
            // affected by other tests.
            int nGroups = Groups().Count;
            WSCard first = new WSCard();
            first.Category.AddCate("Golf", null);
            WSCard second = new WSCard();
            second.Category.AddCate("Golf", null);

            // Both cards carry the same custom category name, which has no group yet.
            string strFirst = SaveNew(uri => Assert.True(m_plugin.SetContactByCard(uri, ref first)));
            string strSecond = SaveNew(uri => Assert.True(m_plugin.SetContactByCard(uri, ref second)));

            // Exactly one group was added: the second save reused the group the first save
            // created.
            Assert.Equal(nGroups + 1, Groups().Count);
            // The group is found by its title, and each contact's group field must hold that
            // group's ID.
            string strGroupID = Groups().Find(group => group.Title == "Golf").Id;
            Assert.Equal(strGroupID, Read(OpenAnew(strFirst), strFirst, FieldID.GoogleContact_GROUP));
            Assert.Equal(strGroupID, Read(OpenAnew(strSecond), strSecond, FieldID.GoogleContact_GROUP));
        }
    }
}
