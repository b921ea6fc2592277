/*
 * Saves new or edited contacts, passing back the update time and, for new contacts, the URI.
 */
using System;

namespace GoogleContactPlugin.GoogleContactInterface
{
    internal interface IGoogleContactSaver
    {
        bool SaveCreatedContact(ref String strURI, ref DateTime dtUpdateTime, IGoogleContact currentContact);

        bool SaveEditingContact(IGoogleContact currentContact, ref DateTime dtUpdateTime);
    }
}
