/*
 * One contact's server URI, temporary URI and entry data, plus whether it was created but not yet
 * saved.
 */
using Google.GData.Client;
using Google.GData.Contacts;
using Google.GData.Extensions;


namespace GoogleContactPlugin.GoogleContactInterface
{
    public interface IGoogleContact
    {
        string GetURI();
        string GetTempURI();
        ContactEntry GetContactEntry();
        bool IsContactCreatedButNotSaved();
    }
}
