/*
 * Reads and writes fields of contacts held for editing, with each contact named by its URI string
 * and each field by a numeric ID. Methods report success as a bool and pass read values back
 * through ref parameters. Overloads choose string or DateTime values by argument type.
 */
using System;
using Google.GData.Client;
using Google.GData.Extensions;
using Google.Contacts;
using System.Text.RegularExpressions;
using GoogleContactPlugin.GoogleContactUtility;

namespace GoogleContactPlugin.GoogleContactInterface
{
    internal interface IGoogleContactEditor
    {
        bool GetEditingContact(String strURI, ref IGoogleContact editingContact);

        bool LoginPicasa(string strUserID, string strPassword);

        bool AddEditingContact(IGoogleContact editingContact);

        bool RemoveEditingContact(String strURI);

        bool IsCurrentEditingContact(String strURI);

        bool GetGoogleContactUri(string strURI, ulong googleContactFieldID, ref Uri uriphoto);

        bool SetGoogleContactShareField(string strURI, ulong googleContactShareFieldID, int nIdx, ulong googleContactFieldID, string strFieldValue);

        /// <summary>
        /// Unlike the other setters, this one takes the contacts service directly, along with a
        /// file name for the photo.
        /// </summary>
        bool SetContactPhotoField(Google.GData.Contacts.ContactsService contactsService, string strURI, ulong googleFieldID, string stfFileName);

        bool SetGoogleContactField(string strURI, ulong googleContactFieldID, string strFieldValue);

        /// <summary>
        /// Passing by ref lets the method replace the caller's card, group feed and request
        /// objects, not only change them.
        /// </summary>
        bool SetContactByCard(String strURI, ref WSBKernel.WSCard rCard, ref Feed<Google.Contacts.Group> rGroup, ref Google.Contacts.ContactsRequest rContactRequest);

        bool GetContactByCard(String strURI, ref WSBKernel.WSCard rCard, ref Feed<Google.Contacts.Group> rGroup);

        bool SetGoogleContactField(string strURI, ulong googleContactFieldID, DateTime dtTimeValue);

        bool GetGoogleContactField(string strURI, ulong googleContactFieldID, ref string out_StringValue);

        bool GetGoogleContactField(string strURI, ulong googleContactFieldID, ref DateTime out_TimeValue);
    }
}
