/*
 * Runs one round trip through the contact plugin: it signs in with the two command-line arguments,
 * builds a card with a name, a work phone, an e-mail, an address and a category, and saves it as a
 * new contact. It then lists the contact at the last index, reads the saved contact back and
 * prints its fields, and deletes it. Each plugin call's result goes through Check, which prints a
 * failed call and makes Main stop.
 */
using System;
using GoogleContactPlugin.GoogleContactImpl;
using GoogleContactPlugin.GoogleContactInterface;
using WSBKernel;

namespace Example
{
    /// <summary>
    /// Does the card application's part: signs in, copies one card to a new contact, reads it back
    /// and deletes it.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Static so that Check can ask the same instance that made the failed call for its last
        /// error code.
        /// </summary>
        static IGoogleContactInterface s_plugin = new GoogleContactImpl();

        static int Main(string[] args)
        {
            // Exit codes are 2 for wrong usage, 1 for any failed call and 0 only when every call,
            // including the final delete, succeeds.
            if (args.Length != 2)
            {
                Console.WriteLine("usage: Example.exe ACCOUNT PASSWORD");
                return 2;
            }

            if (!Check("LogOn", s_plugin.LogOn(args[0], args[1])))
                return 1;

            string strTempURI;
            string strURI;
            // Given a value because SaveContact takes it by ref; the same variable later receives
            // the listed contact's time.
            DateTime dtUpdated = DateTime.MinValue;
            WSCard card = new WSCard();
            card.Name.AddEmpty();
            card.Name[0].FirstName = "Taro";
            card.Name[0].LastName = "Yamada";
            card.Phone.Add(new WSField(WSField.GetFieldID(WCFieldCateID.WorkPhoneCate), "+81-3-1234-5678"));
            card.EMail.Add(new WSField(WSField.GetFieldID(WCFieldCateID.EMailCate_Work), "taro@example.com"));
            WSField address = new WSField(WSField.GetFieldID(WCFieldCateID.AddressCate_Work));
            // The parts are set on the object that the field returns, and the field is added to
            // the card afterwards, with no call that writes the parts back.
            WXAddressObject parts = (WXAddressObject)address.GetBinInfo();
            parts.Street = "1-2-3 Marunouchi";
            parts.city = "Chiyoda";
            parts.state = "Tokyo";
            parts.zip = "100-0005";
            parts.country = "Japan";
            card.Address.Add(address);
            card.Category.AddCate("Customers", null);

            // The order matters: CreateContact gives a temporary URI, SetContactByCard fills that
            // contact, and SaveContact gives the final URI and update time. The || operator stops
            // at the first call that Check reports as failed.
            if (!Check("CreateContact", s_plugin.CreateContact(out strTempURI))
                || !Check("SetContactByCard", s_plugin.SetContactByCard(strTempURI, ref card))
                || !Check("SaveContact", s_plugin.SaveContact(strTempURI, out strURI, true, ref dtUpdated)))
                return 1;
            Console.WriteLine("saved: " + strURI + " at " + dtUpdated.ToString("o"));

            int nCount;
            string strListedURI;
            // Asks for the last index: a count of 3 gives index 2. The URI printed from there is
            // not compared with strURI.
            if (!Check("GetContactCount", s_plugin.GetContactCount(out nCount))
                || !Check("GetContactURIByIndex", s_plugin.GetContactURIByIndex(nCount - 1, out strListedURI, out dtUpdated)))
                return 1;
            Console.WriteLine("count: " + nCount + ", last: " + strListedURI + " at " + dtUpdated.ToString("o"));

            WSCard readCard = new WSCard();
            string strAddress;
            // Reads back through the saved URI strURI, not the temporary one, and opens it before
            // reading the card and the address field.
            if (!Check("OpenContactByURI", s_plugin.OpenContactByURI(strURI))
                || !Check("GetContactByCard", s_plugin.GetContactByCard(strURI, ref readCard))
                || !Check("GetContactStringField", s_plugin.GetContactStringField(strURI, (ulong)GoogleContact.GoogleContactFieldID.GoogleContact_Work_Address, out strAddress)))
                return 1;
            Console.WriteLine("name: " + readCard.Name[0].FirstName + " " + readCard.Name[0].LastName);
            Console.WriteLine("phone: " + readCard.Phone[0]);
            Console.WriteLine("e-mail: " + readCard.EMail[0]);
            Console.WriteLine("address: " + strAddress);
            Console.WriteLine("category: " + readCard.Category[0].Name);

            return Check("DeleteContact", s_plugin.DeleteContact(strURI)) ? 0 : 1;
        }

        /// <summary>
        /// Prints a failed call with its error code.
        /// </summary>
        static bool Check(string strCall, bool bResult)
        {
            // Returns bResult unchanged, so calls can be chained in conditions; only a failure
            // prints the call's name and the plugin's error code.
            if (!bResult)
            {
                ulong nCode;
                s_plugin.GetLastErrorCode(out nCode);
                Console.WriteLine(strCall + ": false, code " + nCode);
            }
            return bResult;
        }
    }
}
