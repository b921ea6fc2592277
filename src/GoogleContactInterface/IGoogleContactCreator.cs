/*
 * Creates a contact, passing back its URI and contact object through ref parameters.
 */
using System;

namespace GoogleContactPlugin.GoogleContactInterface
{
    internal interface IGoogleContactCreator
    {
        bool CreateContact(ref String strURI, ref IGoogleContact newContact);
    }
}
