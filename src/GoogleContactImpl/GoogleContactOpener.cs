/*
 * Reads the contact feed using the service and query taken from a connector. It either wraps every
 * entry as a GoogleContact, or reduces each entry to its edit URL and last update time for sync
 * comparison. Both methods set the query's result limit to 10000 before querying, and exceptions
 * from the query reach the caller.
 */
using System;
using GoogleContactPlugin.GoogleContactInterface;
using Google.GData.Contacts;
using System.Collections;

namespace GoogleContactPlugin.GoogleContactImpl
{
    /// <summary>
    /// Pairs a contact's edit URL with its server update time; GetAllContactURI builds one per feed
    /// entry.
    /// </summary>
    class GoogleSyncItem
    {
        
        public string strContactURL;
        public DateTime dtUpdateTime;

        public GoogleSyncItem()
        {
        
        }
    }

    class GoogleContactOpener : IGoogleContactOpener
    {
        private ContactsService contactsService;
        private ContactsQuery contactsQuery;
        private ContactsFeed contactsFeed;

        public GoogleContactOpener(IGoogleConnector googleConnector)
        {
            this.contactsService = googleConnector.GetGoogleContactService();
            this.contactsQuery = googleConnector.GetContactsQuery();
            this.contactsFeed = googleConnector.GetContactsFeed();
        }

        public bool RetrieveAllContactsFromServer(ref ArrayList out_ContactList)
        {
            // A list that is already present is kept and appended to, so its existing items stay
            // ahead of the new contacts.
            if (out_ContactList == null)
                out_ContactList = new ArrayList();

            // The limit is written onto the query object obtained from the connector, so it
            // remains set for later queries through that object.
            contactsQuery.NumberToRetrieve = 10000;
            ContactsFeed contactsFeed = contactsService.Query(contactsQuery);

            for (int i = 0; i < contactsFeed.Entries.Count; i++)
            {
                IGoogleContact contact = new GoogleContact((ContactEntry)contactsFeed.Entries[i]); //it may cause partial failure
                out_ContactList.Add(contact);
            }

            return true;
        }


        /// <summary>
        /// Uses the same large limit as RetrieveAllContactsFromServer, so the whole address book is
        /// listed.
        /// </summary>
        public bool GetAllContactURI(ref ArrayList out_ContactURIList)
        {
            ArrayList ContactURIList = new ArrayList();
            contactsQuery.NumberToRetrieve = 10000;
             ContactsFeed contactsFeed = contactsService.Query(contactsQuery);

             int Count = contactsFeed.Entries.Count;
             
            for (int i = 0; i < Count; i++)
            {
                GoogleSyncItem item = new GoogleSyncItem();
                item.strContactURL = contactsFeed.Entries[i].EditUri.ToString();
                item.dtUpdateTime = contactsFeed.Entries[i].Updated;
                ContactURIList.Add(item);
            }

            // Unlike RetrieveAllContactsFromServer, this replaces the caller's list reference
            // instead of appending to it.
            out_ContactURIList = ContactURIList;

            return true;
        }
    }
}
