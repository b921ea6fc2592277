/*
 * Wraps one Google Contacts ContactEntry behind the IGoogleContact interface and declares the
 * numeric field and share-group IDs used for contact data. A contact is built in one of two ways.
 * Wrapping an entry read from the server gives it an edit URI but no temp URI. Creating it empty
 * gives it a GUID temp URI and sets the created-but-not-saved flag, so the pool can still find it
 * before the server assigns an edit URI. Callers reach the underlying entry through
 * GetContactEntry to fill it or send it.
 */
using System;
using Google.GData.Photos;
using Google.GData.Client;
using Google.GData.Contacts;
using Google.GData.Extensions;
using GoogleContactPlugin.GoogleContactInterface;
using System.Drawing.Imaging;

namespace GoogleContactPlugin.GoogleContactImpl
{
    /// <summary>
    /// public class GoogleContact implements all methods in IGoogleContact interface, it represents one contact object on the Google Contact Agent.
    /// It is Google Contact's adaptee class.
    /// </summary>
    public class GoogleContact : IGoogleContact
    {
        /// <summary>
        /// The wrapped GData entry; GetContactEntry returns this same object, so fields callers set
        /// on it are what the saver later inserts or updates.
        /// </summary>
        private ContactEntry contactEntry;
        /// <summary>
        /// Only the parameterless constructor assigns this, so for contacts wrapped from server
        /// entries it stays null.
        /// </summary>
        private String strTempURI;
        /// <summary>
        /// True only for contacts built by the parameterless constructor; nothing in this class
        /// sets it back to false.
        /// </summary>
        private bool bIsCreatedbutNotSaved;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="contactEntry">contactEntry It is google contact api's class, represent one contact</param>
        public GoogleContact(ContactEntry contactEntry)
        {
            // The temp URI stays null and the not-saved flag false, since the entry came from the
            // server and carries its own edit link.
            this.contactEntry = contactEntry;
        }

        /// <summary>
        /// constructor, when a new contact is to be synchronized
        /// </summary>
        public GoogleContact()
        {
            this.contactEntry = new ContactEntry();
            // A fresh GUID gives the unsaved contact a key that the pool can match in FindContact
            // until the server returns an edit URI.
            Guid guidTempUri = Guid.NewGuid();

            this.strTempURI = guidTempUri.ToString();
            this.bIsCreatedbutNotSaved = true;
        }

        /// <summary>
        /// Related fields share a base value, and numbered variants add 1 and up in the lowest hex
        /// digit, for example Work_Phone 0x00B0, Work_Phone_2 0x00B1, up to Work_Phone_6 0x00B5.
        /// </summary>
        public enum GoogleContactFieldID : ulong
        {
            GoogleContact_Name = 0x0010,
            GoogleContact_First_Name = 0x0020,
            GoogleContact_Last_Name = 0x0030,
            GoogleContact_Middle_Name = 0x0040,
            GoogleContact_Company = 0x0050,
            GoogleContact_Title = 0x0060,
            GoogleContact_Department = 0x0070,

            GoogleContact_Work_Address = 0x0080,
            GoogleContact_Work_Address_2 = 0x0081,
            GoogleContact_Work_Address_3 = 0x0082,
            GoogleContact_Personal_Address = 0x0090,
            GoogleContact_Personal_Address_2 = 0x0091,
            GoogleContact_Personal_Address_3 = 0x0092,
            GoogleContact_Other_Address = 0x00A0,

            GoogleContact_Work_Phone = 0x00B0,
            GoogleContact_Work_Phone_2 = 0x00B1,
            GoogleContact_Work_Phone_3 = 0x00B2,
            GoogleContact_Work_Phone_4 = 0x00B3,
            GoogleContact_Work_Phone_5 = 0x00B4,
            GoogleContact_Work_Phone_6 = 0x00B5,
            GoogleContact_Personal_Phone = 0x00C0,
            GoogleContact_Personal_Phone_2 = 0x00C1,
            GoogleContact_Personal_Phone_3 = 0x00C2,
            GoogleContact_Personal_Phone_4 = 0x00C3,
            GoogleContact_Personal_Phone_5 = 0x00C4,
            GoogleContact_Personal_Phone_6 = 0x00C5,
            GoogleContact_Other_Phone = 0x00D0,

            GoogleContact_Work_Fax = 0x0100,
            GoogleContact_Work_Fax_2 = 0x0101,
            GoogleContact_Work_Fax_3 = 0x0102,
            GoogleContact_Work_Fax_4 = 0x0103,
            GoogleContact_Work_Fax_5 = 0x0104,
            GoogleContact_Work_Fax_6 = 0x0105,
            GoogleContact_Personal_Fax = 0x0110,
            GoogleContact_Personal_Fax_2 = 0x0111,
            GoogleContact_Personal_Fax_3 = 0x0112,
            GoogleContact_Personal_Fax_4 = 0x0113,
            GoogleContact_Personal_Fax_5 = 0x0114,
            GoogleContact_Personal_Fax_6 = 0x0115,

