/*
 * Lists all contact URIs or fetches all contacts from the server, filling the caller's ArrayList
 * passed by ref.
 */
using Google.GData.Client;
using Google.GData.Contacts;

namespace GoogleContactPlugin.GoogleContactInterface
{
    internal interface IGoogleContactOpener
    {
        bool GetAllContactURI(ref System.Collections.ArrayList out_ContactURIList);

        bool RetrieveAllContactsFromServer(ref System.Collections.ArrayList out_ContactList);
    }
}
