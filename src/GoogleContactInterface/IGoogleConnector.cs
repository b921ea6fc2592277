/*
 * Gives components the shared contacts service, account mail address, feed and query that one
 * connection holds.
 */
using System;
using Google.GData.Client;
using Google.GData.Contacts;

namespace GoogleContactPlugin.GoogleContactInterface
{
    internal interface IGoogleConnector
    {
        ContactsService GetGoogleContactService();

        String GetMailAddress();

        ContactsFeed GetContactsFeed();

        ContactsQuery GetContactsQuery();
    }
}
