/*
 * Sends contacts to Google. New entries are inserted into the authenticated user's contacts feed,
 * and existing entries are updated through their edit link. Each call hands the server's update
 * time back through a ref parameter. Both methods first re-query the feed and store the result,
 * and they report GData request failures as false while other exceptions reach the caller.
 */
using System;
using GoogleContactPlugin.GoogleContactInterface;
using Google.GData.Contacts;
using Google.GData.Client;
using GoogleContactPlugin.GoogleContactUtility;

namespace GoogleContactPlugin.GoogleContactImpl
{
    class GoogleContactSaver : IGoogleContactSaver
    {
        private IGoogleConnector googleConnector;
        private ContactsQuery contactsQuery;
        private ContactsFeed contactsFeed;
        private ContactsService contactsService;
        private Utility util;

        public GoogleContactSaver(IGoogleConnector googleConnector)
        {
            this.googleConnector = googleConnector;
            this.contactsFeed = this.googleConnector.GetContactsFeed();
            this.contactsService = this.googleConnector.GetGoogleContactService();
            this.contactsQuery = this.googleConnector.GetContactsQuery();
            this.util = new Utility();
        }

        public bool SaveCreatedContact(ref string strURI, ref DateTime dtupdateTime, IGoogleContact currentContact)
        {
            try
            {
                ContactsFeed contactsFeed = contactsService.Query(contactsQuery);
                this.contactsFeed = contactsFeed;

                // "default" in the contacts feed URI refers to the account the service is
                // authenticated as.
                Uri postUri = new Uri(ContactsQuery.CreateContactsUri("default"));

                ContactEntry entry = currentContact.GetContactEntry();

                this.util.DebugMessage("SaveCreatedContact: contact uri " + strURI);
                this.util.DebugMessage("SaveCreatedContact: contact temp uri " + currentContact.GetTempURI());

                // Insert returns the server's copy of the entry, which carries the newly assigned
                // edit link and update time.
                ContactEntry createdEntry = contactsService.Insert(postUri, entry);

                // strURI is overwritten with the server edit URI, so the caller receives the
                // server key in place of the value it passed in.
                strURI = createdEntry.EditUri.ToString();
                dtupdateTime = createdEntry.Updated;

                return true;
            }
            catch (GDataRequestException ex)
            {
                // Only request failures are caught.
                this.util.DebugMessage(ex.Message);
                return false;
            }
        }

        public bool SaveEditingContact(IGoogleContact currentContact, ref DateTime dtUpdateTime)
        {
            try
            {
                ContactsFeed contactsFeed = contactsService.Query(contactsQuery);
                this.contactsFeed = contactsFeed;

                Uri postUri = new Uri(ContactsQuery.CreateContactsUri("default"));
                ContactEntry entry = currentContact.GetContactEntry();
                // Update sends the entry to its own edit link, so the entry must have come from
                // the server or been inserted first.
                ContactEntry updatedEntry = contactsService.Update(entry);

                dtUpdateTime = updatedEntry.Updated;
                return true;

            }
            catch (GDataRequestException)
            {
                return false;
            }
        }
    }
}
