/*
 * Deletes one server contact, chosen by URI, through the service and query shared by a connector.
 * It runs the query and compares each returned entry's edit URI with the requested one. Only the
 * first match is deleted, and the result tells whether a delete happened.
 */
using System;
using GoogleContactPlugin.GoogleContactInterface;
using Google.GData.Contacts;
using GoogleContactPlugin.GoogleContactUtility;
using System.Collections;

namespace GoogleContactPlugin.GoogleContactImpl
{
    class GoogleContactRemover : IGoogleContactRemover
    {
        private ContactsService contactsService;
        private ContactsQuery contactsQuery;
        private ContactsFeed contactsFeed;

        private Utility uriUtility;

        /// <summary>
        /// The query belongs to the connector, so the retrieval count set below stays on it for
        /// later users.
        /// </summary>
        public GoogleContactRemover(IGoogleConnector googleConnector)
        {
            this.contactsService = googleConnector.GetGoogleContactService();
            this.contactsQuery = googleConnector.GetContactsQuery();
            this.contactsFeed = googleConnector.GetContactsFeed();

            this.uriUtility = new Utility();
        }

        public bool RemoveContact(String strURI)
        {
            System.Collections.ArrayList uriList = new System.Collections.ArrayList();

            // Only the entries returned by this one query are searched, so it asks for the whole
            // address book as RetrieveAllContactsFromServer does.
            contactsQuery.NumberToRetrieve = 10000;
            // The query runs outside the try block, so its failures reach the caller rather than
            // turning into false.
            ContactsFeed feed = contactsService.Query(contactsQuery);

            Int32 nRowCount = feed.Entries.Count;
            try
            {
                for (int i = 0; i < nRowCount; i++)
                {

                    String strRealURI = feed.Entries[i].EditUri.ToString();

                    System.Uri realUri = new Uri(strRealURI);
                    System.Uri sourceUri = new Uri(strURI);

                    // Uri objects are compared rather than raw strings, so forms the Uri class
                    // treats as equal, such as a host's letter case, still match.
                    if (realUri == sourceUri)
                    {
                        feed.Entries[i].Delete();
                        return true;
                    }
                }

                return false;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }
}
