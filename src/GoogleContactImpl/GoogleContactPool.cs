/*
 * Keeps an in-memory list of IGoogleContact objects and finds them by server edit URI or by temp
 * URI. A contact created locally can therefore be found both before and after it is saved.
 * RemoveContact relies on FindContact to pick the object to remove.
 */
using System;
using System.Collections.Generic;
using Google.GData.Contacts;
using Google.GData.Client;
using GoogleContactPlugin.GoogleContactInterface;
using System.Collections;

namespace GoogleContactPlugin.GoogleContactImpl
{
    class GoogleContactPool : IGoogleContactPool
    {
        /// <summary>
        /// An untyped list; FindContact casts each element, so an element of another type throws,
        /// and FindContact turns that into a false result.
        /// </summary>
        private ArrayList googleContacts;

        public GoogleContactPool()
        {
            googleContacts = new ArrayList();
        }

        public bool ResetContactPool(ArrayList newContacts)
        {
            // The pool adopts the caller's list object itself, not a copy, so later changes
            // through either reference affect both.
            googleContacts = newContacts;
            return true;
        }

        public bool AddContact(IGoogleContact googleContact)
        {
            try
            {
                googleContacts.Add(googleContact);
            }
            catch
            (Exception)
            {
                return false;
            }

            return true;
        }

        public bool FindContact(string strTargetURI, ref IGoogleContact googleContact)
        {
            try
            {
                IGoogleContact tempContact = new GoogleContact();
                string strContactURL = "";
                string strTempURI = "";

                // Scans in list order and stops at the first match, testing the edit URI before
                // the temp URI. A server-wrapped contact has a null temp URI, which passes the
                // empty-string check but never equals a non-null target; a null target throws and
                // yields false.
                for (int i = 0; i < googleContacts.Count; i++)
                {
                    tempContact = (IGoogleContact)googleContacts[i];
                    if (tempContact != null)
                    {
                        strTempURI = tempContact.GetTempURI();
                        strContactURL = tempContact.GetURI();

                        if (strContactURL != null && strTargetURI.Equals(strContactURL))
                        {
                            googleContact = tempContact;
                            return true;
                        }
                        else if (strTempURI != "" && strTargetURI.Equals(strTempURI))
                        {
                            googleContact = tempContact;
                            return true;
                        }
                    }
                }

                //finish the iteration, not found
                googleContact = null;
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        
        public void RemoveContact(string strURI)
        {
            // The initial object is overwritten by FindContact, with the match or with null when
            // nothing matches, in which case Remove looks for a null element.
            IGoogleContact googleContact = new GoogleContact();
            this.FindContact(strURI, ref googleContact);
            googleContacts.Remove(googleContact);
        }

        public int GetContactCount()
        {
            return googleContacts.Count;
        }
    }
}
