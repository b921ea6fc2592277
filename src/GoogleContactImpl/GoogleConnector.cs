/*
 * Bundles one contacts service with a contacts query and feed made for a single mail address. It
 * hands these same instances to the other components through IGoogleConnector. Changes one
 * component makes to them, such as the remover's retrieval count, therefore reach every other
 * user.
 */
using System;
using GoogleContactPlugin.GoogleContactInterface;
using Google.GData.Contacts;
using Google.GData.Client;



namespace GoogleContactPlugin.GoogleContactImpl
{
    class GoogleConnector : IGoogleConnector
    {
        private ContactsService contactsService;
        private String strMailAddress;
        private ContactsFeed contactsfeed;
        private ContactsQuery contactsQuery;

        public GoogleConnector(ContactsService contactsService, String strMailAddress)
        {
            this.contactsService = contactsService;
            this.strMailAddress = strMailAddress;
            // The query's URI is derived from the mail address, so the connector targets that one
            // account's contacts.
            this.contactsQuery = new ContactsQuery(ContactsQuery.CreateContactsUri(strMailAddress));
            this.contactsfeed = new ContactsFeed("", contactsService);

            ((GDataRequestFactory)contactsService.RequestFactory).KeepAlive = false;
        }

        public ContactsService GetGoogleContactService()
        {
            return this.contactsService;
        }

        public String GetMailAddress()
        {
            return strMailAddress;
        }

        public ContactsFeed GetContactsFeed()
        {
            return contactsfeed;
        }

        public ContactsQuery GetContactsQuery()
        {
            return contactsQuery;
        }
    }
}