            GoogleContact_Mobile = 0x0130,
            GoogleContact_Mobile_2 = 0x0131,
            GoogleContact_Mobile_3 = 0x0132,
            GoogleContact_Mobile_4 = 0x0133,
            GoogleContact_Mobile_5 = 0x0134,
            GoogleContact_Mobile_6 = 0x0135,

            GoogleContact_Pager = 0x0140,

            GoogleContact_Work_EMail = 0x0150,
            GoogleContact_Work_EMail_2 = 0x0151,
            GoogleContact_Work_EMail_3 = 0x0152,
            GoogleContact_Personal_EMail = 0x0160,
            GoogleContact_Personal_EMail_2 = 0x0161,
            GoogleContact_Personal_EMail_3 = 0x0162,
            GoogleContact_Other_EMail = 0x0170,

            GoogleContact_Office_Web = 0x0180,
            GoogleContact_Office_Web_2 = 0x0181,
            GoogleContact_Office_Web_3 = 0x0182,
            GoogleContact_Home_Web = 0x0190,
            GoogleContact_Home_Web_2 = 0x0191,
            GoogleContact_Home_Web_3 = 0x0192,
            GoogleContact_OTHER_WEB = 0x01A0,

            GoogleContact_Frist_Name_Pronu = 0x0210,
            GoogleContact_Last_Name_Pronu = 0x0220,
            GoogleContact_Middle_Name_Pronu = 0x0230,
            GoogleContact_Compony_Pronu = 0x0240,

            GoogleContact_HomePage = 0x0620,
            GoogleContact_Ftp = 0x0630,
            GoogleContact_Blog = 0x0640,
            GoogleContact_Personal_Info = 0x0650,

            GoogleContact_Msn = 0x01C0,
            GoogleContact_Skype = 0x01D0,
            GoogleContact_GoogleTalk = 0x0720,
            GoogleContact_AIM = 0x0730,
            GoogleContact_QQ = 0x0740,
            GoogleContact_Yahoo = 0x0750,
            GoogleContact_ICQ = 0x0760,
            GoogleContact_Jabber = 0x0770,

            GoogleContact_NickName = 0x2010,
            GoogleContact_Spouse = 0x2020,
            GoogleContact_Child = 0x2090,
            GoogleContact_Mother = 0x2110,
            GoogleContact_Father = 0x2120,
            GoogleContact_Parent =0x2130,
            GoogleContact_Brother =0x2140,
            GoogleContact_Sister =0x2150,
            GoogleContact_Friend =0x2160,
            GoogleContact_Relative =0x2170,
            GoogleContact_Domestic_partner =0x2180,
            GoogleContact_Manager =0x2190,
            GoogleContact_Assistant =0x21A0,
            GoogleContact_Partner =0x21B0,
            GoogleContact_Referred_by =0x21C0,
            GoogleContact_Notes = 0x2100,

            GoogleContact_Update_Time = 0x5050,

            /// <summary>
            /// CATEGORY and CATEGORY_Field share 0x5100, so they are the same enum value and
            /// converting it to text may give either name.
            /// </summary>
            GoogleContact_CATEGORY = 0x5100,
            GoogleContact_CATEGORY_Field = 0x5100,
            GoogleContact_GROUP = 0x5101,

            GoogleContact_Birthday = 0x2050,

            GoogleContact_ANNIVERSARY = 0x2210,
            GoogleContact_Other_Event = 0x2220,

            GoogleContact_PIC_ID_FRONT = 0x5000,
            GoogleContact_PIC_ID_BACK = 0x5001,
        }

        /// <summary>
        /// set to private because no other classes need to know this
        /// </summary>
        private enum GoogleContactFieldType : int
        {
            /// <summary>
            /// Backed by int, so the values run from 0 for String to 5 for ByteArray.
            /// </summary>
            String,
            DateTime,
            Boolean,
            Int32,
            Currency,
            ByteArray
        }

        /// <summary>
        /// The values are consecutive rather than single bits, so OR-ing them does not combine
        /// groups: PHONE | ADDRESS gives 0x0003, which is IMS.
        /// </summary>
        public enum GoogleContactShareFieldID : ulong
        {
            GCSF_PHONE = 0x0001,
            GCSF_ADDRESS = 0x0002,
            GCSF_IMS = 0x0003,
            GCSF_WEB = 0x0004,
            GCSF_EMAIL = 0x0005
        }

        #region implementation to method defined in IGoogleContact Interface
        /// <summary>
        /// Returns null for contacts wrapped from server entries and the GUID string for ones
        /// created locally.
        /// </summary>
        public string GetTempURI()
        {
            return this.strTempURI;
        }

        public ContactEntry GetContactEntry()
        {
            return this.contactEntry;
        }

        public string GetURI()
        {
            // An entry that has not been inserted has no edit link, so an empty string is returned
            // instead of throwing on ToString.
            if (contactEntry.EditUri != null)
                return contactEntry.EditUri.ToString();
            else
                return "";
        }

        /// <summary>
        /// The saver hands the new edit URI back to its caller rather than to this object, so this
        /// flag still reads true after a successful insert.
        /// </summary>
        public bool IsContactCreatedButNotSaved()
        {
            return this.bIsCreatedbutNotSaved;
        }
        #endregion
    }
}
