/*
 * A set of contacts keyed by URI that supports lookup, add, remove, wholesale replacement with a
 * new list, and count. Lookups return their match through a ref parameter.
 */
using System;
using Google.GData.Client;
using Google.GData.Contacts;

namespace GoogleContactPlugin.GoogleContactInterface
{
    internal interface IGoogleContactPool
    {
        bool FindContact(String strURI, ref IGoogleContact googleContact);

        bool AddContact(IGoogleContact googleContact);

        void RemoveContact(String strURI);

        bool ResetContactPool(System.Collections.ArrayList newContacts);

        int GetContactCount();
    }
}
