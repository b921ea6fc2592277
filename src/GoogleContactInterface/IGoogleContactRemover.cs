/*
 * Deletes one contact by URI; GoogleContactRemover implements it.
 */
using System;

namespace GoogleContactPlugin.GoogleContactInterface
{
    internal interface IGoogleContactRemover
    {
        bool RemoveContact(String strURI);
    }
}
