/*
 * Keeps Google contact entries opened for editing in a pool keyed by URI, and moves data between
 * them and business-card records or single fields named by numeric field ids. A caller first
 * registers an entry with AddEditingContact. Most public methods then look it up by URI, return
 * false when it is not pooled, and edit the returned ContactEntry in place, leaving the save to
 * the caller. GetContactByCard and SetContactByCard copy a whole card in each direction, while the
 * SetGoogleContactField and GetGoogleContactField overloads handle one field per call. Card images
 * are album photos reached after LoginPicasa: their album and photo ids are packed into a "[ciid]"
 * extended property, and their links sit in website entries labelled with "[fci]" or "[rci]".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GoogleContactPlugin.GoogleContactInterface;

// To access the Google Data API client library
using Google.GData.Client;
using Google.GData.Contacts;
using Google.GData.Extensions;
using Google.Contacts;
using System.IO;
using Google.GData.Photos;
using System.Drawing;
using System.Threading;
using WSBKernel;

namespace GoogleContactPlugin.GoogleContactImpl
{
    using GoogleContactFieldID = GoogleContact.GoogleContactFieldID;
    using GoogleContactShareFieldID = GoogleContact.GoogleContactShareFieldID;

    /// <summary>
    /// Implements IGoogleContactEditor. Its only state is the pool of opened contacts, the utility
    /// used for debug output and the album helper, and no method here takes a lock around them.
    /// </summary>
    class GoogleContactEditor : IGoogleContactEditor
    {
        // Access the contact
        private IGoogleContactPool openedContacts ;
        /// <summary>
        /// Used in this class only for DebugMessage calls. Several of those calls put field values
        /// and contact URIs into the message text.
        /// </summary>
        private GoogleContactUtility.Utility util;

        /// <summary>
        /// Null until LoginPicasa creates it. While it is null, UpdateCardImage and the picture
        /// case of SetGoogleContactField return false, and the image reads in GetCardImage and
        /// GetGoogleContactField skip the download, so card images need a login first.
        /// </summary>
        private PicasaAlbum m_album;

        /// <summary>
        /// Creates the pool and the utility. No album helper exists until LoginPicasa, so a fresh
        /// editor can read and write fields but not card images.
        /// </summary>
        public GoogleContactEditor()
        {
            openedContacts = new GoogleContactPool();
            util = new GoogleContactUtility.Utility();
        }

        /// <summary>
        /// Registers an entry so the URI-based methods can find it later. The pool's own result is
        /// not checked, and true is returned in every case.
        /// </summary>
        public bool AddEditingContact(IGoogleContact editingContact)
        {
            openedContacts.AddContact(editingContact);
            return true;
        }

        /// <summary>
        /// Opens the album helper with the given account credentials and a fixed album title
        /// string, and returns Open's result unchanged. The password is passed straight through and
        /// is not kept by this class.
        /// </summary>
        public bool LoginPicasa(string strUserID, string strPassword)
        {
            // The helper is created on the first call only. Later calls reuse the same object and
            // call Open on it again.
            if (m_album == null)
                m_album = new PicasaAlbum();

            return m_album.Open(strUserID, strPassword, "Worldcard BussCard");
        }

        /// <summary>
        /// Sends a local file as the contact's photo when googleFieldID is the front-picture id.
        /// Any other id sends nothing and still returns true, so false comes back only when strURI
        /// is not in the pool. The upload goes through contactsService, and exceptions from opening
        /// the file or from sending are not caught here.
        /// </summary>
        public bool SetContactPhotoField(ContactsService contactsService, string strURI, UInt64 googleFieldID, string stfFileName)
        {
            // Passed by ref so the pool can hand back the stored contact. On a miss the method
            // returns before this placeholder is used. The same lookup pattern opens most public
            // methods below.
            IGoogleContact editingContact = new GoogleContact();

            if (openedContacts.FindContact(strURI, ref editingContact) == false)
                return false;
            else
            {
                ContactEntry contactEntry = editingContact.GetContactEntry();
                if (googleFieldID == (UInt64)GoogleContactFieldID.GoogleContact_PIC_ID_FRONT)
                {
                    // The target is the pooled entry's photo link, and the Update request type
                    // asks the service to replace the photo found there.
                    Uri photoUri = contactEntry.PhotoUri;
                    GDataRequestType type = GDataRequestType.Update;
                    // The using block closes the file whether or not StreamSend throws. The
                    // content type is fixed at image/jpeg, so the file carries that label whatever
                    // its actual format, and the file name is passed as the last argument.
                    using (Stream photoStream = File.OpenRead(stfFileName))
                        contactsService.StreamSend(photoUri, photoStream, type, "image/jpeg", stfFileName);
                }            
                return true;
            }

        }
        /// <summary>
        /// Copies the pooled entry into rCard: name, work organizations, phones, web sites,
        /// e-mails, IM accounts, postal addresses, nickname, note, group categories, and the front
        /// and back card images. Repeated card fields are reused slot by slot and new ones are
        /// appended, so a card that already holds more entries than the contact keeps its extra
        /// ones. Categories, by contrast, are cleared and rebuilt. rGroup must hold the account's
        /// group feed, because memberships become categories by matching their hrefs against its
        /// group ids. Returns false only for an unpooled URI.
        /// </summary>
        public bool GetContactByCard(string strURI, ref WSCard rCard, ref Feed<Group> rGroup)
        {
            IGoogleContact editingContact = new GoogleContact();

            if (openedContacts.FindContact(strURI, ref editingContact) == false)
                return false;
            else
            {
                ContactEntry contactEntry = editingContact.GetContactEntry();

                // A contact without a name element leaves the card's name fields as they were
                // instead of blanking them.
                if (contactEntry.Name != null)
                {
                    // Index 0 is written below, so an empty name list first gets one empty entry.
                    // A card that already has a name keeps its list length.
                    if (rCard.Name.Count == 0)
                        rCard.Name.AddEmpty();
                    rCard.Name[0].FirstName = contactEntry.Name.GivenName;
                    rCard.Name[0].FirstNamePhonetic = contactEntry.Name.GivenNamePhonetics;
                    rCard.Name[0].LastName = contactEntry.Name.FamilyName; 
                    rCard.Name[0].LastNamePhonetic = contactEntry.Name.FamilyNamePhonetics; 
                    rCard.Name[0].Prefix = contactEntry.Name.NamePrefix;
                    rCard.Name[0].Suffix = contactEntry.Name.NameSuffix;
                    rCard.Name[0].MiddleName = contactEntry.Name.AdditionalName;
                }


                // Positions follow the entry's own organization list. An organization with another
                // Rel is skipped but still uses up its index i, so a work organization at index 1
                // is written through GetandInsert(1) even when index 0 was skipped.
                for (int i = 0; i < contactEntry.Organizations.Count; i++)
                {
                    Organization org = contactEntry.Organizations[i];
                    if (org != null)
                    {
                        if (org.Rel == "http://schemas.google.com/g/2005#work")
                        {
                            WSOrgianGroup orgGroup = null;
                            if (i >= rCard.Organization.Count)
                            {
                                int nIdx = rCard.Organization.AddEmpty();
                                if (nIdx >= 0)
                                    orgGroup = rCard.Organization[nIdx];
                            }
                            else
                                orgGroup = rCard.Organization[i];

                            // The group filled in is the one GetandInsert returns for position i.
                            // Department, company and position are copied from the organization's
                            // Department, Name and Title, nulls included.
                            orgGroup = rCard.Organization.GetandInsert(i);
                            if (orgGroup != null)
                            {
                                orgGroup.Department = org.Department;
                                orgGroup.Company = org.Name;
                                orgGroup.Position = org.Title;
                            }
                        }
                    }
                }

                // Counts only phones whose Rel maps to a card category, so card phone slots fill
                // from 0 without gaps. For entry phones with Rels [work, assistant, mobile], the
                // work number goes to card slot 0, the mobile number to slot 1, and the assistant
                // number is dropped.
                int nEntryIdx = 0;
                foreach (PhoneNumber pNum in contactEntry.Phonenumbers)
                {
                    WCFieldCateID fieldID = WCFieldCateID.Null;
                    // A Rel outside these eight values, null included, matches no case and leaves
                    // fieldID at Null, so the phone is skipped without using a slot.
                    switch (pNum.Rel)
                    {
                        case "http://schemas.google.com/g/2005#work":
                            fieldID = WCFieldCateID.WorkPhoneCate;
                            break;

                        case "http://schemas.google.com/g/2005#work_fax":
                            fieldID = WCFieldCateID.WofkFaxCate;
                            break;

                        case "http://schemas.google.com/g/2005#mobile":
                            fieldID = WCFieldCateID.MobilePhoneCate;
                            break;

                        case "http://schemas.google.com/g/2005#pager":
                            fieldID = WCFieldCateID.PagerCate;
                            break;

                        case "http://schemas.google.com/g/2005#company_main":
                            fieldID = WCFieldCateID.CompanyPhoneCate;
                            break;

                        case "http://schemas.google.com/g/2005#other":
                            fieldID = WCFieldCateID.CustomPhoneCate;
                            break;

                        case "http://schemas.google.com/g/2005#home":
                            fieldID = WCFieldCateID.HomePhoneCate;
                            break;

                        case "http://schemas.google.com/g/2005#home_fax":
                            fieldID = WCFieldCateID.HomeFaxCate;
                            break;
                    }

                    // A mapped phone without a value is skipped as well and does not advance
                    // nEntryIdx.
                    if (fieldID != WCFieldCateID.Null && pNum.Value != null)
                    {
                        // A null from the indexer is taken to mean the card has no field at this
                        // slot yet, so a new field is appended. Otherwise the existing field is
                        // re-typed to the new category and its value replaced.
                        WSField wsField = rCard.Phone[nEntryIdx];
                        if (wsField != null)
                        {
                            wsField.ChangeFieldID(WSField.GetFieldID(fieldID));
                            wsField.SetValue(pNum.Value);
                        }
                        else
                        {
                            WSField wsFieldNew = new WSField(WSField.GetFieldID(fieldID), pNum.Value);
                            rCard.Phone.Add(wsFieldNew);
                        }
                        
                        nEntryIdx++;
                    }

                }

                // Each list restarts its own counter, so web slots begin at card index 0 whatever
                // the phone loop did.
                nEntryIdx = 0;
                foreach (Website web in contactEntry.Websites)
                {
                    WCFieldCateID fieldID = WCFieldCateID.Null;
                    // Web site Rels here are the short words home, work and other, not schema
                    // URIs. Sites with Rels such as home-page, blog, profile or ftp, which other
                    // methods in this class write, match no case and are skipped.
                    string strCate =  web.Rel;

                    // Card-image links added by UpdateCardImage are created with a label and a
                    // link but without setting Rel. A null Rel leaves fieldID at Null, so those
                    // links do not reach the card's web list.
                    if (strCate != null)
                    {
                        switch (strCate)
                        {
                            case "home":
                                fieldID = WCFieldCateID.WebCate_Home;
                                break;

                            case "work":
                                fieldID = WCFieldCateID.WebCate_Work;
                                break;

                            case "other":
                                fieldID = WCFieldCateID.WebCate_Other;
                                break;
                        }
                    }

                    // A site needs both a mapped category and a non-null link before it takes a
                    // slot.
                    if (fieldID != WCFieldCateID.Null && web.Href != null)
                    {
                        WSField wsField = rCard.Web[nEntryIdx];
                        if (wsField != null)
                        {
                            wsField.ChangeFieldID(WSField.GetFieldID(fieldID));
                            wsField.SetValue(web.Href);
                        }
                        else
                        {
                            WSField wsFieldNew = new WSField(WSField.GetFieldID(fieldID), web.Href);
                            rCard.Web.Add(wsFieldNew);
                        }
                        nEntryIdx++;
                    }

                }

                nEntryIdx = 0;
                // E-mails use the full schema URIs for home, work and other. Any other Rel, or
                // none, skips the address without using a slot.
                foreach (EMail email in contactEntry.Emails)
                {
                    WCFieldCateID fieldID = WCFieldCateID.Null;
                    string strCate = email.Rel;
                    if (strCate != null)
                    {
                        switch (strCate)
                        {
                            case "http://schemas.google.com/g/2005#home":
                                fieldID = WCFieldCateID.EMailCate_Home;
                                break;

                            case "http://schemas.google.com/g/2005#work":
                                fieldID = WCFieldCateID.EMailCate_Work;
                                break;

                            case "http://schemas.google.com/g/2005#other":
                                fieldID = WCFieldCateID.EMailCate_Other;
                                break;
                        }
                    }
                    // The category is tested first and the address second, and only an e-mail
                    // passing both advances nEntryIdx.
                    if (fieldID != WCFieldCateID.Null)
                    {
                        if (email.Address != null)
                        {
                            WSField wsField = rCard.EMail[nEntryIdx];
                            if (wsField != null)
                            {
                                wsField.ChangeFieldID(WSField.GetFieldID(fieldID));
                                wsField.SetValue(email.Address);
                            }
                            else
                            {
                                WSField wsFieldNew = new WSField(WSField.GetFieldID(fieldID), email.Address);
                                rCard.EMail.Add(wsFieldNew);
                            }
                            nEntryIdx++;
                        }
                    }
                }

                nEntryIdx = 0;
                // IM accounts are classified by Protocol, not Rel. Seven protocols are mapped;
                // others, AIM among them, are skipped, even though SetGoogleContactField can write
                // an AIM account.
                foreach (IMAddress ims in contactEntry.IMs)
                {
                    WCFieldCateID fieldID = WCFieldCateID.Null;
                    string strProtocol = ims.Protocol;
                    // A null Protocol matches no case, so such an entry is skipped.
                    switch (strProtocol)
                    {
                        case "http://schemas.google.com/g/2005#MSN":
                            fieldID = WCFieldCateID.MSNCate;
                            break;

                        case "http://schemas.google.com/g/2005#SKYPE":
                            fieldID = WCFieldCateID.SkypeCate;
                            break;

                        case "http://schemas.google.com/g/2005#QQ":
                            fieldID = WCFieldCateID.QQCate;
                            break;

                        case "http://schemas.google.com/g/2005#ICQ":
                            fieldID = WCFieldCateID.ICQate;
                            break;

                        case "http://schemas.google.com/g/2005#YAHOO":
                            fieldID = WCFieldCateID.YahooCate;
                            break;

                        case "http://schemas.google.com/g/2005#JABBER":
                            fieldID = WCFieldCateID.JabberCate;
                            break;

                        case "http://schemas.google.com/g/2005#GOOGLE_TALK":
                            fieldID = WCFieldCateID.GoogleTalkCate;
                            break;
                    }

                    if (fieldID != WCFieldCateID.Null)
                    {
                        // Only accounts with a value take a card slot. The value read is the
                        // IMAddress Value property.
                        if (ims.Value != null)
                        {
                            WSField wsField = rCard.Ims[nEntryIdx];
                            if (wsField != null)
                            {
                                wsField.ChangeFieldID(WSField.GetFieldID(fieldID));
                                wsField.SetValue(ims.Value);
                            }
                            else
                            {
                                WSField wsFieldNew = new WSField(WSField.GetFieldID(fieldID), ims.Value);
                                rCard.Ims.Add(wsFieldNew);
                            }
                            nEntryIdx++;
                        }
                    }
                }

                nEntryIdx = 0;
                // Addresses are written into the structured address object that each card address
                // field carries, reached through GetBinInfo and cast to WXAddressObject. A field
                // holding some other object there would throw InvalidCastException.
                foreach (StructuredPostalAddress addr in contactEntry.PostalAddresses)
                {


                    // Same Rel mapping as e-mails: the home, work and other schema URIs, with
                    // anything else skipped.
                    WCFieldCateID fieldID = WCFieldCateID.Null;
                    string strCate = addr.Rel;
                    if (strCate != null)
                    {
                        switch (strCate)
                        {
                            case "http://schemas.google.com/g/2005#home":
                                fieldID = WCFieldCateID.AddressCate_Home;
                                break;

                            case "http://schemas.google.com/g/2005#work":
                                fieldID = WCFieldCateID.AddressCate_Work;
                                break;

                            case "http://schemas.google.com/g/2005#other":
                                fieldID = WCFieldCateID.AddressCate_Other;
                                break;
                        }
                    }
                    // Unlike phones and e-mails, an address takes a slot even when all of its
                    // parts are null.
                    if (fieldID != WCFieldCateID.Null)
                    {
                        // An existing slot is re-typed and its five parts overwritten, nulls
                        // included, so a part the entry lacks is cleared on the card. Region goes
                        // to state, postcode to zip and country to strCountry.
                        WSField wsField = rCard.Address[nEntryIdx];
                        if (wsField != null)
                        {
                            wsField.ChangeFieldID(WSField.GetFieldID(fieldID));
                            ((WXAddressObject)wsField.GetBinInfo()).city= addr.City;
                            ((WXAddressObject)wsField.GetBinInfo()).Street = addr.Street; 
                            ((WXAddressObject)wsField.GetBinInfo()).state = addr.Region;
                            ((WXAddressObject)wsField.GetBinInfo()).zip = addr.Postcode;
                            ((WXAddressObject)wsField.GetBinInfo()).strCountry = addr.Country;   
                        }
                        else
                        {
                            // The new field is made with only its id. The code then relies on
                            // GetBinInfo returning an address object for it before the parts are
                            // set and the field is appended.
                            WSField wsFieldNew = new WSField(WSField.GetFieldID(fieldID));
                            ((WXAddressObject)wsFieldNew.GetBinInfo()).city = addr.City;
                            ((WXAddressObject)wsFieldNew.GetBinInfo()).Street = addr.Street;
                            ((WXAddressObject)wsFieldNew.GetBinInfo()).state = addr.Region;
                            ((WXAddressObject)wsFieldNew.GetBinInfo()).zip = addr.Postcode;
                            ((WXAddressObject)wsFieldNew.GetBinInfo()).strCountry = addr.Country;   
                            rCard.Address.Add(wsFieldNew);
                        }
                        nEntryIdx++;
                    }
                }

                // The entry's nickname, possibly null, is passed to the card's nickname list under
                // the NICK_NAME key.
                rCard.NickName.SetFieldString(WSCard.NICK_NAME, contactEntry.Nickname);

                // A missing content element gives an empty note rather than null.
                if (contactEntry.Content != null)
                {
                    rCard.Note = contactEntry.Content.Content;
                }
                else
                    rCard.Note = "";

                // Unlike the lists above, categories are rebuilt from nothing, so a group the
                // contact has left disappears from the card.
                rCard.Category.RemoveAll();
                // Each membership href is looked up among rGroup's entries by group id. A
                // membership whose group is not in the feed adds no category.
                foreach (GroupMembership gm in contactEntry.GroupMembership)
                {
                    string strGroup = null;
                    string strCateName = null;
                    // The first group with a matching id wins. Both its title and its system-group
                    // name are kept for the choice below.
                    foreach (Google.Contacts.Group group in rGroup.Entries)
                    {
                        if (gm.HRef == group.Id)
                        {
                            strGroup = group.Title;
                            strCateName = group.SystemGroup;
                            break;
                        }
                    }
                    // A system group is mapped by its system name to one of four special
                    // categories and stored by that category's id, not its title. Any other system
                    // name adds nothing and does not fall back to the title. Groups without a
                    // system name are added by title in the else branch.
                    if (strCateName != null)
                    {
                        WCSpecCate specCate = WCSpecCate.Null;
                        switch (strCateName)
                        {
                            case "Coworkers":
                                specCate = WCSpecCate.Coworkers;
                                break;

                            case "Family":
                                specCate = WCSpecCate.Family;
                                break;

                            case "Friends":
                                specCate = WCSpecCate.Friend;
                                break;

                            case "Contacts":
                                specCate = WCSpecCate.Client;
                                break;
                        }

                        if (specCate != WCSpecCate.Null)
                        {
                            // ToSpecString turns the special category into the id string the card
                            // stores for it.
                            string strCateID = WCSQLDB.WCSpecCategory.ToSpecString(specCate);
                            // The cast makes the null first argument bind to a string parameter of
                            // AddCate. The category is added with null first and the special id
                            // second.
                            rCard.Category.AddCate((string)null, strCateID);
                        }
                  
                    }
                    else if (strGroup != null)
                    {
                        // A user group becomes a category whose second argument is the group
                        // title.
                        rCard.Category.AddCate((string)null, strGroup);
                    }
                }

                // The front image comes first. GetCardImage downloads it to a new file and returns
                // the path; a failed or skipped download leaves the path null and the card's front
                // image unchanged.
                string strImageFile = null;
                GetCardImage(true, contactEntry, ref strImageFile);
                if (strImageFile != null && strImageFile.Length > 0)
                {
                    rCard.UpdateImage(strImageFile, WSCard.CardImageType.FrontImage);
                }
                // The path is reset before the back image. Without this, a front path from the
                // first call would be applied as the back image whenever the second call finds
                // nothing.
                strImageFile = null;
                GetCardImage(false, contactEntry, ref strImageFile);
                if (strImageFile != null && strImageFile.Length > 0)
                {
                    rCard.UpdateImage(strImageFile, WSCard.CardImageType.BackImage);
                }
                return true;
            }
        }

        /// <summary>
        /// Copies a card into the pooled entry, the reverse of GetContactByCard, editing the entry
        /// in place without saving it. Repeated lists are written slot by slot over the entry's
        /// existing items, and the rest are appended. Items already on the entry beyond the last
        /// written slot are left as they are. Group memberships are rebuilt. A category naming no
        /// existing group makes a new group on the server and reloads rGroup, which is why rGroup
        /// and rContactRequest are ref parameters. Card images are uploaded or removed last.
        /// </summary>
        public bool SetContactByCard(string strURI, ref WSCard rCard, ref Feed<Group> rGroup, ref ContactsRequest rContactRequest)
        {
            IGoogleContact editingContact = new GoogleContact();

            if (openedContacts.FindContact(strURI, ref editingContact) == false)
                return false;
            else
            {
                ContactEntry contactEntry = editingContact.GetContactEntry();

                // The name block runs only when rCard.Count is above zero, and it then reads
                // Name[0] directly. A missing name element is created first so the part setters
                // have an object to write into.
                if (rCard.Count > 0)
                {
                    if (contactEntry.Name == null)
                    {
                        contactEntry.Name = new Google.GData.Extensions.Name();
                    }
                    // Family, given and middle names are copied only when non-empty, so a blank
                    // card part keeps the contact's value, and each phonetic part moves together
                    // with its name. Full name, prefix and suffix are copied as they are, so
                    // blanks there do overwrite.
                    if (rCard.Name[0].LastName.Length > 0)
                    {
                        contactEntry.Name.FamilyName = rCard.Name[0].LastName;
                        contactEntry.Name.FamilyNamePhonetics = rCard.Name[0].LastNamePhonetic;
                    }

                    if (rCard.Name[0].FirstName.Length > 0)
                    {
                        contactEntry.Name.GivenName = rCard.Name[0].FirstName;
                        contactEntry.Name.GivenNamePhonetics = rCard.Name[0].FirstNamePhonetic;
                    }

                    if (rCard.Name[0].MiddleName.Length > 0)
                    {
                        contactEntry.Name.AdditionalName = rCard.Name[0].MiddleName;
                    }

                    contactEntry.Name.FullName = rCard.Name[0].Name;
                    contactEntry.Name.NamePrefix = rCard.Name[0].Prefix;
                    contactEntry.Name.NameSuffix = rCard.Name[0].Suffix;
                }

                // Card organizations map to entry organizations by position. Reused entries keep
                // their Rel, while entries appended past the end get the work Rel, which
                // GetContactByCard reads back.
                for (int i = 0; i < rCard.Organization.Count; i++)
                {
                    Organization org = null;
                    if (i >= contactEntry.Organizations.Count)
                    {
                        org = new Google.GData.Extensions.Organization();
                        org.Rel = "http://schemas.google.com/g/2005#work";
                        // The index Add returns is used to fetch the stored organization. A
                        // negative index leaves org null, and that card organization is not
                        // written.
                        int n = contactEntry.Organizations.Add(org);
                        if (n >= 0)
                            org = contactEntry.Organizations[n];
                        else
                            org = null;
                    }
                    else
                        org = contactEntry.Organizations[i];

                    if (org != null)
                    {
                        org.Department = rCard.Organization[i].Department;
                        org.Title = rCard.Organization[i].Position;
                        org.Name = rCard.Organization[i].Company;
                    }
                }

                // nEntryIdx counts only phones that map to a relation, so contact slots stay
                // densely filled. For example, card phones [mobile, home, work] fill slots 0 and
                // 1.
                int nEntryIdx = 0;
                for (int i = 0; i < rCard.Phone.Count; i++)
                {
                    string strCate = null;
                    // Home, office and personal phone categories reach cases that set nothing, and
                    // categories without a case do the same. Those card phones are therefore not
                    // written to the contact and take no slot.
                    switch (rCard.Phone[i].CateID)
                    {
                        case WCFieldCateID.MobilePhoneCate:
                            strCate = "http://schemas.google.com/g/2005#mobile";
                            break;

                        case WCFieldCateID.PagerCate:
                            strCate = "http://schemas.google.com/g/2005#pager";
                            break;

                        case WCFieldCateID.HomeFaxCate:
                            strCate = "http://schemas.google.com/g/2005#home_fax";
                            break;

                        case WCFieldCateID.WofkFaxCate:
                            strCate = "http://schemas.google.com/g/2005#work_fax";
                            break;
             
                        case WCFieldCateID.WorkPhoneCate:
                            strCate = "http://schemas.google.com/g/2005#work";
                            break;

                        case WCFieldCateID.CompanyPhoneCate:
                            strCate = "http://schemas.google.com/g/2005#company_main";
                            break;

                        case WCFieldCateID.CustomPhoneCate:
                            strCate = "http://schemas.google.com/g/2005#other";
                            break;

                        case WCFieldCateID.HomePhoneCate:
                            break;

                        case WCFieldCateID.OfficePhoneCate:
                            break;

                        case WCFieldCateID.PersonalPhoneCate:
                            break;
                    }

                    if (strCate != null)
                    {
                        PhoneNumber pNum;
                        // Slots already on the entry are overwritten in order, Rel and value
                        // alike, so an existing entry phone can change its type. The value is the
                        // card field's ToString text.
                        if (nEntryIdx < contactEntry.Phonenumbers.Count)
                        {
                            pNum = contactEntry.Phonenumbers[nEntryIdx];
                            pNum.Rel = strCate;
                            pNum.Value = rCard.Phone[i].ToString();
                        }
                        else
                        {
                            // Past the end of the entry's list, a new phone is appended with the
                            // same Rel and text.
                            pNum = new PhoneNumber(rCard.Phone[i].ToString());
                            pNum.Rel = strCate;
                            contactEntry.Phonenumbers.Add(pNum);
                        }
                        nEntryIdx++;
                    }
                }

                nEntryIdx = 0;
                // Web Rels written here are the short words home, work, other, blog, home-page and
                // profile. GetContactByCard maps back only the first three.
                for (var i = 0; i < rCard.Web.Count; i++)
                {
                    string strCate = null;
                    switch (rCard.Web[i].CateID)
                    {
                        case WCFieldCateID.WebCate_Home:
                            strCate = "home";
                            break;

                        case WCFieldCateID.WebCate_Work:
                            strCate = "work";
                            break;

                        case WCFieldCateID.WebCate_Other:
                            strCate = "other";
                            break;

                        case WCFieldCateID.BlogWeb:
                            strCate = "blog";
                            break;

                        case WCFieldCateID.HomePage:
                            strCate = "home-page";
                            break;

                        case WCFieldCateID.Profile:
                            strCate = "profile";
                            break;
                    }

                    if (strCate != null)
                    {
                        Website web;
                        // Slots are counted over every website on the entry, labelled card-image
                        // links included, because reuse goes purely by position.
                        if (nEntryIdx < contactEntry.Websites.Count)
                        {
                            web = contactEntry.Websites[nEntryIdx];
                            web.Rel = strCate;
                            web.Href = rCard.Web[i].ToString();
                        }
                        else
                        {
                            web = new Website();
                            web.Rel = strCate;
                            web.Href = rCard.Web[i].ToString();
                            contactEntry.Websites.Add(web);
                        }
                        nEntryIdx++;
                    }
                }

                nEntryIdx = 0;
                // E-mails are written with the same three schema URIs that GetContactByCard reads,
                // reusing entry slots in order and appending the rest.
                for (var i = 0; i < rCard.EMail.Count; i++)
                {
                    string strCate = null;
                    switch (rCard.EMail[i].CateID)
                    {
                        case WCFieldCateID.EMailCate_Home:
                            strCate = "http://schemas.google.com/g/2005#home";
                            break;

                        case WCFieldCateID.EMailCate_Work:
                            strCate = "http://schemas.google.com/g/2005#work";
                            break;

                        case WCFieldCateID.EMailCate_Other:
                            strCate = "http://schemas.google.com/g/2005#other";
                            break;
                    }

                    if (strCate != null)
                    {
                        EMail email;
                        // A reused e-mail slot keeps its other attributes, such as the primary
                        // flag; only Rel and address change.
                        if (nEntryIdx < contactEntry.Emails.Count)
                        {
                            email = contactEntry.Emails[nEntryIdx];
                            email.Rel = strCate;
                            email.Address = rCard.EMail[i].ToString();
                        }
                        else
                        {
                            email = new EMail(rCard.EMail[i].ToString());
                            email.Rel = strCate;
                            contactEntry.Emails.Add(email);
                        }
                        nEntryIdx++;
                    }
                }

                nEntryIdx = 0;
                // IM accounts are matched to entry slots by position. Each is written with the
                // card's protocol URI and a fixed other Rel, and GetContactByCard classifies them
                // by that protocol.
                for (var i = 0; i < rCard.Ims.Count; i++)
                {
                    string strCate = null;
                    switch (rCard.Ims[i].CateID)
                    {
                        case WCFieldCateID.MSNCate:
                            strCate = "http://schemas.google.com/g/2005#MSN";
                            break;

                        case WCFieldCateID.SkypeCate:
                            strCate = "http://schemas.google.com/g/2005#SKYPE";
                            break;

                        case WCFieldCateID.QQCate:
                            strCate = "http://schemas.google.com/g/2005#QQ";
                            break;

                        case WCFieldCateID.ICQate:
                            strCate = "http://schemas.google.com/g/2005#ICQ";
                            break;

                        case WCFieldCateID.YahooCate:
                            strCate = "http://schemas.google.com/g/2005#YAHOO";
                            break;

                        case WCFieldCateID.JabberCate:
                            strCate = "http://schemas.google.com/g/2005#JABBER";
                            break;

                        case WCFieldCateID.GoogleTalkCate:
                            strCate = "http://schemas.google.com/g/2005#GOOGLE_TALK";
                            break;
                    }

                    if (strCate != null)
                    {
                        IMAddress im;
                        if (nEntryIdx < contactEntry.IMs.Count)
                        {
                            im = contactEntry.IMs[nEntryIdx];
                            im.Protocol = strCate;
                            im.Rel = "http://schemas.google.com/g/2005#other";
                            im.Value = rCard.Ims[i].ToString();
                        }
                        else
                        {
                            im = new IMAddress(rCard.Ims[i].ToString());
                            im.Protocol = strCate;
                            im.Rel = "http://schemas.google.com/g/2005#other";
                            contactEntry.IMs.Add(im);
                        }
                        nEntryIdx++;
                    }
                }

                nEntryIdx = 0;
                // Addresses take their five parts from the card field's address object and
                // FormattedAddress from the card field's ToString text, so both the structured and
                // the formatted form are set.
                for (var i = 0; i < rCard.Address.Count; i++)
                {
                    string strCate = null;
                    switch (rCard.Address[i].CateID)
                    {
                        case WCFieldCateID.AddressCate_Home:
                            strCate = "http://schemas.google.com/g/2005#home";
                            break;

                        case WCFieldCateID.AddressCate_Work:
                            strCate = "http://schemas.google.com/g/2005#work";
                            break;

                        case WCFieldCateID.AddressCate_Other:
                            strCate = "http://schemas.google.com/g/2005#other";
                            break;
                    }

                    if (strCate != null)
                    {
                        StructuredPostalAddress addr;
                        // Existing slots are overwritten in order. Appended addresses get the same
                        // parts, with the Rel set last.
                        if (nEntryIdx < contactEntry.PostalAddresses.Count)
                        {
                            addr = contactEntry.PostalAddresses[nEntryIdx];
                            addr.Rel = strCate;
                            addr.Street = ((WXAddressObject)rCard.Address[i].GetBinInfo()).Street;
                            addr.City = ((WXAddressObject)rCard.Address[i].GetBinInfo()).city;
                            addr.Region = ((WXAddressObject)rCard.Address[i].GetBinInfo()).state;
                            addr.Postcode = ((WXAddressObject)rCard.Address[i].GetBinInfo()).zip;
                            addr.Country = ((WXAddressObject)rCard.Address[i].GetBinInfo()).country;
                            addr.FormattedAddress= ((object)rCard.Address[i]).ToString();
 
                        }
                        else
                        {

                            addr = new StructuredPostalAddress();
                            addr.Street = ((WXAddressObject)rCard.Address[i].GetBinInfo()).Street;
                            addr.City = ((WXAddressObject)rCard.Address[i].GetBinInfo()).city;
                            addr.Region = ((WXAddressObject)rCard.Address[i].GetBinInfo()).state;
                            addr.Postcode = ((WXAddressObject)rCard.Address[i].GetBinInfo()).zip;
                            addr.Country = ((WXAddressObject)rCard.Address[i].GetBinInfo()).country;
                            addr.FormattedAddress = ((object)rCard.Address[i]).ToString();
                            addr.Rel = strCate;
                            contactEntry.PostalAddresses.Add(addr);
                        }
                        nEntryIdx++;
                    }
                }

                // The first card nickname is used, and a card with none clears the contact's
                // nickname.
                if (rCard.NickName.Count > 0)
                {
                    contactEntry.Nickname = rCard.NickName[0].ToString();
                }
                else
                    contactEntry.Nickname = null;

                // An empty card note blanks the text of an existing content element but keeps the
                // element. A non-empty note creates the element when it is missing.
                if (rCard.Note.Length > 0)
                {
                    if (contactEntry.Content == null)
                    {
                        AtomContent content = new AtomContent();
                        content.Content = rCard.Note;
                        contactEntry.Content = content;
                    }
                    else
                    {
                        contactEntry.Content.Content = rCard.Note;
                    }
                }
                else
                {
                    if (contactEntry.Content != null)
                    {
                        contactEntry.Content.Content = null;
                    }
                }

                // Memberships are cleared and rebuilt from the card's categories, so a group the
                // card does not list is dropped from the contact.
                contactEntry.GroupMembership.Clear();
                for (int i = 0; i < rCard.Category.Count; i++)
                {
                    CateItem item = rCard.Category[i];
                    // ToSpecCate turns the category id into a special-category number, which is
                    // cast to WCSpecCate for the switch below. Values with no case leave
                    // strCateName null and are treated as user categories.
                    UInt64 iID =  WCSQLDB.WCSpecCategory.ToSpecCate(item.ID);

                    WCSpecCate wsCate = (WCSpecCate)iID;
                    string strCateName = null;
                    // bSkip marks categories that must produce no membership at all.
                    bool bSkip = false;
                    switch (wsCate)
                    {
                        case WCSpecCate.Coworkers:
                            strCateName = "Coworkers";
                            break;

                        case WCSpecCate.Family:
                            strCateName = "Family";
                            break;

                        case WCSpecCate.Friend:
                            strCateName = "Friends";
                            break;

                        case WCSpecCate.Client:
                            strCateName = "Contacts";
                            break;

                        // An Untouch category is skipped before any group lookup.
                        case WCSpecCate.Untouch:
                            bSkip = true;
                            break;
                    }

                    if (bSkip == true)
                    {
                        continue;
                    }

                    // A non-null name here means one of the four system categories. It is matched
                    // by system-group name rather than by title.
                    if (strCateName != null)
                    {
                        string strGID = null;

                        // The first group in rGroup whose SystemGroup equals the name supplies the
                        // id. If the feed has no such group, the category adds no membership.
                        foreach (Google.Contacts.Group group in rGroup.Entries)
                        {
                            if (group.SystemGroup == strCateName)
                            {
                                strGID = group.Id;
                                break;
                            }
                        }
                        if (strGID != null)
                        {
                            GroupMembership gm = new GroupMembership();
                            gm.HRef = strGID;
                            contactEntry.GroupMembership.Add(gm);
                        }
                    }
                    else
                    {

                        //Set Category;
                        string strGroupID = null;
                        // Any other category is a user category, matched by exact title against
                        // the feed; a match adds a membership to that group.
                        foreach (Google.Contacts.Group group in rGroup.Entries)
                        {
                            if (group.Title == item.Name)
                            {
                                strGroupID = group.Id;
                                break;
                            }
                        }
                        if (strGroupID != null)
                        {
                            GroupMembership gm = new GroupMembership();
                            gm.HRef = strGroupID;
                            contactEntry.GroupMembership.Add(gm);
                        }
                        else
                        {
                            // With no matching title, a new group is created on the server through
                            // rContactRequest, posted to the default user's group feed, titled
                            // with the category name and given an extended property named after
                            // the category. This network call happens in the middle of an
                            // otherwise in-memory edit, and an exception from it leaves this
                            // method.
                            Google.Contacts.Group newGroup = new Google.Contacts.Group();
                            newGroup.Title = item.Name;
                            newGroup.ExtendedProperties.Add(new Google.GData.Extensions.ExtendedProperty(item.Name, "Create by Sollano"));
                            Google.Contacts.Group savedGroup = rContactRequest.Insert<Google.Contacts.Group>(new Uri("https://www.google.com/m8/feeds/groups/default/full"), newGroup);
                            if (savedGroup != null)
                            {
                                // After a successful insert the thread sleeps for half a second
                                // and the group feed is fetched again into rGroup, so later
                                // categories in this loop and the caller see the new group. The
                                // membership itself uses the id returned by the insert.
                                Thread.Sleep(500);
                                rGroup = rContactRequest.GetGroups();
                                GroupMembership gm = new GroupMembership();
                                gm.HRef = savedGroup.Id;
                                contactEntry.GroupMembership.Add(gm);
                            }
                        }

                    }
                }


                // Images are handled last. A non-empty path uploads that side's card image; a null
                // or empty path removes the stored image and its link.
                UpdateCardImage(rCard.Front_Pic, true, contactEntry);
                UpdateCardImage(rCard.Back_Pic, false, contactEntry);

                return true;
            }
        }

        /// <summary>
        /// Downloads the front or back card image to a new GUID-named file and returns its path
        /// through strFieldGet. The album and photo ids come from the extended property carrying
        /// the [ciid] marker. Returns false when there is no such property, no album id for that
        /// side, no album helper, or a failed GetPhoto.
        /// </summary>
        public bool GetCardImage(bool bFront, ContactEntry contactEntry, ref string strFieldGet)
        {
            string strCusValue = null;
            // Only the first extended property whose name contains [ciid] is read. Its value holds
            // the ids for both sides.
            for (int i = 0; i < contactEntry.ExtendedProperties.Count; i++)
            {
                ExtendedProperty ep = contactEntry.ExtendedProperties[i];
                // Properties with a null or empty name are skipped before the marker search.
                if (ep.Name != null && ep.Name.Length > 0)
                {
                    int nPos = ep.Name.IndexOf("[ciid]");
                    if (nPos >= 0)
                    {
                        strCusValue = ep.Value;
                        break;
                    }



                }
            }

            // With no such property, or an empty value, the method falls through to return false.
            if (strCusValue != null && strCusValue.Length > 0)
            {
                string strAlbumID = null;
                string strPhotoID = null;
                bool bRet = false;
                // The side decides which key pair is read from the value: FAID and FPID for the
                // front, BAID and BPID for the back.
                if (bFront == true)
                    bRet = CusValueToID(strCusValue, true, ref strAlbumID, ref strPhotoID);
                else
                    bRet = CusValueToID(strCusValue, false, ref strAlbumID, ref strPhotoID);

                // No download happens without ids for this side or without an open album helper.
                if (bRet == true && m_album!= null)
                {
                    // The folder is a fixed subfolder of the user's local application data folder
                    // and is created when it does not exist.
                    string strFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + "\\Worldcard7\\";
        
                    if (Directory.Exists(strFilePath) == false)
                        Directory.CreateDirectory(strFilePath);
     
                    // A new GUID per call keeps downloads from overwriting one another. This class
                    // does not delete the files.
                    strFilePath = strFilePath + System.Guid.NewGuid().ToString() + ".jpg";

                    // GetPhoto gets the path by ref and may change it; strFieldGet receives
                    // whatever path it leaves.
                    if (m_album.GetPhoto(strAlbumID, strPhotoID, ref strFilePath) == true)
                    {
                        strFieldGet = strFilePath;
                        return true;

                    }
                }




            }

            // On every false return, strFieldGet keeps the caller's value.
            return false;
        }

        /// <summary>
        /// Stores or removes one side's card image. With a file path, it uploads the file, points
        /// that side's labelled website at the new photo link, and records the album and photo ids
        /// in the [ciid] extended property. With a null or empty path, it removes the link, cuts
        /// that side's ids out of the property and deletes the photo from the album. The front is
        /// marked [fci] and the back [rci] in website labels.
        /// </summary>
        public bool UpdateCardImage(String strFile, bool bFront, ContactEntry contactEntry)
        {
            // Both branches use the album helper, so nothing is done without a login.
            if (m_album == null)
                return false;


            // A non-empty path means add or replace the image; null or empty means remove it.
            if (strFile != null && strFile.Length > 0)
            {
                string strAlbumID = null;
                string strPhotoID = null;
                string strPhotoURI = null;
                // The upload returns the new album id, photo id and photo link through the ref
                // parameters. A failed upload returns false before the entry is touched.
                if (m_album.AddPhoto(strFile, ref strAlbumID, ref strPhotoID, ref strPhotoURI) == false)
                    return false;

                bool bExist = false;
                // The first website whose label contains this side's marker gets the new link.
                // Websites with a null label are passed over.
                foreach (Website web in contactEntry.Websites)
                {
                    if (bFront == true)
                    {
                        if (web.Label != null)
                        {
                            int nPos = web.Label.IndexOf("[fci]");
                            if (nPos >= 0)
                            {
                                web.Href = strPhotoURI;
                                bExist = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (web.Label != null)
                        {
                            int nPos = web.Label.IndexOf("[rci]");
                            if (nPos >= 0)
                            {
                                web.Href = strPhotoURI;
                                bExist = true;
                                break;
                            }
                        }
                    }

                    if (bExist == true)
                        break;

                }

                // Without such a link, one is built with a label ending in the side's marker. It
                // is added only when the upload returned a non-empty link.
                if (bExist == false)
                {
                    Website web = new Website();
                    if (bFront == true)
                        web.Label = "FrontCardImage[fci]";
                    else
                        web.Label = "BackCardImage[rci]";

                    web.Href = strPhotoURI;

                    if (strPhotoURI != null && strPhotoURI.Length > 0)
                        contactEntry.Websites.Add(web);
                }


                bExist = false;
                // Every [ciid] property is updated, because this loop does not stop at the first.
                // SetIDtoCusValue swaps this side's ids in place or appends them, and the other
                // side's ids are left as they were.
                foreach (ExtendedProperty ep in contactEntry.ExtendedProperties)
                {
                    if (ep.Name != null)
                    {
                        int nPos = ep.Name.IndexOf("[ciid]");
                        if (nPos >= 0)
                        {
                            string strCusValue = ep.Value;

                            if (bFront == true)
                                SetIDtoCusValue(ref strCusValue, true, strAlbumID, strPhotoID);
                            else
                                SetIDtoCusValue(ref strCusValue, false, strAlbumID, strPhotoID);

                            ep.Value = strCusValue;
                            bExist = true;
                        }
                    }
                }


                // With no [ciid] property yet, one named CardImage[ciid] is created holding only
                // this side's ids.
                if (bExist == false)
                {
                    string strCusValue = null;



                    if (bFront == true)
                        SetIDtoCusValue(ref strCusValue, true, strAlbumID, strPhotoID);
                    else
                        SetIDtoCusValue(ref strCusValue, false, strAlbumID, strPhotoID);

                    ExtendedProperty ep = new ExtendedProperty();
                    ep.Name = "CardImage[ciid]";
                    ep.Value = strCusValue;
                    // strCusValue is non-null here because SetIDtoCusValue assigns the new segment
                    // when starting from null.
                    if (strCusValue.Length > 0)
                        contactEntry.ExtendedProperties.Add(ep);
                }

                // Returns true here even when no link was added because the upload gave no link.
                return true;
            }
            else
            {

                // Removal drops the side's link, the side's ids and the album photo, in that
                // order.
                bool bExist = false;

                foreach (Website web in contactEntry.Websites)
                {
                    if (bFront == true)
                    {
                        if (web.Label != null)
                        {
                            int nPos = web.Label.IndexOf("[fci]");
                            if (nPos >= 0)
                            {
                                bExist = true;
                                // Break follows the removal at once, so the foreach enumerator is
                                // not advanced over the changed list.
                                contactEntry.Websites.Remove(web);
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (web.Label != null)
                        {
                            int nPos = web.Label.IndexOf("[rci]");
                            if (nPos >= 0)
                            {
                                contactEntry.Websites.Remove(web);
                                bExist = true;
                                break;
                            }
                        }
                    }

                }

                // Unlike the add branch, only the first [ciid] property is processed.
                // ClearCusValue cuts this side's segments out and hands back the ids they held.
                bExist = false;
                string strAlbumID = null;
                string strPhotoID = null;
                foreach (ExtendedProperty ep in contactEntry.ExtendedProperties)
                {
                    if (ep.Name != null)
                    {
                        int nPos = ep.Name.IndexOf("[ciid]");
                        if (nPos >= 0)
                        {
                            string strCusValue = ep.Value;
                            if (bFront == true)
                                ClearCusValue(ref strCusValue, true, ref strAlbumID, ref strPhotoID);
                            else
                                ClearCusValue(ref strCusValue, false, ref strAlbumID, ref strPhotoID);

                            // A value left empty by the cut removes the whole property, and break
                            // follows at once.
                            if (strCusValue.Length > 0)
                                ep.Value = strCusValue;
                            else
                                contactEntry.ExtendedProperties.Remove(ep);

                            bExist = true;
                            break;
                        }
                    }
                }
                // The photo is deleted only when a [ciid] property was found. The ids passed are
                // what ClearCusValue extracted, and they stay null when the property held none for
                // this side.
                if (bExist == true)
                {
                    m_album.DeletePhoto(strAlbumID, strPhotoID);
                }


                // Returns true whether or not anything was found to remove.
                return true;
            }

        }

        /// <summary>
        /// Writes a date-valued field into the pooled entry. The birthday is stored as yyyy-MM-dd
        /// text, the anniversary and other events as event entries, and the update time as the
        /// entry's Updated value. Ids with no case are ignored and still return true, so false
        /// means only that the URI is not pooled.
        /// </summary>
        public bool SetGoogleContactField(string strURI, UInt64 googleContactFieldID, DateTime dtTimeValue)
        {
            IGoogleContact editingContact = new GoogleContact();

            if (openedContacts.FindContact(strURI, ref editingContact) == false)
                return false;
            else
            {
                ContactEntry contactEntry = editingContact.GetContactEntry();

                switch ((GoogleContactFieldID)googleContactFieldID)
                {
                    case GoogleContactFieldID.GoogleContact_Birthday:
                        {
                            // A fresh DateTimeFormatInfo is culture-independent. Setting its short
                            // date pattern to yyyy-MM-dd makes the general format, which is the
                            // short date followed by the long time, begin with that date.
                            System.Globalization.DateTimeFormatInfo dateTimeFormat;
                            dateTimeFormat = new System.Globalization.DateTimeFormatInfo();
                            dateTimeFormat.ShortDatePattern = "yyyy-MM-dd";
                            dateTimeFormat.DateSeparator = "-";
                            dateTimeFormat.FullDateTimePattern = "yyyy-MM-dd";

                            // ToString with only a format provider uses the general pattern, so
                            // 14:30 on 7 March 1985 prints as "1985-03-07 14:30:00". The first ten
                            // characters, "1985-03-07", are then stored as the birthday.
                            string strBirth = dtTimeValue.ToString(dateTimeFormat);
                            
                            if (strBirth.Length >= 10)
                                contactEntry.Birthday = strBirth.Substring(0, 10);
                        }
                        break;

                    case GoogleContactFieldID.GoogleContact_ANNIVERSARY:
                        // bExist is declared in this case and assigned again in the next one. This
                        // compiles because all sections of a switch share one scope.
                        bool bExist = false;

                 
                        // Only the first event whose Relation is anniversary is changed, and only
                        // its start time; its end time keeps its old value.
                        for (int i = 0; i < contactEntry.Events.Count; i++)
                        {
                            Google.GData.Contacts.Event evt = contactEntry.Events[i];
                            if (evt.Relation == "anniversary")
                            {

                                evt.When.StartTime = dtTimeValue;
                                bExist = true;
                                break;
                            }
                        }
                        // With no such event, a new one is added whose start and end are both the
                        // given date, with the third argument marking it all-day.
                        if (bExist == false)
                        {
                            Google.GData.Contacts.Event entry = new Google.GData.Contacts.Event();
                            entry.Relation = "anniversary";
                            entry.When = new Google.GData.Extensions.When(dtTimeValue, dtTimeValue, true);
                            contactEntry.Events.Add(entry);
                        }

                        break;

                    // Same update-or-add rule, applied to the first event whose Relation is other.
                    case GoogleContactFieldID.GoogleContact_Other_Event:
                        util.DebugMessage("GoogleContact_Other_Event");
                        bExist = false;
                        for (int i = 0; i < contactEntry.Events.Count; i++)
                        {
           
                            Google.GData.Contacts.Event evt = contactEntry.Events[i];
                            if (evt.Relation == "other")
                            {

                                evt.When.StartTime = dtTimeValue;
                                bExist = true;
                                break;
                            }
                        }
                        util.DebugMessage("GoogleContact_Other_Event2");
                        if (bExist == false)
                        {
                            Google.GData.Contacts.Event entry = new Google.GData.Contacts.Event();
                            entry.Relation = "other";
                            entry.When = new Google.GData.Extensions.When(dtTimeValue, dtTimeValue, true);
                            contactEntry.Events.Add(entry);
                        }
                        else
                            util.DebugMessage("GoogleContact_Other_Event3");
                        
                        break;

                    // Sets the entry's Updated time directly to the given value.
                    case GoogleContactFieldID.GoogleContact_Update_Time:
                        contactEntry.Updated = dtTimeValue;   
                        break;

                    // Other ids fall through here, and true is still returned.
                    default:
                        break;
                }

                return true;
            }
        }

        /// <summary>
        /// Maps an IM field id to its protocol URI. Ids without a case give an empty string, which
        /// UpdateShareIMS stores as the protocol as it is.
        /// </summary>
        private string GetIMSProtocolByField(GoogleContactFieldID fid)
        {
            string retVal = "";
            switch (fid)
            {
                case GoogleContactFieldID.GoogleContact_Msn:
                    retVal ="http://schemas.google.com/g/2005#MSN";
                    break;

                case GoogleContactFieldID.GoogleContact_Skype:
                    retVal = "http://schemas.google.com/g/2005#SKYPE";
                    break;

                case GoogleContactFieldID.GoogleContact_GoogleTalk:
                    retVal = "http://schemas.google.com/g/2005#GOOGLE_TALK";
                    break;

                case GoogleContactFieldID.GoogleContact_AIM:
                    retVal = "http://schemas.google.com/g/2005#AIM";
                    break;

                case GoogleContactFieldID.GoogleContact_QQ:
                    retVal = "http://schemas.google.com/g/2005#QQ";
                    break;

                case GoogleContactFieldID.GoogleContact_Yahoo:
                    retVal = "http://schemas.google.com/g/2005#YAHOO";
                    break;
                case GoogleContactFieldID.GoogleContact_ICQ:
                    retVal = "http://schemas.google.com/g/2005#ICQ";
                    break;
                case GoogleContactFieldID.GoogleContact_Jabber:
                    retVal = "http://schemas.google.com/g/2005#JABBER";
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Maps a phone, address, e-mail or web field id to its Rel. Phones, addresses and e-mails
        /// get schema URIs, and web sites get short words. An id whose rounded base has no case
        /// gives an empty string, which callers store as the Rel.
        /// </summary>
        private string GetRelByField(GoogleContactFieldID fid)
        {
            int nBaseID = (int)fid;
            // Integer division rounds the id down to a multiple of 16, so an id of 0x83 is looked
            // up as 0x80.
            nBaseID = (nBaseID / 16) * 16;
            string retVal = "";
            
            switch ((GoogleContactFieldID)(nBaseID))
            {
                case GoogleContactFieldID.GoogleContact_Other_Address: //AddressCate_Other
                case GoogleContactFieldID.GoogleContact_Other_Phone: //Phone
                case GoogleContactFieldID.GoogleContact_Other_EMail: //EMail
                    retVal ="http://schemas.google.com/g/2005#other";
                    break;
                case GoogleContactFieldID.GoogleContact_Work_Fax: //Fax
                    retVal = "http://schemas.google.com/g/2005#work_fax";
                    break;
                case GoogleContactFieldID.GoogleContact_Personal_Fax: //Fax
                    retVal = "http://schemas.google.com/g/2005#home_fax";
                    break;
                case GoogleContactFieldID.GoogleContact_Pager: // 
                    retVal = "http://schemas.google.com/g/2005#pager";
                    break;
                case GoogleContactFieldID.GoogleContact_Mobile: //Phone
                    retVal = "http://schemas.google.com/g/2005#mobile";
                    break;
                case GoogleContactFieldID.GoogleContact_Work_Address: //AddressCate_Work
                case GoogleContactFieldID.GoogleContact_Work_Phone: //Phone
                case GoogleContactFieldID.GoogleContact_Work_EMail: //EMail
                    retVal = "http://schemas.google.com/g/2005#work";
                    break;
                case GoogleContactFieldID.GoogleContact_Personal_Address: //AddressCate_Home
                case GoogleContactFieldID.GoogleContact_Personal_Phone: //Phone
                case GoogleContactFieldID.GoogleContact_Personal_EMail: //EMail
                    retVal = "http://schemas.google.com/g/2005#home";
                    break;
                
                // Web ids map to short words here. The home-web id gives home, while
                // SetGoogleContactField writes home-page for that same id.
                case GoogleContactFieldID.GoogleContact_HomePage: //Website
                    retVal = "home-page";
                    break;
                case GoogleContactFieldID.GoogleContact_Ftp:
                    retVal = "ftp";
                    break;
                case GoogleContactFieldID.GoogleContact_Blog:
                    retVal = "blog";
                    break;
                case GoogleContactFieldID.GoogleContact_Personal_Info:
                    retVal = "profile";
                    break;                    
                case GoogleContactFieldID.GoogleContact_Home_Web:
                    retVal = "home";
                    break;
                case GoogleContactFieldID.GoogleContact_Office_Web:
                    retVal = "work";
                    break;
                case GoogleContactFieldID.GoogleContact_OTHER_WEB:
                    retVal = "other";
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Writes the website at position nIdx of the entry's whole website list, not counted per
        /// Rel, setting Href and the Rel derived from fid. Exceptions are caught and reported as
        /// false.
        /// </summary>
        private bool UpdateShareWeb(ContactEntry contactEntry,GoogleContactFieldID fid, int nIdx, string strFieldValue)
        {
            try
            {
                // Inside the list, Href and Rel are both overwritten and an empty value is written
                // as it is; nothing is removed.
                if (nIdx < contactEntry.Websites.Count)
                {
                    contactEntry.Websites[nIdx].Href = strFieldValue ;
                    contactEntry.Websites[nIdx].Rel = this.GetRelByField(fid);
                }
                else
                {
                    // Past the end, an empty value is a no-op that reports success, and any other
                    // value is appended at the end whatever nIdx was. A large nIdx therefore
                    // leaves no gaps.
                    if (strFieldValue == null || strFieldValue.Length == 0)
                        return true;
                    Website web = new Website();
                    web.Href = strFieldValue;
                    web.Rel = this.GetRelByField(fid);
                    contactEntry.Websites.Add(web);
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Same positional rule for IM accounts, counted over the whole IM list. The Rel is fixed
        /// to other and the protocol comes from GetIMSProtocolByField.
        /// </summary>
        private bool UpdateShareIMS(ContactEntry contactEntry, GoogleContactFieldID fid, int nIdx, string strFieldValue)
        {
            try
            {
                if (nIdx < contactEntry.IMs.Count)
                {
                    contactEntry.IMs[nIdx].Value = strFieldValue;
                    contactEntry.IMs[nIdx].Rel = "http://schemas.google.com/g/2005#other";
                    contactEntry.IMs[nIdx].Protocol = this.GetIMSProtocolByField(fid);
                }
                else
                {
                    if (strFieldValue == null || strFieldValue.Length == 0)
                        return true;
                    IMAddress im = new IMAddress(strFieldValue);
                    im.Rel = "http://schemas.google.com/g/2005#other";
                    im.Protocol = this.GetIMSProtocolByField(fid);
                    contactEntry.IMs.Add(im);
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

       /// <summary>
       /// Same positional rule for e-mails: the value and Rel at position nIdx of the whole list,
       /// appended when past the end.
       /// </summary>
       private bool UpdateShareEmail(ContactEntry contactEntry, GoogleContactFieldID fid, int nIdx, string strFieldValue)
       {
                try
                {
                    if (nIdx < contactEntry.Emails.Count)
                    {
                        contactEntry.Emails[nIdx].Value = strFieldValue;
                        contactEntry.Emails[nIdx].Rel = this.GetRelByField(fid);
                    }
                    else
                    {
                        if (strFieldValue == null || strFieldValue.Length == 0)
                            return true;
                        EMail email = new EMail(strFieldValue);
                        email.Rel = this.GetRelByField(fid);
                        contactEntry.Emails.Add(email);
                    }
                    return true;
                }
                catch (System.Exception)
                {
                    return false;
                }

        }

        /// <summary>
        /// Same positional rule for postal addresses. The text is split into parts by
        /// FullAddrToPostAddr, which clears the old parts first.
        /// </summary>
        private bool UpdateShareAddress(ContactEntry contactEntry, GoogleContactFieldID fid, int nIdx, string strFieldValue)
        {
            try
            {

                StructuredPostalAddress newPostAdd; 
                if (nIdx < contactEntry.PostalAddresses.Count)
                {
                    newPostAdd = contactEntry.PostalAddresses[nIdx];
                    // FullAddrToPostAddr works on the object already held in the list, so its
                    // parts change in place before the Rel is set.
                    this.FullAddrToPostAddr(ref newPostAdd, strFieldValue);
                    newPostAdd.Rel = this.GetRelByField(fid);
                    contactEntry.PostalAddresses[nIdx] = newPostAdd;
                }
                else
                {
                    if (strFieldValue == null || strFieldValue.Length == 0)
                        return true;
                    newPostAdd = new StructuredPostalAddress();
                    this.FullAddrToPostAddr(ref newPostAdd, strFieldValue);
                    newPostAdd.Rel = this.GetRelByField(fid);
                    contactEntry.PostalAddresses.Add(newPostAdd);
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Same positional rule for phone numbers: value and Rel at position nIdx, appended when
        /// past the end and non-empty.
        /// </summary>
        private bool UpdateSharePhoneNumber(ContactEntry contactEntry, GoogleContactFieldID fid, int nIdx, string strFieldValue)
        {
            try
            {
                if (nIdx < contactEntry.Phonenumbers.Count)
                {
                    contactEntry.Phonenumbers[nIdx].Value = strFieldValue;
                    contactEntry.Phonenumbers[nIdx].Rel = this.GetRelByField(fid);
                }
                else
                {
                    if (strFieldValue == null || strFieldValue.Length == 0)
                        return true;
                    PhoneNumber pNum = new PhoneNumber(strFieldValue);
                    pNum.Rel = this.GetRelByField(fid);
                    contactEntry.Phonenumbers.Add(pNum);
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Sends a positional edit to the UpdateShare helper chosen by the share-field kind. The
        /// helper's result is discarded, so this returns true whenever the contact is pooled, even
        /// for a kind with no case or a helper that caught an exception. nIdx is a position in the
        /// whole list of that kind, unlike the per-Rel counting in SetGoogleContactField.
        /// </summary>
        public bool SetGoogleContactShareField(string strURI, UInt64 googleContactShareFieldID, int nIdx, UInt64 googleContactFieldID, string strFieldValue)
        {
            IGoogleContact editingContact = new GoogleContact();

            if (openedContacts.FindContact(strURI, ref editingContact) == false)
                return false;
            else
            {
                ContactEntry contactEntry = editingContact.GetContactEntry();


                util.DebugMessage("SetGoogleContactShareField id=" + googleContactFieldID.ToString() + "value ="+strFieldValue);
                // The field id is cast to GoogleContactFieldID and passed on, where it selects the
                // Rel or protocol the helper writes.
                switch ((GoogleContactShareFieldID)googleContactShareFieldID)
                {
                    case GoogleContactShareFieldID.GCSF_PHONE:
                        UpdateSharePhoneNumber(contactEntry, (GoogleContactFieldID)googleContactFieldID, nIdx, strFieldValue);
                        break;
                    case GoogleContactShareFieldID.GCSF_ADDRESS:
                        UpdateShareAddress(contactEntry, (GoogleContactFieldID)googleContactFieldID, nIdx, strFieldValue);
                        break;
                    case GoogleContactShareFieldID.GCSF_EMAIL:
                        UpdateShareEmail(contactEntry, (GoogleContactFieldID)googleContactFieldID, nIdx, strFieldValue);
                        break;
                    case GoogleContactShareFieldID.GCSF_IMS:
                        UpdateShareIMS(contactEntry, (GoogleContactFieldID)googleContactFieldID, nIdx, strFieldValue);
                        break;
                    case GoogleContactShareFieldID.GCSF_WEB:
                        UpdateShareWeb(contactEntry, (GoogleContactFieldID)googleContactFieldID, nIdx, strFieldValue);
                        break;
                }

                return true;
            }           
        }
        /// <summary>
        /// Writes one field into the pooled entry. Phones, addresses, e-mails and web sites address
        /// the n-th entry with a given Rel: an empty value removes that entry, and a value with no
        /// matching entry is appended. Name parts, organization fields, IM accounts, relations,
        /// notes, groups and categories follow their own rules. Picture ids upload or remove card
        /// images. Returns false for an unpooled URI, an id with no case, or a picture id when
        /// there is no album helper or the upload fails.
        /// </summary>
        public bool SetGoogleContactField(string strURI, UInt64 googleContactFieldID, string strFieldValue)
        {
            IGoogleContact editingContact = new GoogleContact();

            if (openedContacts.FindContact(strURI, ref editingContact) == false)
                return false;
            else
            {
                ContactEntry contactEntry = editingContact.GetContactEntry();

                // The value itself is written to the debug output.
                util.DebugMessage("SetGoogleContactField id=" + googleContactFieldID.ToString() + "value =" + strFieldValue);
                switch ((GoogleContactFieldID)googleContactFieldID)
                {
                    // Each name part creates the name element on first use, so setting one part on
                    // a nameless contact works, and each writes only its own part.
                    case GoogleContactFieldID.GoogleContact_Name:
                        if (contactEntry.Name == null)
                        {
                            Google.GData.Extensions.Name aName = new Google.GData.Extensions.Name();
                            aName.FullName = strFieldValue;
                            contactEntry.Name = aName;
                        }
                        else
                        {
                            contactEntry.Name.FullName = strFieldValue;
                        }
                        break;

                    case GoogleContactFieldID.GoogleContact_First_Name:
                        if (contactEntry.Name == null)
                        {
                            Google.GData.Extensions.Name aName = new Google.GData.Extensions.Name();
                            aName.GivenName = strFieldValue;
                            contactEntry.Name = aName;
                        }
                        else
                        {
                            contactEntry.Name.GivenName = strFieldValue;
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Frist_Name_Pronu:
                        if (contactEntry.Name == null)
                        {
                            Google.GData.Extensions.Name aName = new Google.GData.Extensions.Name();
                            aName.GivenNamePhonetics = strFieldValue;
                            contactEntry.Name = aName;
                        }
                        else
                        {
                            contactEntry.Name.GivenNamePhonetics = strFieldValue;
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Last_Name:
                        if (contactEntry.Name == null)
                        {
                            Google.GData.Extensions.Name aName = new Google.GData.Extensions.Name();
                            aName.FamilyName = strFieldValue;
                            contactEntry.Name = aName;
                        }
                        else
                        {
                            contactEntry.Name.FamilyName = strFieldValue;
                        }
                        break;

                    case GoogleContactFieldID.GoogleContact_Last_Name_Pronu:
                        if (contactEntry.Name == null)
                        {
                            Google.GData.Extensions.Name aName = new Google.GData.Extensions.Name();
                            aName.FamilyNamePhonetics = strFieldValue;
                            contactEntry.Name = aName;
                        }
                        else
                        {
                            contactEntry.Name.FamilyNamePhonetics = strFieldValue;
                        }
                        break;

                    case GoogleContactFieldID.GoogleContact_Middle_Name:
                        if (contactEntry.Name == null)
                        {
                            Google.GData.Extensions.Name aName = new Google.GData.Extensions.Name();
                            aName.AdditionalName = strFieldValue;
                            contactEntry.Name = aName;
                        }
                        else
                        {
                            contactEntry.Name.AdditionalName = strFieldValue;
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Middle_Name_Pronu:
                        if (contactEntry.Name == null)
                        {
                            Google.GData.Extensions.Name aName = new Google.GData.Extensions.Name();
                            aName.AdditionalNamePhonetics = strFieldValue;
                            contactEntry.Name = aName;
                        }
                        else
                        {
                            contactEntry.Name.AdditionalNamePhonetics = strFieldValue;
                        }
                        break;
                    // Company, department and title all go to the first organization whatever its
                    // Rel, and one with the work Rel is created when the list is empty. The read
                    // side looks for the first organization with the work Rel instead.
                    case GoogleContactFieldID.GoogleContact_Company:
                        if (contactEntry.Organizations.Count >= 1)
                        {
                            contactEntry.Organizations[0].Name = strFieldValue;
                        }
                        else
                        {
                            Google.GData.Extensions.Organization org = new Google.GData.Extensions.Organization();
                            org.Name = strFieldValue;
                            org.Rel = "http://schemas.google.com/g/2005#work";
                            contactEntry.Organizations.Add(org);
                        }
                        break;
                    // The pronunciation is kept in a user-defined field whose key contains
                    // [orgyomi]. An empty value removes the first such field; otherwise the first
                    // one is overwritten, or a field keyed Organization Yomi[orgyomi] is added
                    // when none exists.
                    case GoogleContactFieldID.GoogleContact_Compony_Pronu:
                        bool bSetup = false;
                        foreach (UserDefinedField udf in contactEntry.UserDefinedFields)
                        {                            
                            if (udf.Key.IndexOf("[orgyomi]") >= 0)
                            {
                                if (strFieldValue != null && strFieldValue.Length > 0)
                                {
                                    udf.Value = strFieldValue;
                                }
                                else
                                {
                                    // Break follows the removal at once, so the enumerator is not
                                    // advanced over the changed list.
                                    contactEntry.UserDefinedFields.Remove(udf);
                                }
                                bSetup = true;
                                break;
                            }
                        }
                        if (bSetup == false)
                        {
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                UserDefinedField udf = new UserDefinedField();
                                udf.Key = "Organization Yomi[orgyomi]";
                                udf.Value = strFieldValue;
                                contactEntry.UserDefinedFields.Add(udf);
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Department:
                        if (contactEntry.Organizations.Count >= 1)
                        {
                            // An empty value writes a single space rather than null. With no
                            // organization at all, an empty value creates nothing.
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                contactEntry.Organizations[0].Department = strFieldValue;
                            }
                            else
                                contactEntry.Organizations[0].Department = " ";
                        }
                        else
                        {

                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {

                                Google.GData.Extensions.Organization org = new Google.GData.Extensions.Organization();
                                org.Department = strFieldValue;
                                org.Rel = "http://schemas.google.com/g/2005#work";
                                contactEntry.Organizations.Add(org);
                            }
                        }
                        break;
                    // Same rule as the department: an empty value becomes a single space on an
                    // existing organization and creates nothing otherwise.
                    case GoogleContactFieldID.GoogleContact_Title:
                        if (contactEntry.Organizations.Count >= 1)
                        {
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                contactEntry.Organizations[0].Title = strFieldValue;
                            }
                            else
                                contactEntry.Organizations[0].Title = " ";
                        }
                        else
                        {
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                Google.GData.Extensions.Organization org = new Google.GData.Extensions.Organization();
                                org.Title = strFieldValue;
                                org.Rel = "http://schemas.google.com/g/2005#work";
                                contactEntry.Organizations.Add(org);
                            }
                        }
                        break;

                    case GoogleContactFieldID.GoogleContact_Work_Address:
                    case GoogleContactFieldID.GoogleContact_Work_Address_2:
                    case GoogleContactFieldID.GoogleContact_Work_Address_3:
                        {
                            // The low four bits of the field id pick which entry with this
                            // relation is meant, counted from zero. For example, an id of 0x82
                            // gives index 2, the third work address.
                            ulong uIndex = googleContactFieldID % 16;
                            // The helper returns false when fewer than uIndex + 1 addresses carry
                            // this Rel, and a non-empty value is then appended. Writing the third
                            // work address when only one exists therefore adds it as the second.
                            if (!UpdateSpecifiedRelationshipPostalAddress(
                                    contactEntry,
                                    "http://schemas.google.com/g/2005#work",
                                    uIndex, strFieldValue))
                            {
                                // An empty value with no matching entry is a no-op that still
                                // returns true.
                                if (strFieldValue != null && strFieldValue.Length > 0)
                                {
                                    StructuredPostalAddress newPostAdd = new StructuredPostalAddress();
                                    newPostAdd.Rel = "http://schemas.google.com/g/2005#work";
                                    this.FullAddrToPostAddr(ref newPostAdd, strFieldValue);
                                    contactEntry.PostalAddresses.Add(newPostAdd);
                                }
                            }
                        }
                        break;
                    // Home addresses follow the same rule with the home schema URI.
                    case GoogleContactFieldID.GoogleContact_Personal_Address:
                    case GoogleContactFieldID.GoogleContact_Personal_Address_2:
                    case GoogleContactFieldID.GoogleContact_Personal_Address_3:
                        {
                            ulong uIndex = googleContactFieldID % 16;
                            if (!UpdateSpecifiedRelationshipPostalAddress(
                                    contactEntry,
                                            "http://schemas.google.com/g/2005#home",
                                            uIndex, strFieldValue))
                            {
                                if (strFieldValue != null && strFieldValue.Length > 0)
                                {
                                    StructuredPostalAddress newPostAdd = new StructuredPostalAddress();
                                    newPostAdd.Rel = "http://schemas.google.com/g/2005#home";
                                    this.FullAddrToPostAddr(ref newPostAdd, strFieldValue);
                                    contactEntry.PostalAddresses.Add(newPostAdd);
                                }
                            }
                        }
                        break;
                    // The other address has no numbered variants, so index 0 is passed and only
                    // the first address with the other Rel is touched.
                    case GoogleContactFieldID.GoogleContact_Other_Address:
                        if (!UpdateSpecifiedRelationshipPostalAddress(
                                contactEntry,
                                        "http://schemas.google.com/g/2005#other",
                                        0, strFieldValue))
                        {
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                StructuredPostalAddress newPostAdd = new StructuredPostalAddress();
                                newPostAdd.Rel = "http://schemas.google.com/g/2005#other";
                                this.FullAddrToPostAddr(ref newPostAdd, strFieldValue);
                                contactEntry.PostalAddresses.Add(newPostAdd);
                            }
                        }
                        break;
                    // The first phone with the other Rel is updated, or removed for an empty
                    // value. Otherwise a non-empty value is appended with that Rel.
                    case GoogleContactFieldID.GoogleContact_Other_Phone:
                        if (!UpdateSpecifiedRelationshipPhoneNumber(
                                contactEntry,
                                        "http://schemas.google.com/g/2005#other",
                                        0, strFieldValue))
                        {
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                PhoneNumber pNum = new PhoneNumber(strFieldValue);
                                pNum.Rel = "http://schemas.google.com/g/2005#other";
                                contactEntry.Phonenumbers.Add(pNum);
                            }
                        }
                        break;
                    // Work phones are matched by the plain work Rel, counted only among phone
                    // numbers.
                    case GoogleContactFieldID.GoogleContact_Work_Phone:
                    case GoogleContactFieldID.GoogleContact_Work_Phone_2:
                    case GoogleContactFieldID.GoogleContact_Work_Phone_3:
                    case GoogleContactFieldID.GoogleContact_Work_Phone_4:
                    case GoogleContactFieldID.GoogleContact_Work_Phone_5:
                    case GoogleContactFieldID.GoogleContact_Work_Phone_6:
                        {
                            ulong uIndex = googleContactFieldID % 16;
                            if (!UpdateSpecifiedRelationshipPhoneNumber(
                                    contactEntry,
                                            "http://schemas.google.com/g/2005#work",
                                            uIndex, strFieldValue))
                            {
                                if (strFieldValue != null && strFieldValue.Length > 0)
                                {
                                    PhoneNumber pNum = new PhoneNumber(strFieldValue);
                                    pNum.Rel = "http://schemas.google.com/g/2005#work";
                                    contactEntry.Phonenumbers.Add(pNum);
                                }
                            }
                        }
                        break;

                    // The personal phone ids read and write phones whose Rel is the home schema
                    // URI.
                    case GoogleContactFieldID.GoogleContact_Personal_Phone:
                    case GoogleContactFieldID.GoogleContact_Personal_Phone_2:
                    case GoogleContactFieldID.GoogleContact_Personal_Phone_3:
                    case GoogleContactFieldID.GoogleContact_Personal_Phone_4:
                    case GoogleContactFieldID.GoogleContact_Personal_Phone_5:
                    case GoogleContactFieldID.GoogleContact_Personal_Phone_6:
                        {
                            ulong uIndex = googleContactFieldID % 16;
                            if (!UpdateSpecifiedRelationshipPhoneNumber(
                                    contactEntry,
                                            "http://schemas.google.com/g/2005#home",
                                            uIndex, strFieldValue))
                            {
                                if (strFieldValue != null && strFieldValue.Length > 0)
                                {
                                    PhoneNumber pNum = new PhoneNumber(strFieldValue);
                                    pNum.Rel = "http://schemas.google.com/g/2005#home";
                                    contactEntry.Phonenumbers.Add(pNum);
                                }
                            }
                        }
                        break;

                    // Work faxes are told apart from work phones only by their work_fax Rel.
                    case GoogleContactFieldID.GoogleContact_Work_Fax:
                    case GoogleContactFieldID.GoogleContact_Work_Fax_2:
                    case GoogleContactFieldID.GoogleContact_Work_Fax_3:
                    case GoogleContactFieldID.GoogleContact_Work_Fax_4:
                    case GoogleContactFieldID.GoogleContact_Work_Fax_5:
                    case GoogleContactFieldID.GoogleContact_Work_Fax_6:
                        {
                            ulong uIndex = googleContactFieldID % 16;
                            if (!UpdateSpecifiedRelationshipPhoneNumber(
                                    contactEntry,
                                   "http://schemas.google.com/g/2005#work_fax",
                                   uIndex, strFieldValue))
                            {
                                if (strFieldValue != null && strFieldValue.Length > 0)
                                {
                                    PhoneNumber pNum = new PhoneNumber(strFieldValue);
                                    pNum.Rel = "http://schemas.google.com/g/2005#work_fax";
                                    contactEntry.Phonenumbers.Add(pNum);
                                }
                            }
                        }
                        break;

                    // Personal faxes use the home_fax Rel, with the same n-th-match rule.
                    case GoogleContactFieldID.GoogleContact_Personal_Fax:
                    case GoogleContactFieldID.GoogleContact_Personal_Fax_2:
                    case GoogleContactFieldID.GoogleContact_Personal_Fax_3:
                    case GoogleContactFieldID.GoogleContact_Personal_Fax_4:
                    case GoogleContactFieldID.GoogleContact_Personal_Fax_5:
                    case GoogleContactFieldID.GoogleContact_Personal_Fax_6:
                        {
                            ulong uIndex = googleContactFieldID % 16;
                            if (!UpdateSpecifiedRelationshipPhoneNumber(
                                    contactEntry,
                                    "http://schemas.google.com/g/2005#home_fax",
                                    uIndex, strFieldValue))
                            {
                                if (strFieldValue != null && strFieldValue.Length > 0)
                                {
                                    PhoneNumber pNum = new PhoneNumber(strFieldValue);
                                    pNum.Rel = "http://schemas.google.com/g/2005#home_fax";
                                    contactEntry.Phonenumbers.Add(pNum);
                                }
                            }
                        }
                        break;

                    // Mobile numbers use the mobile Rel, and six ids share this case.
                    case GoogleContactFieldID.GoogleContact_Mobile:
                    case GoogleContactFieldID.GoogleContact_Mobile_2:
                    case GoogleContactFieldID.GoogleContact_Mobile_3:
                    case GoogleContactFieldID.GoogleContact_Mobile_4:
                    case GoogleContactFieldID.GoogleContact_Mobile_5:
                    case GoogleContactFieldID.GoogleContact_Mobile_6:
                        {
                            ulong uIndex = googleContactFieldID % 16;

                            if (!UpdateSpecifiedRelationshipPhoneNumber(
                                    contactEntry,
                                    "http://schemas.google.com/g/2005#mobile",
                                    uIndex, strFieldValue))
                            {
                                if (strFieldValue != null && strFieldValue.Length > 0)
                                {
                                    PhoneNumber pNum = new PhoneNumber(strFieldValue);
                                    pNum.Rel = "http://schemas.google.com/g/2005#mobile";
                                    contactEntry.Phonenumbers.Add(pNum);
                                }
                            }
                        }
                        break;

                    // The pager has a single id and works on the first phone with the pager Rel.
                    case GoogleContactFieldID.GoogleContact_Pager:
                        {
                            if (!UpdateSpecifiedRelationshipPhoneNumber(
                                    contactEntry,
                                    "http://schemas.google.com/g/2005#pager",
                                    0, strFieldValue))
                            {
                                if (strFieldValue != null && strFieldValue.Length > 0)
                                {
                                    PhoneNumber pNum = new PhoneNumber(strFieldValue);
                                    pNum.Rel = "http://schemas.google.com/g/2005#pager";
                                    contactEntry.Phonenumbers.Add(pNum);
                                }
                            }
                        }
                        break;

                    // Work e-mails are the n-th e-mails with the work Rel. A miss with a non-empty
                    // value appends one.
                    case GoogleContactFieldID.GoogleContact_Work_EMail:
                    case GoogleContactFieldID.GoogleContact_Work_EMail_2:
                    case GoogleContactFieldID.GoogleContact_Work_EMail_3:
                        {
                            ulong uIndex = googleContactFieldID % 16;
                            if (!UpdateSpecifiedRelationshipEmail(
                                   contactEntry,
                                 "http://schemas.google.com/g/2005#work",
                                 uIndex, strFieldValue))
                            {
                                if (strFieldValue != null && strFieldValue.Length > 0)
                                {
                                    EMail email = new EMail(strFieldValue);
                                    email.Rel = "http://schemas.google.com/g/2005#work";
                                    contactEntry.Emails.Add(email);
                                }
                            }
                        }
                        break;

                    // Personal e-mails use the home Rel, with the same rule.
                    case GoogleContactFieldID.GoogleContact_Personal_EMail:
                    case GoogleContactFieldID.GoogleContact_Personal_EMail_2:
                    case GoogleContactFieldID.GoogleContact_Personal_EMail_3:
                        {
                            ulong uIndex = googleContactFieldID % 16;
                            if (!UpdateSpecifiedRelationshipEmail(
                                   contactEntry,
                                 "http://schemas.google.com/g/2005#home",
                                 uIndex, strFieldValue))
                            {
                                if (strFieldValue != null && strFieldValue.Length > 0)
                                {
                                    EMail email = new EMail(strFieldValue);
                                    email.Rel = "http://schemas.google.com/g/2005#home";
                                    contactEntry.Emails.Add(email);
                                }
                            }
                        }
                        break;
                    // The other e-mail uses index 0 with the other Rel.
                    case GoogleContactFieldID.GoogleContact_Other_EMail:
                        if (!UpdateSpecifiedRelationshipEmail(
                                contactEntry,
                              "http://schemas.google.com/g/2005#other",
                              0, strFieldValue))
                        {
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                EMail email = new EMail(strFieldValue);
                                email.Rel = "http://schemas.google.com/g/2005#other";
                                contactEntry.Emails.Add(email);
                            }
                        }
                        break;

                    // Office web sites use the short Rel work and are counted only among websites
                    // with that Rel.
                    case GoogleContactFieldID.GoogleContact_Office_Web:
                    case GoogleContactFieldID.GoogleContact_Office_Web_2:
                    case GoogleContactFieldID.GoogleContact_Office_Web_3:
                        {
                            ulong uIndex = googleContactFieldID % 16;
                            if (!UpdateSpecifiedRelationshipWeb(
                                    contactEntry,
                                    "work",
                                    uIndex, strFieldValue))
                            {
                                if (strFieldValue != null && strFieldValue.Length > 0)
                                {
                                    Website homepage = new Website();
                                    homepage.Href = strFieldValue;
                                    homepage.Rel = "work";
                                    contactEntry.Websites.Add(homepage);
                                }
                            }
                        }
                        break;

                    // Home web ids write the home-page Rel, the same Rel the HomePage id uses, so
                    // both act on websites with home-page as their Rel.
                    case GoogleContactFieldID.GoogleContact_Home_Web:
                    case GoogleContactFieldID.GoogleContact_Home_Web_2:
                    case GoogleContactFieldID.GoogleContact_Home_Web_3:
                        {
                            ulong uIndex = googleContactFieldID % 16;
                            if (!UpdateSpecifiedRelationshipWeb(
                                  contactEntry,
                                 "home-page",
                                 uIndex, strFieldValue))
                            {
                                if (strFieldValue != null && strFieldValue.Length > 0)
                                {
                                    Website homepage = new Website();
                                    homepage.Href = strFieldValue;
                                    homepage.Rel = "home-page";
                                    contactEntry.Websites.Add(homepage);
                                }
                            }
                        }
                        break;
                    // These single web ids use index 0 with the short Rels other, home-page, ftp,
                    // blog and profile.
                    case GoogleContactFieldID.GoogleContact_OTHER_WEB:
                        if (!UpdateSpecifiedRelationshipWeb(
                                contactEntry,
                               "other",
                               0, strFieldValue))
                        {
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                Website homepage = new Website();
                                homepage.Href = strFieldValue;
                                homepage.Rel = "other";
                                contactEntry.Websites.Add(homepage);
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_HomePage:
                        if (!UpdateSpecifiedRelationshipWeb(
                               contactEntry,
                              "home-page",
                              0, strFieldValue))
                        {
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                Website homepage = new Website();
                                homepage.Href = strFieldValue;
                                homepage.Rel = "home-page";
                                contactEntry.Websites.Add(homepage);
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Ftp:
                        if (!UpdateSpecifiedRelationshipWeb(
                                contactEntry,
                                "ftp",
                                0, strFieldValue))
                        {
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                Website homepage = new Website();
                                homepage.Href = strFieldValue;
                                homepage.Rel = "ftp";
                                contactEntry.Websites.Add(homepage);
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Blog:
                        if (!UpdateSpecifiedRelationshipWeb(
                                contactEntry,
                                "blog",
                                0, strFieldValue))
                        {
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                Website homepage = new Website();
                                homepage.Href = strFieldValue;
                                homepage.Rel = "blog";
                                contactEntry.Websites.Add(homepage);
                            }
                        }
                        break;
                    // The personal-info id maps to the profile Rel.
                    case GoogleContactFieldID.GoogleContact_Personal_Info:
                        if (!UpdateSpecifiedRelationshipWeb(
                                contactEntry,
                                "profile",
                                0, strFieldValue))
                        {
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                Website homepage = new Website();
                                homepage.Href = strFieldValue;
                                homepage.Rel = "profile";
                                contactEntry.Websites.Add(homepage);
                            }
                        }
                        break;

                    // IM ids are matched by Protocol at index 0. New accounts get the other Rel
                    // along with that protocol.
                    case GoogleContactFieldID.GoogleContact_Msn:
                        if (!UpdateSpecifiedRelationshipIMAddress(
                                contactEntry,
                                 "http://schemas.google.com/g/2005#MSN",
                                 0, strFieldValue))
                        {
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                // The MSN case passes the value to the IMAddress constructor,
                                // while the other IM cases set Address on an empty object instead.
                                IMAddress ims = new IMAddress(strFieldValue);
                                ims.Rel = "http://schemas.google.com/g/2005#other";
                                ims.Protocol = "http://schemas.google.com/g/2005#MSN";
                                contactEntry.IMs.Add(ims);
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Skype:
                        if (!UpdateSpecifiedRelationshipIMAddress(
                                contactEntry,
                                "http://schemas.google.com/g/2005#SKYPE",
                                0, strFieldValue))
                        {
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                IMAddress ims = new IMAddress();
                                ims.Rel = "http://schemas.google.com/g/2005#other";
                                ims.Address = strFieldValue;
                                ims.Protocol = "http://schemas.google.com/g/2005#SKYPE";
                                contactEntry.IMs.Add(ims);
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_GoogleTalk:
                        if (!UpdateSpecifiedRelationshipIMAddress(
                                contactEntry,
                                "http://schemas.google.com/g/2005#GOOGLE_TALK",
                                0, strFieldValue))
                        {
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                IMAddress ims = new IMAddress();
                                ims.Rel = "http://schemas.google.com/g/2005#other";
                                ims.Address = strFieldValue;
                                ims.Protocol = "http://schemas.google.com/g/2005#GOOGLE_TALK";
                                contactEntry.IMs.Add(ims);
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_AIM:
                        if (!UpdateSpecifiedRelationshipIMAddress(
                                contactEntry,
                                "http://schemas.google.com/g/2005#AIM",
                                0, strFieldValue))
                        {
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                IMAddress ims = new IMAddress();
                                ims.Rel = "http://schemas.google.com/g/2005#other";
                                ims.Address = strFieldValue;
                                ims.Protocol = "http://schemas.google.com/g/2005#AIM";
                                contactEntry.IMs.Add(ims);
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_QQ:
                        if (!UpdateSpecifiedRelationshipIMAddress(
                                contactEntry,
                                "http://schemas.google.com/g/2005#QQ",
                                0, strFieldValue))
                        {
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                IMAddress ims = new IMAddress();
                                ims.Address = strFieldValue;
                                ims.Rel = "http://schemas.google.com/g/2005#other";
                                ims.Protocol = "http://schemas.google.com/g/2005#QQ";
                                contactEntry.IMs.Add(ims);
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Yahoo:
                        if (!UpdateSpecifiedRelationshipIMAddress(
                                contactEntry,
                                "http://schemas.google.com/g/2005#YAHOO",
                                0, strFieldValue))
                        {
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                IMAddress ims = new IMAddress();
                                ims.Address = strFieldValue;
                                ims.Rel = "http://schemas.google.com/g/2005#other";
                                ims.Protocol = "http://schemas.google.com/g/2005#YAHOO";
                                contactEntry.IMs.Add(ims);
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_ICQ:
                        if (!UpdateSpecifiedRelationshipIMAddress(
                                contactEntry,
                                "http://schemas.google.com/g/2005#ICQ",
                                0, strFieldValue))
                        {
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                IMAddress ims = new IMAddress();
                                ims.Address = strFieldValue;
                                ims.Rel = "http://schemas.google.com/g/2005#other";
                                ims.Protocol = "http://schemas.google.com/g/2005#ICQ";
                                contactEntry.IMs.Add(ims);
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Jabber:
                        if (!UpdateSpecifiedRelationshipIMAddress(
                                contactEntry,
                                "http://schemas.google.com/g/2005#JABBER",
                                0, strFieldValue))
                        {
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                IMAddress ims = new IMAddress();
                                ims.Address = strFieldValue;
                                ims.Rel = "http://schemas.google.com/g/2005#other";
                                ims.Protocol = "http://schemas.google.com/g/2005#JABBER";
                                contactEntry.IMs.Add(ims);
                            }
                        }
                        break;
                    // A null value clears the nickname. Any other value, empty included, is stored
                    // as given.
                    case GoogleContactFieldID.GoogleContact_NickName:
                         contactEntry.Nickname=strFieldValue; 
                        break;
                    // Relations are matched by Rel at index 0. An empty value removes the first
                    // relation of that kind; another value replaces its text or adds a new
                    // relation.
                    case GoogleContactFieldID.GoogleContact_Spouse:
                        if (!UpdateSpecifiedRelationshipRelation(
                                contactEntry,
                                "spouse",
                                0, strFieldValue))
                        {
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                 Relation relation = new Relation();
                                relation.Value = strFieldValue;
                                relation.Rel = "spouse";
                                contactEntry.Relations.Add(relation);
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Child:
                        if (!UpdateSpecifiedRelationshipRelation(
                                contactEntry,
                                "child",
                                0, strFieldValue))
                        {
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                Relation relation = new Relation();
                                relation.Value = strFieldValue;
                                relation.Rel = "child";
                                contactEntry.Relations.Add(relation);
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Mother:
                        if (!UpdateSpecifiedRelationshipRelation(
                                contactEntry,
                                "mother",
                                0, strFieldValue))
                        {
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                Relation relation = new Relation();
                                relation.Value = strFieldValue;
                                relation.Rel = "mother";
                                contactEntry.Relations.Add(relation);
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Father:
                        if (!UpdateSpecifiedRelationshipRelation(
                                contactEntry,
                                "father",
                                0, strFieldValue))
                        {
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                Relation relation = new Relation();
                                relation.Value = strFieldValue;
                                relation.Rel = "father";
                                contactEntry.Relations.Add(relation);
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Parent:
                        if (!UpdateSpecifiedRelationshipRelation(
                                contactEntry,
                                "parent",
                                0, strFieldValue))
                        {
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                Relation relation = new Relation();
                                relation.Value = strFieldValue;
                                relation.Rel = "parent";
                                contactEntry.Relations.Add(relation);
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Brother:
                        if (!UpdateSpecifiedRelationshipRelation(
                                contactEntry,
                                "brother",
                                0, strFieldValue))
                        {
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                Relation relation = new Relation();
                                relation.Value = strFieldValue;
                                relation.Rel = "brother";
                                contactEntry.Relations.Add(relation);
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Sister:
                        if (!UpdateSpecifiedRelationshipRelation(
                                contactEntry,
                                "sister",
                                0, strFieldValue))
                        {
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                Relation relation = new Relation();
                                relation.Value = strFieldValue;
                                relation.Rel = "sister";
                                contactEntry.Relations.Add(relation);
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Friend:
                        if (!UpdateSpecifiedRelationshipRelation(
                                contactEntry,
                                "friend",
                                0, strFieldValue))
                        {
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                Relation relation = new Relation();
                                relation.Value = strFieldValue;
                                relation.Rel = "friend";
                                contactEntry.Relations.Add(relation);
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Relative:
                        if (!UpdateSpecifiedRelationshipRelation(
                                contactEntry,
                                "relative",
                                0, strFieldValue))
                        {
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                Relation relation = new Relation();
                                relation.Value = strFieldValue;
                                relation.Rel = "relative";
                                contactEntry.Relations.Add(relation);
                            }
                        }
                        break;
                    // The domestic-partner and referred-by Rels are hyphenated words, the same
                    // strings the read side compares with.
                    case GoogleContactFieldID.GoogleContact_Domestic_partner:
                        if (!UpdateSpecifiedRelationshipRelation(
                                contactEntry,
                                "domestic-partner",
                                0, strFieldValue))
                        {
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                Relation relation = new Relation();
                                relation.Value = strFieldValue;
                                relation.Rel = "domestic-partner";
                                contactEntry.Relations.Add(relation);
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Manager:
                        if (!UpdateSpecifiedRelationshipRelation(
                                contactEntry,
                                "manager",
                                0, strFieldValue))
                        {
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                Relation relation = new Relation();
                                relation.Value = strFieldValue;
                                relation.Rel = "manager";
                                contactEntry.Relations.Add(relation);
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Assistant:
                        if (!UpdateSpecifiedRelationshipRelation(
                                contactEntry,
                                "assistant",
                                0, strFieldValue))
                        {
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                Relation relation = new Relation();
                                relation.Value = strFieldValue;
                                relation.Rel = "assistant";
                                contactEntry.Relations.Add(relation);
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Partner:
                        if (!UpdateSpecifiedRelationshipRelation(
                                contactEntry,
                                "partner",
                                0, strFieldValue))
                        {
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                Relation relation = new Relation();
                                relation.Value = strFieldValue;
                                relation.Rel = "partner";
                                contactEntry.Relations.Add(relation);
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Referred_by:
                        if (!UpdateSpecifiedRelationshipRelation(
                                contactEntry,
                                "referred-by",
                                0, strFieldValue))
                        {
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                Relation relation = new Relation();
                                relation.Value = strFieldValue;
                                relation.Rel = "referred-by";
                                contactEntry.Relations.Add(relation);
                            }
                        }
                        break;
                    // The text goes into an existing content element only; an entry without one is
                    // left without a note.
                    case GoogleContactFieldID.GoogleContact_Notes:
                        util.DebugMessage("SetGoogleContactField: GoogleContact_Notes " + strFieldValue );
                        if (contactEntry.Content !=null) 
                            contactEntry.Content.Content= strFieldValue;
                        break;
                    // Picture ids repeat UpdateCardImage's steps, with the side taken from the
                    // id's low four bits: 0 means front and anything else back. New links get
                    // different label text ending in the same markers, which is all the lookups
                    // test.
                    case GoogleContactFieldID.GoogleContact_PIC_ID_FRONT:
                    case GoogleContactFieldID.GoogleContact_PIC_ID_BACK:
                        {
                            // Without an album helper the call fails before touching the entry.
                            if (m_album == null)
                                return false;

                            ulong uIndex = googleContactFieldID % 16;
                            if (strFieldValue != null && strFieldValue.Length > 0)
                            {
                                string strAlbumID = null;
                                string strPhotoID = null;
                                string strPhotoURI = null;
                                // A failed upload returns false and leaves the entry unchanged.
                                if (m_album.AddPhoto(strFieldValue, ref strAlbumID, ref strPhotoID, ref strPhotoURI) == false)
                                    return false;

                                bool bExist = false;
                                foreach (Website web in contactEntry.Websites)
                                {
                                    if (uIndex == 0)//Front
                                    {
                                        if (web.Label != null)
                                        {
                                            int nPos = web.Label.IndexOf("[fci]");
                                            if (nPos >= 0)
                                            {
                                                web.Href = strPhotoURI;
                                                bExist = true;
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (web.Label != null)
                                        {
                                            int nPos = web.Label.IndexOf("[rci]");
                                            if (nPos >= 0)
                                            {
                                                web.Href = strPhotoURI;
                                                bExist = true;
                                                break;
                                            }
                                        }
                                    }

                                    if (bExist == true)
                                        break;

                                }

                                if (bExist == false)
                                {
                                    Website web = new Website();
                                    if (uIndex == 0)
                                        web.Label = "正面画像[fci]";
                                    else
                                        web.Label = " 背面画像[rci]";

                                    web.Href = strPhotoURI;

                                    if (strPhotoURI.Length > 0)
                                        contactEntry.Websites.Add(web);
                                }


                                bExist = false;
                                // Every [ciid] property is updated, as in UpdateCardImage, because
                                // the loop does not stop.
                                foreach (ExtendedProperty ep in contactEntry.ExtendedProperties)
                                {
                                    if (ep.Name.IndexOf("[ciid]") >= 0)
                                    {
                                        string strCusValue = ep.Value;

                                        if (uIndex == 0)
                                            SetIDtoCusValue(ref strCusValue, true, strAlbumID, strPhotoID);
                                        else
                                            SetIDtoCusValue(ref strCusValue, false, strAlbumID, strPhotoID);

                                        ep.Value = strCusValue;
                                        bExist = true;
                                    }
                                }


                                // With none found, a new CardImage[ciid] property holds just this
                                // side's ids.
                                if (bExist == false)
                                {
                                    string strCusValue = null;
                                    if (uIndex == 0)
                                        SetIDtoCusValue(ref strCusValue, true, strAlbumID, strPhotoID);
                                    else
                                        SetIDtoCusValue(ref strCusValue, false, strAlbumID, strPhotoID);

                                    ExtendedProperty ep = new ExtendedProperty();
                                    ep.Name = "CardImage[ciid]";
                                    ep.Value = strCusValue;
                                    if (strCusValue.Length > 0)
                                        contactEntry.ExtendedProperties.Add(ep);
                                }

                            }
                            else
                            {
                                //Clear bonding information
                                bool bExist = false;
                                // Removal drops the first link with this side's marker, then cuts
                                // only the first [ciid] property and removes it when it is left
                                // empty.
                                foreach (Website web in contactEntry.Websites)
                                {
                                    if (uIndex == 0)
                                    {
                                        if (web.Label != null && web.Label.IndexOf("[fci]") >= 0)
                                        {
                                            bExist = true;
                                            contactEntry.Websites.Remove(web);
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        if (web.Label != null && web.Label.IndexOf("[rci]") >= 0)
                                        {
                                            contactEntry.Websites.Remove(web);
                                            bExist = true;
                                            break;
                                        }
                                    }
                                }
                                bExist = false;
                                string strAlbumID = null;
                                string strPhotoID = null;

                                foreach (ExtendedProperty ep in contactEntry.ExtendedProperties)
                                {
                                    if (ep.Name.IndexOf("[ciid]") >= 0)
                                    {
                                        string strCusValue = ep.Value;
                                        if (uIndex == 0)
                                            ClearCusValue(ref strCusValue, true, ref strAlbumID, ref strPhotoID);
                                        else
                                            ClearCusValue(ref strCusValue, false, ref strAlbumID, ref strPhotoID);
                                        if (strCusValue.Length > 0)
                                            ep.Value = strCusValue;
                                        else
                                            contactEntry.ExtendedProperties.Remove(ep);

                                        bExist = true;
                                        break;
                                    }
                                }
                                // Deletion depends on a [ciid] property having been found, not on
                                // ids having been extracted from it.
                                if (bExist == true)
                                {
                                    //Now need to remove the old one
                                    m_album.DeletePhoto(strAlbumID, strPhotoID);

                                }



                            }
                        }
                        break;
                    // The value is used as a membership href as it is, and an existing membership
                    // with an equal href, compared with CompareTo, prevents a duplicate. Nothing
                    // in this case removes memberships.
                    case GoogleContactFieldID.GoogleContact_GROUP:
                        {
                            bool bExist = false;
                            foreach (GroupMembership gm in contactEntry.GroupMembership)
                            {
                                if (gm.HRef.CompareTo(strFieldValue) == 0)
                                {
                                    bExist = true;
                                }
                            }
                            if (bExist == false)
                            {
                                GroupMembership gm = new GroupMembership();
                                gm.HRef = strFieldValue;
                                contactEntry.GroupMembership.Add(gm);
                            }

                        }
                        break;
                    // Categories are kept in extended properties whose names contain [ctgy]. An
                    // empty value removes the first such property. A non-empty value overwrites
                    // every such property, since the loop does not stop, and a Category[ctgy]
                    // property is added when none exists.
                    case GoogleContactFieldID.GoogleContact_CATEGORY:
                        {
                            bool bExist = false;
                            foreach (ExtendedProperty ep in contactEntry.ExtendedProperties)
                            {

                                if (ep.Name.IndexOf("[ctgy]") >= 0)
                                {
                                    if (strFieldValue == null || strFieldValue.Length == 0)
                                    {
                                        contactEntry.ExtendedProperties.Remove(ep);
                                        bExist = true;
                                        break;
                                    }
                                    else
                                        ep.Value = strFieldValue;
                                    bExist = true;
                                }

                            }
                            if (bExist == false)
                            {
                                if (strFieldValue != null && strFieldValue.Length > 0)
                                {
                                    ExtendedProperty ep = new ExtendedProperty();
                                    ep.Name = "Category[ctgy]";
                                    ep.Value = strFieldValue;
                                    contactEntry.ExtendedProperties.Add(ep);
                                }
                            }
                        }
                        break;
                    // Ids with no case return false after a debug message; unlike the DateTime
                    // overload, unknown ids are reported here.
                    default:
                        util.DebugMessage("SetGoogleContactField(): can't find corresponding string field");
                        return (false);

                }

                return true;
            }
        }

        /// <summary>
        /// Merges one segment, shaped as key, id, then '*', into the packed id string. A null or
        /// empty string becomes the segment alone, a present key has its old segment swapped out,
        /// and otherwise the segment is appended. For "&amp;FAID=7*&amp;FPID=9*" with key
        /// "&amp;FAID=" and new segment "&amp;FAID=12*", the '*' at index 7 ends the old segment,
        /// giving "&amp;FAID=12*&amp;FPID=9*".
        /// </summary>
        private void ReplaceValue(ref string strCusValue, string strKey, string strValue)
        {
            if (strCusValue == null || strCusValue.Length == 0)
            {
                strCusValue = strValue;
            }
            else
            {


                int nKeyIdx = strCusValue.IndexOf(strKey);
                if (nKeyIdx >= 0)
                {
                    int nEndIdx = strCusValue.IndexOf("*", nKeyIdx);
                    // A key with no '*' after it gets the new segment appended, and the
                    // unterminated old text stays in front of it.
                    if (nEndIdx > 0)
                    {
                        // The head before the key is kept, strValue replaces the key, the old id
                        // and its '*', and the tail is taken from past that '*'.
                        strCusValue = strCusValue.Substring(0, nKeyIdx) + strValue + strCusValue.Substring(nEndIdx + 1, strCusValue.Length - nEndIdx - 1);
                    }
                    else
                    {
                        strCusValue += strValue;
                    }
                }
                else
                {
                    strCusValue += strValue;
                }
            }
        }
        /// <summary>
        /// Cuts nLength characters starting at nStartPos. A range past the end, a length of zero or
        /// less, or a negative start leaves the string as it was. From "ab&amp;FPID=9*cd", start 2
        /// and length 8 leave "abcd".
        /// </summary>
        private void RemoveString(ref string strSrc, int nStartPos, int nLength)
        {
            if ((nStartPos + nLength) > strSrc.Length)
                return;
            if (nLength <= 0)
                return;
            if (nStartPos < 0)
                return;
            string strHead = strSrc.Substring(0, nStartPos);
            string strEnd = strSrc.Substring(nStartPos + nLength, strSrc.Length - nLength - nStartPos);
            strSrc = strHead + strEnd;
        }
        /// <summary>
        /// Removes one side's album and photo segments from the packed string and returns the ids
        /// they held through the ref parameters. A key that is absent, or has no closing '*',
        /// leaves its id parameter unchanged. For the front side,
        /// "&amp;FAID=7*&amp;FPID=9*&amp;BAID=3*&amp;BPID=4*" yields album 7 and photo 9 and leaves
        /// "&amp;BAID=3*&amp;BPID=4*".
        /// </summary>
        private void ClearCusValue(ref string strCusValue, bool bFrontSide, ref string strAlbumID, ref string strPhotoID)
        {
            string strAlbumKey = null;
            string strPhotoKey = null;

            if (bFrontSide == true)
            {
                strAlbumKey = "&FAID=";
                strPhotoKey = "&FPID=";
            }
            else
            {
                strAlbumKey = "&BAID=";
                strPhotoKey = "&BPID=";
            }

            // The album segment is cut before the photo key is searched for, so the photo position
            // is found in the shortened string and is not thrown off by the cut.
            int nAlbumKeyIdx = strCusValue.IndexOf(strAlbumKey);

            if (nAlbumKeyIdx >= 0)
            {
                int nEndIdx = strCusValue.IndexOf("*", nAlbumKeyIdx);
                // IndexOf gives -1 when no '*' follows, and that fails this test because the key
                // index is at least 0.
                if (nEndIdx >= nAlbumKeyIdx)
                {
                    int nIDIdx = nAlbumKeyIdx + strAlbumKey.Length;
                    strAlbumID = strCusValue.Substring(nIDIdx, nEndIdx - nIDIdx);
                    // The removed length runs from the key through the '*'. For "&FAID=7*" at
                    // index 0 that is 7 - 0 + 1 = 8 characters.
                    RemoveString(ref strCusValue, nAlbumKeyIdx, nEndIdx - nAlbumKeyIdx + 1);
                }
            }
            int nPhotoKeyIdx = strCusValue.IndexOf(strPhotoKey);

            if (nPhotoKeyIdx >= 0)
            {
                int nEndIdx = strCusValue.IndexOf("*", nPhotoKeyIdx);
                if (nEndIdx >= nPhotoKeyIdx)
                {
                    int nIDIdx = nPhotoKeyIdx + strPhotoKey.Length;
                    strPhotoID = strCusValue.Substring(nIDIdx, nEndIdx - nIDIdx);
                    RemoveString(ref strCusValue, nPhotoKeyIdx, nEndIdx - nPhotoKeyIdx + 1);
                }
            }
        }

        /// <summary>
        /// Writes one side's album and photo ids into the packed string, album first, each through
        /// ReplaceValue. Starting from null, front ids 7 and 9 give "&amp;FAID=7*&amp;FPID=9*".
        /// Back ids 3 and 4 applied to that append "&amp;BAID=3*&amp;BPID=4*".
        /// </summary>
        private void SetIDtoCusValue(ref string strCusValue, bool bFrontSide, string strAlbumID, string strPhotoID)
        {
            string strAlbumKey = null;
            string strPhotoKey = null;
            string strAlbumKeyFull = null;
            string strPhotoKeyFull = null;

            if (bFrontSide == true)
            {
                strAlbumKey = "&FAID=";
                strAlbumKeyFull = strAlbumKey + strAlbumID + "*";
            }
            else
            {
                strAlbumKey = "&BAID=";
                strAlbumKeyFull = strAlbumKey + strAlbumID + "*";
            }
            // A null string becomes just the album segment here, so the photo call below always
            // receives a non-empty string and appends or replaces its segment.
            ReplaceValue(ref strCusValue, strAlbumKey, strAlbumKeyFull);


            if (bFrontSide == true)
            {
                strPhotoKey = "&FPID=";
                strPhotoKeyFull = strPhotoKey + strPhotoID + "*";
            }
            else
            {
                strPhotoKey = "&BPID=";
                strPhotoKeyFull = strPhotoKey + strPhotoID + "*";
            }
            ReplaceValue(ref strCusValue, strPhotoKey, strPhotoKeyFull);

        }
        /// <summary>
        /// Hands back the entry's photo link through uriphoto. When the URI is not pooled, it
        /// writes a debug message, returns false and leaves uriphoto alone.
        /// </summary>
        public bool GetGoogleContactUri(string strURI, UInt64 googleContactFieldID, ref Uri uriphoto)
        {
            // Access the contact
            IGoogleContact editingContact= new GoogleContact();


            if (openedContacts.FindContact(strURI, ref editingContact) == false)
            {
                util.DebugMessage("error to find contact, uri:" + strURI);
                return false;
            }
            else
            {
                ContactEntry contactEntry = editingContact.GetContactEntry();
                uriphoto = contactEntry.PhotoUri;
                return true;
            }

        }
        /// <summary>
        /// Reads a date field into timeValue. When the contact has no birthday or no matching
        /// event, timeValue keeps the caller's value and true is still returned; only ids without a
        /// case and unpooled URIs give false.
        /// </summary>
        public bool GetGoogleContactField(string strURI, UInt64 googleContactFieldID, ref DateTime timeValue)
        {
            // Access the contact
            IGoogleContact editingContact = new GoogleContact();


            if (openedContacts.FindContact(strURI, ref editingContact) == false)
            {
                util.DebugMessage("error to find contact, uri:" + strURI);
                return false;
            }
            else
            {
                ContactEntry contactEntry = editingContact.GetContactEntry();
                util.DebugMessage("GetGoogleContactField in time id= " + ((GoogleContactFieldID)googleContactFieldID).ToString());
                switch ((GoogleContactFieldID)googleContactFieldID)
                {
                    case GoogleContactFieldID.GoogleContact_Birthday:
                        if (contactEntry.Birthday != null)
                        {
                            // The text is parsed with a culture-independent format object, so
                            // "1985-03-07" gives midnight on that date. Text that does not parse
                            // throws FormatException out of this method.
                            timeValue = Convert.ToDateTime(contactEntry.Birthday, new System.Globalization.DateTimeFormatInfo());
                        }
                        break;

                    // The first anniversary event supplies its start time. An event with no When
                    // leaves timeValue unchanged.
                    case GoogleContactFieldID.GoogleContact_ANNIVERSARY:
                        for (int i = 0; i < contactEntry.Events.Count; i++)
                        {
                            Google.GData.Contacts.Event evt = contactEntry.Events[i];
                            if (evt.Relation == "anniversary")
                            {
                                if (evt.When != null)
                                    timeValue = evt.When.StartTime;
                                break;
                            }
                        }
                        break;

                    case GoogleContactFieldID.GoogleContact_Other_Event:
                        for (int i = 0; i < contactEntry.Events.Count; i++)
                        {
                            Google.GData.Contacts.Event evt = contactEntry.Events[i];
                            if (evt.Relation == "other")
                            {
                                if (evt.When != null)
                                    timeValue = evt.When.StartTime;
                                break;
                            }
                        }
                        break;

                    // Returns the entry's Updated time as held in memory.
                    case GoogleContactFieldID.GoogleContact_Update_Time:
                        timeValue = contactEntry.Updated;
  
                        break;
                    default:
                        util.DebugMessage("error to get Field :" + Convert.ToString(googleContactFieldID));
                        return false;
                }
                util.DebugMessage("GetGoogleContactField end");
                return true;
            }
        }
        /// <summary>
        /// Reads one field into strFieldValue. For most ids the value is assigned only when a match
        /// is found, so strFieldValue otherwise keeps what the caller passed in. The work and home
        /// address ids append to it instead. Returns true for every pooled contact, even for an id
        /// with no case.
        /// </summary>
        public bool GetGoogleContactField(string strURI, UInt64 googleContactFieldID, ref String strFieldValue)
        {
            util.DebugMessage("GetGoogleContactField in string id= " + ((GoogleContactFieldID)googleContactFieldID).ToString());
  
            // Access the contact
            IGoogleContact editingContact = new GoogleContact();


            if (openedContacts.FindContact(strURI, ref editingContact) == false)
            {
                return false;
            }
            else
            {
                ContactEntry contactEntry = editingContact.GetContactEntry();
                // uIndex, and the uSeq declared in the work-address case, are reused by later
                // cases because switch sections share one scope. Each case resets them before
                // counting.
                ulong uIndex = 0;
                switch ((GoogleContactFieldID)googleContactFieldID)
                {
                    // Name parts are assigned only when both the name element and the part exist;
                    // otherwise strFieldValue keeps the caller's value.
                    case GoogleContactFieldID.GoogleContact_Name:
                        {
                            if (contactEntry.Name != null)
                            {
                                if (contactEntry.Name.FullName != null)
                                    strFieldValue = contactEntry.Name.FullName;
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_First_Name:
                        {
                            if (contactEntry.Name != null)
                            {
                                if (contactEntry.Name.GivenName != null)
                                    strFieldValue = contactEntry.Name.GivenName;
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Frist_Name_Pronu:
                        {
                            if (contactEntry.Name != null)
                            {
                                if (contactEntry.Name.GivenNamePhonetics != null)
                                    strFieldValue = contactEntry.Name.GivenNamePhonetics;
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Last_Name:
                        {
                            if (contactEntry.Name != null)
                            {
                                if (contactEntry.Name.FamilyName != null)
                                    strFieldValue = contactEntry.Name.FamilyName;
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Last_Name_Pronu:
                        {
                            if (contactEntry.Name != null)
                            {
                                if (contactEntry.Name.FamilyNamePhonetics != null)
                                    strFieldValue = contactEntry.Name.FamilyNamePhonetics;
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Middle_Name_Pronu:
                        {
                            if (contactEntry.Name != null)
                            {
                                if (contactEntry.Name.AdditionalNamePhonetics != null)
                                    strFieldValue = contactEntry.Name.AdditionalNamePhonetics;
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Middle_Name:
                        {
                            if (contactEntry.Name != null)
                            {
                                if (contactEntry.Name.AdditionalName != null)
                                    strFieldValue = contactEntry.Name.AdditionalName;
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Company:
                        // The first organization with the work Rel and a non-null name supplies
                        // the company, and organizations with other Rels are skipped.
                        for (int i = 0; i < contactEntry.Organizations.Count; i++)
                        {
                            Organization org = contactEntry.Organizations[i];
                            if (org.Name != null)
                            {
                                if (org.Rel == "http://schemas.google.com/g/2005#work")
                                {
                                    strFieldValue = org.Name.ToString();
                                    break;
                                }
                            }
                        }
                        break;
                    // Compony--Yomi
                    case GoogleContactFieldID.GoogleContact_Compony_Pronu:
                        {
                            // The first user-defined field whose key contains [orgyomi] supplies
                            // the value.
                            foreach (UserDefinedField udf in contactEntry.UserDefinedFields)
                            {
                                if (udf.Key.IndexOf("[orgyomi]") >= 0)
                                {
                                    strFieldValue = udf.Value;
                                    break;
                                }
                            }
                        }
                        break;
                    // Same first-work-organization rule for the department. A single-space
                    // department written by the setter comes back as a space.
                    case GoogleContactFieldID.GoogleContact_Department:
                        for (int i = 0; i < contactEntry.Organizations.Count; i++)
                        {
                            Organization org = contactEntry.Organizations[i];
                            if (org.Department != null)
                            {
                                if (org.Rel == "http://schemas.google.com/g/2005#work")
                                {
                                    strFieldValue = org.Department.ToString();
                                    break;
                                }
                            }
                        }
                        break;
                    // Notes come from the text of the content element.
                    case GoogleContactFieldID.GoogleContact_Notes:
                        if (contactEntry.Content.Content != null)
                            strFieldValue = contactEntry.Content.Content;
                        break;
                    // Same first-work-organization rule for the title.
                    case GoogleContactFieldID.GoogleContact_Title:
                        for (int i = 0; i < contactEntry.Organizations.Count; i++)
                        {
                            Organization org = contactEntry.Organizations[i];
                            if (org.Title != null)
                            {
                                if (org.Rel == "http://schemas.google.com/g/2005#work")
                                {
                                    strFieldValue = org.Title.ToString();
                                    break;
                                }
                            }
                        }
                        break;                    

                    case GoogleContactFieldID.GoogleContact_Work_Address:
                    case GoogleContactFieldID.GoogleContact_Work_Address_2:
                    case GoogleContactFieldID.GoogleContact_Work_Address_3:
                            util.DebugMessage("GoogleContact_Work_Address  ");
                            // The n-th address with the work Rel is joined as
                            // Street;City;Region;Postcode;Country, with null parts left empty, and
                            // appended to strFieldValue. Starting from null, an address holding
                            // only city Lyon and country France reads ";Lyon;;;France". When all
                            // five parts are null, FormattedAddress replaces the value instead.
                            uIndex = googleContactFieldID % 16;
                            ulong uSeq=0;
                            for (int i = 0; i < contactEntry.PostalAddresses.Count; i++)
                            {
                                util.DebugMessage("GoogleContact_Work_Address 1 " + i.ToString());
                                StructuredPostalAddress addr = contactEntry.PostalAddresses[i];
                                util.DebugMessage("GoogleContact_Work_Address 2 " + i.ToString());
                                // Null list entries are skipped without being counted.
                                if (addr == null)
                                    continue;

                                if (addr.Rel == "http://schemas.google.com/g/2005#work")
                                {
                                    util.DebugMessage("GoogleContact_Work_Address 3 " + i.ToString());
                                    if (uSeq == uIndex)
                                    {
                                        if (addr.Street != null || addr.City!=null || addr.Region!=null || addr.Postcode!=null || addr .Country !=null)
                                        {
                                            util.DebugMessage("GoogleContact_Work_Address 4 " + i.ToString());
                                            if (addr.Street != null)
                                                strFieldValue += addr.Street;
                                            strFieldValue += ";";
                                            if (addr.City != null)
                                                strFieldValue += addr.City;
                                            strFieldValue += ";";
                                            if (addr.Region != null)
                                                strFieldValue += addr.Region;
                                            strFieldValue += ";";
                                            if (addr.Postcode != null)
                                                strFieldValue += addr.Postcode;
                                            strFieldValue += ";";
                                            if (addr.Country != null)
                                                strFieldValue += addr.Country;
                                            util.DebugMessage("GoogleContact_Work_Address 5 " + i.ToString());
                                        }
                                        else
                                        {
                                            util.DebugMessage("GoogleContact_Work_Address 6 " + i.ToString());
                                            strFieldValue = addr.FormattedAddress;
                                            util.DebugMessage("GoogleContact_Work_Address 7 " + i.ToString());
                                        }

                                        break;
                                    }
                                    else
                                    {
                                        uSeq++;
                                    }
                                }
                            }
                        
                        break;
                    // Home addresses use the same counting and joining, with the home Rel.
                    case GoogleContactFieldID.GoogleContact_Personal_Address:
                    case GoogleContactFieldID.GoogleContact_Personal_Address_2:
                    case GoogleContactFieldID.GoogleContact_Personal_Address_3:
                        {
                                util.DebugMessage("personal addr ");
                                 uIndex = googleContactFieldID % 16;
                                 uSeq = 0;
                                for (int i = 0; i < contactEntry.PostalAddresses.Count; i++)
                                {
                                    util.DebugMessage("personal addr 1 " + i.ToString());
                                    StructuredPostalAddress addr = contactEntry.PostalAddresses[i];
                                    if (addr == null)
                                        continue;
                                    util.DebugMessage("personal addr 2 " + i.ToString());
                                    if (addr.Rel == "http://schemas.google.com/g/2005#home")
                                    {
                                        util.DebugMessage("personal addr 4 " + i.ToString());
                                        if (uSeq == uIndex)
                                        {
                                            util.DebugMessage("personal addr 5 " + i.ToString());
                                            if (addr.Street != null || addr.City != null || addr.Region != null || addr.Postcode != null || addr.Country != null)
                                            {
                                                util.DebugMessage("personal addr 6 " + i.ToString());
                                                if (addr.Street != null)
                                                    strFieldValue += addr.Street;
                                                strFieldValue += ";";
                                                if (addr.City != null)
                                                    strFieldValue += addr.City;
                                                strFieldValue += ";";
                                                if (addr.Region != null)
                                                    strFieldValue += addr.Region;
                                                strFieldValue += ";";
                                                if (addr.Postcode != null)
                                                    strFieldValue += addr.Postcode;
                                                strFieldValue += ";";
                                                if (addr.Country != null)
                                                    strFieldValue += addr.Country;
                                                util.DebugMessage("personal addr 7 " + i.ToString());
                                            }
                                            else
                                            {
                                                util.DebugMessage("personal addr 8 " + i.ToString());
                                                strFieldValue = addr.FormattedAddress;
                                                util.DebugMessage("personal addr 9 " + i.ToString());
                                            }

                                            break;
                                        }
                                        else
                                        {
                                            uSeq++;
                                        }
                                    }
                                }
                        }
                        break;
                    // The other address returns the FormattedAddress of the first match, not the
                    // joined parts.
                    case GoogleContactFieldID.GoogleContact_Other_Address:
                        for (int i = 0; i < contactEntry.PostalAddresses.Count; i++)
                        {
                            StructuredPostalAddress addr = contactEntry.PostalAddresses[i];
                            if (addr.Rel == "http://schemas.google.com/g/2005#other")
                            {
                                strFieldValue = addr.FormattedAddress;  
                                break;
                            }
                        }
                        break;
                    // The first phone with the other Rel supplies the number; a null value leaves
                    // strFieldValue alone.
                    case GoogleContactFieldID.GoogleContact_Other_Phone:
                        for (int i = 0; i < contactEntry.Phonenumbers.Count; i++)
                        {
                            PhoneNumber pNum = contactEntry.Phonenumbers[i];
                            if (pNum.Rel == "http://schemas.google.com/g/2005#other")
                            {
                                if (pNum.Value != null)
                                    strFieldValue = pNum.Value.ToString();
                                break;
                            }
                        }
                        break;
                    // Returns the n-th phone with the work Rel, counted only among phones with
                    // that Rel. With phones [work A, mobile B, work C], an id whose low four bits
                    // are 1 gives C.
                    case GoogleContactFieldID.GoogleContact_Work_Phone:
                    case GoogleContactFieldID.GoogleContact_Work_Phone_2:
                    case GoogleContactFieldID.GoogleContact_Work_Phone_3:
                    case GoogleContactFieldID.GoogleContact_Work_Phone_4:
                    case GoogleContactFieldID.GoogleContact_Work_Phone_5:
                    case GoogleContactFieldID.GoogleContact_Work_Phone_6:
                        uIndex = googleContactFieldID % 16;
                        uSeq = 0;
                        for (int i = 0; i < contactEntry.Phonenumbers.Count; i++)
                        {
                            PhoneNumber pNum = contactEntry.Phonenumbers[i];
                            if (pNum.Rel == "http://schemas.google.com/g/2005#work")
                            {
                                if (uSeq == uIndex)
                                {
                                    if (pNum.Value != null)
                                        strFieldValue = pNum.Value.ToString();
                                    break;
                                }
                                else
                                {
                                    uSeq++;
                                }
                            }                          
                        }
                        break;

                    // Home phones use the same n-th-match rule with the home Rel.
                    case GoogleContactFieldID.GoogleContact_Personal_Phone:
                    case GoogleContactFieldID.GoogleContact_Personal_Phone_2:
                    case GoogleContactFieldID.GoogleContact_Personal_Phone_3:
                    case GoogleContactFieldID.GoogleContact_Personal_Phone_4:
                    case GoogleContactFieldID.GoogleContact_Personal_Phone_5:
                    case GoogleContactFieldID.GoogleContact_Personal_Phone_6:
                        uIndex = googleContactFieldID % 16;
                        uSeq = 0;
                        for (int i = 0; i < contactEntry.Phonenumbers.Count; i++)
                        {
                            PhoneNumber pNum = contactEntry.Phonenumbers[i];
                            if (pNum.Rel == "http://schemas.google.com/g/2005#home")
                            {
                                if (uSeq == uIndex)
                                {
                                    if (pNum.Value != null)
                                        strFieldValue = pNum.Value.ToString();
                                    break;
                                }
                                else
                                {
                                    uSeq++;
                                }
                            }
                        }
                        break;

                    // Work faxes use the n-th-match rule with the work_fax Rel, and null entries
                    // are skipped without counting.
                    case GoogleContactFieldID.GoogleContact_Work_Fax:
                    case GoogleContactFieldID.GoogleContact_Work_Fax_2:
                    case GoogleContactFieldID.GoogleContact_Work_Fax_3:
                    case GoogleContactFieldID.GoogleContact_Work_Fax_4:
                    case GoogleContactFieldID.GoogleContact_Work_Fax_5:
                    case GoogleContactFieldID.GoogleContact_Work_Fax_6:
                        {
                             uIndex = googleContactFieldID % 16;
                             uSeq = 0;
                            for (int i = 0; i < contactEntry.Phonenumbers.Count; i++)
                            {
                                util.DebugMessage("GoogleContact_Work_Fax 3");
                                PhoneNumber pNum = contactEntry.Phonenumbers[i];
                                if (pNum == null)
                                    continue;
                                if (pNum.Rel == "http://schemas.google.com/g/2005#work_fax")
                                {
                                    if (uSeq == uIndex)
                                    {
                                        util.DebugMessage("GoogleContact_Work_Fax 4");
                                        if (pNum.Value != null)
                                            strFieldValue = pNum.Value.ToString();
                                        util.DebugMessage("GoogleContact_Work_Fax 5");
                                        break;
                                    }
                                    else
                                    {
                                        uSeq++;
                                    }
                                }

                            }
                        }
                        util.DebugMessage("GoogleContact_Work_Fax 6");
                        break;

                    // Personal faxes use the home_fax Rel, again skipping null entries.
                    case GoogleContactFieldID.GoogleContact_Personal_Fax:
                    case GoogleContactFieldID.GoogleContact_Personal_Fax_2:
                    case GoogleContactFieldID.GoogleContact_Personal_Fax_3:
                    case GoogleContactFieldID.GoogleContact_Personal_Fax_4:
                    case GoogleContactFieldID.GoogleContact_Personal_Fax_5:
                    case GoogleContactFieldID.GoogleContact_Personal_Fax_6:
                        {
                             uIndex = googleContactFieldID % 16;
                             uSeq = 0;
                            for (int i = 0; i < contactEntry.Phonenumbers.Count; i++)
                            {
                                PhoneNumber pNum = contactEntry.Phonenumbers[i];
                                if (pNum == null)
                                    continue;
                                if (pNum.Rel == "http://schemas.google.com/g/2005#home_fax")
                                {

                                    if (uSeq == uIndex)
                                    {
                                        if (pNum.Value != null)
                                            strFieldValue = pNum.Value.ToString();
                                        break;
                                    }
                                    else
                                    {
                                        uSeq++;
                                    }
                                }

                            }
                        }
                        break;

                    // Mobile numbers use their own counter, uSeqm, with the same n-th-match rule.
                    case GoogleContactFieldID.GoogleContact_Mobile:
                    case GoogleContactFieldID.GoogleContact_Mobile_2:
                    case GoogleContactFieldID.GoogleContact_Mobile_3:
                    case GoogleContactFieldID.GoogleContact_Mobile_4:
                    case GoogleContactFieldID.GoogleContact_Mobile_5:
                    case GoogleContactFieldID.GoogleContact_Mobile_6:
                        {
                            uIndex = googleContactFieldID % 16;
                            ulong uSeqm = 0;
                            for (int i = 0; i < contactEntry.Phonenumbers.Count; i++)
                            {
                                PhoneNumber pNum = contactEntry.Phonenumbers[i];
                                if (pNum.Rel == "http://schemas.google.com/g/2005#mobile")
                                {
                                    if (uSeqm == uIndex)
                                    {
                                        if (pNum.Value != null)
                                            strFieldValue = pNum.Value.ToString();
                                        break;
                                    }
                                    else
                                    {
                                        uSeqm++;
                                    }

                                }

                            }
                        }
                        break;

                    // The pager counter starts at 0 and is tested before any increment, so the
                    // first pager number is returned.
                    case GoogleContactFieldID.GoogleContact_Pager:
                        {
                            int uIndex1 = 0;
                            for (int i = 0; i < contactEntry.Phonenumbers.Count; i++)
                            {
                                PhoneNumber pNum = contactEntry.Phonenumbers[i];
                                if (pNum.Rel == "http://schemas.google.com/g/2005#pager")
                                {
                                    if (uIndex1 == 0)
                                    {
                                        if (pNum.Value != null)
                                            strFieldValue = pNum.Value.ToString();
                                        break;
                                    }
                                    else
                                    {
                                        uIndex1++;
                                    }
                                }
                            }
                        }
                        break;

                    // The Address of the n-th e-mail with the work Rel is returned.
                    case GoogleContactFieldID.GoogleContact_Work_EMail:
                    case GoogleContactFieldID.GoogleContact_Work_EMail_2:
                    case GoogleContactFieldID.GoogleContact_Work_EMail_3:
                            uIndex = googleContactFieldID % 16;
                             uSeq = 0;
                            for (int i = 0; i < contactEntry.Emails.Count; i++)
                            {
                                EMail email = contactEntry.Emails[i];
                                if (email.Rel == "http://schemas.google.com/g/2005#work")
                                {
                                    if (uIndex == uSeq)
                                    {
                                        strFieldValue = email.Address.ToString();
                                        break;
                                    }
                                    else
                                    {
                                        uSeq++;
                                    }
                                }
                            }
                        break;

                    // Personal e-mails use the home Rel with the same rule.
                    case GoogleContactFieldID.GoogleContact_Personal_EMail:
                    case GoogleContactFieldID.GoogleContact_Personal_EMail_2:
                    case GoogleContactFieldID.GoogleContact_Personal_EMail_3:
                             uIndex = googleContactFieldID % 16;
                             uSeq = 0;
                            for (int i = 0; i < contactEntry.Emails.Count; i++)
                            {
                                EMail email = contactEntry.Emails[i];
                                if (email.Rel == "http://schemas.google.com/g/2005#home")
                                {
                                    if (uIndex == uSeq)
                                    {
                                        strFieldValue = email.Address.ToString();
                                        break;
                                    }
                                    else
                                    {
                                        uSeq++;
                                    }
                                }
                            }
                        break;

                    // Returns the first e-mail with the other Rel that is not marked primary.
                    case GoogleContactFieldID.GoogleContact_Other_EMail:
                            for (int i = 0; i < contactEntry.Emails.Count; i++)
                            {
                                EMail email = contactEntry.Emails[i];
                                if (email.Rel == "http://schemas.google.com/g/2005#other" && email.Primary == false)
                                {
                                    strFieldValue = email.Address.ToString();
                                    break;
                                }
                            }
                        break;

                    // Office sites give the link of the n-th website whose Rel is work.
                    case GoogleContactFieldID.GoogleContact_Office_Web:
                    case GoogleContactFieldID.GoogleContact_Office_Web_2:
                    case GoogleContactFieldID.GoogleContact_Office_Web_3:
                             uIndex = googleContactFieldID % 16;
                            uSeq = 0;
                            for (int i = 0; i < contactEntry.Websites.Count; i++)
                            {
                                Website site = contactEntry.Websites[i];
                                if (site.Rel == "work")
                                {
                                    if (uIndex == uSeq)
                                    {
                                        strFieldValue = site.Href;
                                        break;
                                    }
                                    else
                                    {
                                        uSeq++;
                                    }
                                }
                            }
                        break;

                    // Home sites give the link of the n-th website whose Rel is home-page.
                    case GoogleContactFieldID.GoogleContact_Home_Web:
                    case GoogleContactFieldID.GoogleContact_Home_Web_2:
                    case GoogleContactFieldID.GoogleContact_Home_Web_3:
                             uIndex = googleContactFieldID % 16;
                            uSeq = 0;
                            for (int i = 0; i < contactEntry.Websites.Count; i++)
                            {
                                Website site = contactEntry.Websites[i];
                                if (site.Rel == "home-page")
                                {
                                    if (uIndex == uSeq)
                                    {
                                        strFieldValue = site .Href;
                                        break;
                                    }
                                    else
                                    {
                                        uSeq++;
                                    }
                                }
                            }
                        break;
                    // Each single web id returns the link of the first website with its short Rel.
                    case GoogleContactFieldID.GoogleContact_OTHER_WEB:
                            for (int i = 0; i < contactEntry.Websites.Count; i++)
                            {
                                Website site = contactEntry.Websites[i];
                                if (site.Rel == "other")
                                {
                                    strFieldValue = site.Href;
                                    break;
                                }
                            }
                        break;
                    case GoogleContactFieldID.GoogleContact_HomePage:
                            for (int i = 0; i < contactEntry.Websites.Count; i++)
                            {
                                Website site = contactEntry.Websites[i];
                                if (site.Rel == "home-page")
                                {
                                    strFieldValue = site.Href;
                                    break;
                                }
                            }
                        break;
                    case GoogleContactFieldID.GoogleContact_Ftp:
                            for (int i = 0; i < contactEntry.Websites.Count; i++)
                            {
                                Website site = contactEntry.Websites[i];
                                if (site.Rel == "ftp")
                                {
                                    strFieldValue = site.Href;
                                    break;
                                }
                            }
                        break;
                    case GoogleContactFieldID.GoogleContact_Blog:
                            for (int i = 0; i < contactEntry.Websites.Count; i++)
                            {
                                Website site = contactEntry.Websites[i];
                                if (site.Rel == "blog")
                                {
                                    strFieldValue = site.Href;
                                    break;
                                }
                            }
                        break;
                    case GoogleContactFieldID.GoogleContact_Personal_Info:
                            for (int i = 0; i < contactEntry.Websites.Count; i++)
                            {
                                Website site = contactEntry.Websites[i];
                                if (site.Rel == "profile")
                                {
                                    strFieldValue = site.Href;
                                    break;
                                }
                            }
                        break;

                    // IM ids return the Address of the first account with the matching protocol.
                    case GoogleContactFieldID.GoogleContact_Msn:
                        for (int i = 0; i < contactEntry.IMs.Count; i++)
                        {
                            IMAddress ims = contactEntry.IMs[i];
                            if (ims.Protocol == "http://schemas.google.com/g/2005#MSN")
                            {
                                strFieldValue = ims.Address.ToString();
                                break;
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Skype:
                        for (int i = 0; i < contactEntry.IMs.Count; i++)
                        {
                            IMAddress ims = contactEntry.IMs[i];
                            if (ims.Protocol == "http://schemas.google.com/g/2005#SKYPE")
                            {
                                strFieldValue = ims.Address.ToString();
                                break;
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_GoogleTalk:
                        for (int i = 0; i < contactEntry.IMs.Count; i++)
                        {
                            IMAddress ims = contactEntry.IMs[i];
                            if (ims.Protocol == "http://schemas.google.com/g/2005#GOOGLE_TALK")
                            {
                                strFieldValue = ims.Address.ToString();
                                break;
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_AIM:
                        for (int i = 0; i < contactEntry.IMs.Count; i++)
                        {
                            IMAddress ims = contactEntry.IMs[i];
                            if (ims.Protocol == "http://schemas.google.com/g/2005#AIM")
                            {
                                strFieldValue = ims.Address.ToString();
                                break;
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_QQ:
                        for (int i = 0; i < contactEntry.IMs.Count; i++)
                        {
                            IMAddress ims = contactEntry.IMs[i];
                            if (ims.Protocol == "http://schemas.google.com/g/2005#QQ")
                            {
                                strFieldValue = ims.Address.ToString();
                                break;
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Yahoo:
                        for (int i = 0; i < contactEntry.IMs.Count; i++)
                        {
                            IMAddress ims = contactEntry.IMs[i];
                            if (ims.Protocol == "http://schemas.google.com/g/2005#YAHOO")
                            {
                                strFieldValue = ims.Address.ToString();
                                break;
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_ICQ:
                        for (int i = 0; i < contactEntry.IMs.Count; i++)
                        {
                            IMAddress ims = contactEntry.IMs[i];
                            if (ims.Protocol == "http://schemas.google.com/g/2005#ICQ")
                            {
                                strFieldValue = ims.Address.ToString();
                                break;
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Jabber:
                        for (int i = 0; i < contactEntry.IMs.Count; i++)
                        {
                            IMAddress ims = contactEntry.IMs[i];
                            if (ims.Protocol == "http://schemas.google.com/g/2005#JABBER")
                            {
                                strFieldValue = ims.Address.ToString();
                                break;
                            }
                        }
                        break;
                    // A null nickname leaves strFieldValue unchanged.
                    case GoogleContactFieldID.GoogleContact_NickName:
                        if ( contactEntry.Nickname !=null)
                            strFieldValue = contactEntry.Nickname .ToString() ;
                        break;
                    // Relation ids return the text of the first relation with the matching Rel.
                    case GoogleContactFieldID.GoogleContact_Spouse:
                        for (int i = 0; i < contactEntry.Relations.Count; i++)
                        {
                            Relation relation = contactEntry.Relations[i];
                            if (relation.Rel == "spouse")
                            {
                                strFieldValue = relation.Value;
                                break;
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Child:
                        for (int i = 0; i < contactEntry.Relations.Count; i++)
                        {
                            Relation relation = contactEntry.Relations[i];
                            if (relation.Rel == "child")
                            {
                                strFieldValue = relation.Value;
                                break;
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Mother:
                        for (int i = 0; i < contactEntry.Relations.Count; i++)
                        {
                            Relation relation = contactEntry.Relations[i];
                            if (relation.Rel == "mother")
                            {
                                strFieldValue = relation.Value;
                                break;
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Father:
                        for (int i = 0; i < contactEntry.Relations.Count; i++)
                        {
                            Relation relation = contactEntry.Relations[i];
                            if (relation.Rel == "father")
                            {
                                strFieldValue = relation.Value;
                                break;
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Parent:
                        for (int i = 0; i < contactEntry.Relations.Count; i++)
                        {
                            Relation relation = contactEntry.Relations[i];
                            if (relation.Rel == "parent")
                            {
                                strFieldValue = relation.Value;
                                break;
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Brother:
                        for (int i = 0; i < contactEntry.Relations.Count; i++)
                        {
                            Relation relation = contactEntry.Relations[i];
                            if (relation.Rel == "brother")
                            {
                                strFieldValue = relation.Value;
                                break;
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Sister:
                        for (int i = 0; i < contactEntry.Relations.Count; i++)
                        {
                            Relation relation = contactEntry.Relations[i];
                            if (relation.Rel == "sister")
                            {
                                strFieldValue = relation.Value;
                                break;
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Friend:
                        for (int i = 0; i < contactEntry.Relations.Count; i++)
                        {
                            Relation relation = contactEntry.Relations[i];
                            if (relation.Rel == "friend")
                            {
                                strFieldValue = relation.Value;
                                break;
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Relative:
                        for (int i = 0; i < contactEntry.Relations.Count; i++)
                        {
                            Relation relation = contactEntry.Relations[i];
                            if (relation.Rel == "relative")
                            {
                                strFieldValue = relation.Value;
                                break;
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Domestic_partner:

                        for (int i = 0; i < contactEntry.Relations.Count; i++)
                        {
                            Relation relation = contactEntry.Relations[i];
                            if (relation.Rel == "domestic-partner")
                            {
                                strFieldValue = relation.Value;
                                break;
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Manager:
                        for (int i = 0; i < contactEntry.Relations.Count; i++)
                        {
                            Relation relation = contactEntry.Relations[i];
                            if (relation.Rel == "manager")
                            {
                                strFieldValue = relation.Value;
                                break;
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Assistant:
                        for (int i = 0; i < contactEntry.Relations.Count; i++)
                        {
                            Relation relation = contactEntry.Relations[i];
                            if (relation.Rel == "assistant")
                            {
                                strFieldValue = relation.Value;
                                break;
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Partner:
                        for (int i = 0; i < contactEntry.Relations.Count; i++)
                        {
                            Relation relation = contactEntry.Relations[i];
                            if (relation.Rel == "partner")
                            {
                                strFieldValue = relation.Value;
                                break;
                            }
                        }
                        break;
                    case GoogleContactFieldID.GoogleContact_Referred_by:
                        for (int i = 0; i < contactEntry.Relations.Count; i++)
                        {
                            Relation relation = contactEntry.Relations[i];
                            if (relation.Rel == "referred-by")
                            {
                                strFieldValue = relation.Value;
                                break;
                            }
                        }
                        break;

                    // Reads the first [ciid] property, extracts the ids for the side chosen by the
                    // low four bits, and downloads the photo the same way GetCardImage does.
                    case GoogleContactFieldID.GoogleContact_PIC_ID_FRONT:
                    case GoogleContactFieldID.GoogleContact_PIC_ID_BACK:
                                uIndex = googleContactFieldID % 16;
                            string strCusValue = null;
                            for (int i = 0; i < contactEntry.ExtendedProperties.Count; i++)
                            {
                                ExtendedProperty ep = contactEntry.ExtendedProperties[i];
                                if (ep.Name.IndexOf("[ciid]") >= 0)
                                {
                                    strCusValue = ep.Value;
                                    break;
                                }
                            }
                            string strAlbumID = null;
                            string strPhotoID = null;
                            bool bRet = false;
                            // Low four bits of 0 read the front ids, and anything else reads the
                            // back ids.
                            if (uIndex == 0)
                                bRet = CusValueToID(strCusValue, true, ref strAlbumID, ref strPhotoID);
                            else
                                bRet = CusValueToID(strCusValue, false, ref strAlbumID, ref strPhotoID);
                            // The file gets a new GUID name in the same local application data
                            // subfolder. strFieldValue receives the path only when GetPhoto
                            // succeeds.
                            if (bRet == true && m_album != null)
                            {
                                string strFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + "\\Worldcard7\\";
                                if (Directory.Exists(strFilePath) == false)
                                    Directory.CreateDirectory(strFilePath);
                              
                                strFilePath = strFilePath + System.Guid.NewGuid().ToString() + ".jpg";
                                if (m_album.GetPhoto(strAlbumID, strPhotoID, ref strFilePath) == true)
                                {
                                    strFieldValue = strFilePath;
                                }
                            }
                        
                        break;
                    // Group membership by group id, as SetGoogleContactField writes it; the first
                    // membership is read.
                    case GoogleContactFieldID.GoogleContact_GROUP:
                        if (contactEntry.GroupMembership.Count > 0)
                            strFieldValue = contactEntry.GroupMembership[0].HRef;
                        break;
                    case GoogleContactFieldID.GoogleContact_CATEGORY:
                            for (int i = 0; i < contactEntry.ExtendedProperties.Count; i++)
                            {
                                ExtendedProperty ep = contactEntry.ExtendedProperties[i];
                                // No break, so the last "[ctgy]" property wins if
                                // there are several.
                                if (ep.Name.IndexOf("[ctgy]") >= 0)
                                {
                                    strFieldValue = ep.Value;
                                }
                            }
                        break;
                }
                return true;
            }
        }

        /// <summary>
        /// Returns true when the pool holds a contact for strURI, passing on the lookup's own
        /// result.
        /// </summary>
        public bool IsCurrentEditingContact(string strURI)
        {
            IGoogleContact editingContact = new GoogleContact();

            bool ret = openedContacts.FindContact(strURI, ref editingContact);
            if (ret == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Reads one side's album and photo ids out of the packed string without changing it. For
        /// "&amp;FAID=7*&amp;FPID=9*" and the front side, it yields album 7 and photo 9.
        /// </summary>
        private bool CusValueToID(string strCusValue, bool bFrontSide, ref string strAlbumID, ref string strPhotoID)
        {
            // A null or empty string gives false before any search.
            if (strCusValue == null || strCusValue.Length == 0)
                return false;

            bool bSucceed = false;
            if (bFrontSide == true)
            {
                int nAlbumKeyIdx = strCusValue.IndexOf("&FAID=");
                if (nAlbumKeyIdx >= 0)
                {
                    int nEndIdx = strCusValue.IndexOf("*", nAlbumKeyIdx);
                    if (nEndIdx >= nAlbumKeyIdx)
                    {
                        int nIDIdx = nAlbumKeyIdx + "&FAID=".Length;
                        strAlbumID = strCusValue.Substring(nIDIdx, nEndIdx - nIDIdx);
                        bSucceed = true;
                    }
                }
                // A missing album segment ends the search with false. The photo key is looked for
                // only after the album id is found.
                if (bSucceed == false)
                    return bSucceed;

                int nPhotoKeyIdx = strCusValue.IndexOf("&FPID=");
                if (nPhotoKeyIdx >= 0)
                {
                    int nEndIdx = strCusValue.IndexOf("*", nPhotoKeyIdx);
                    if (nEndIdx >= nPhotoKeyIdx)
                    {
                        int nIDIdx = nPhotoKeyIdx + "&FPID=".Length;
                        strPhotoID = strCusValue.Substring(nIDIdx, nEndIdx - nIDIdx);
                        // With both segments present, each id is the text between its key and the
                        // next '*'.
                        return true;
                    }
                }
            }
            else
            {
                int nAlbumKeyIdx = strCusValue.IndexOf("&BAID=");
                if (nAlbumKeyIdx >= 0)
                {
                    int nEndIdx = strCusValue.IndexOf("*", nAlbumKeyIdx);
                    if (nEndIdx >= nAlbumKeyIdx)
                    {
                        int nIDIdx = nAlbumKeyIdx + "&BAID=".Length;
                        strAlbumID = strCusValue.Substring(nIDIdx, nEndIdx - nIDIdx);
                        bSucceed = true;
                    }
                }
                if (bSucceed == false)
                    return bSucceed;

                int nPhotoKeyIdx = strCusValue.IndexOf("&BPID=");
                if (nPhotoKeyIdx >= 0)
                {
                    int nEndIdx = strCusValue.IndexOf("*", nPhotoKeyIdx);
                    if (nEndIdx >= nPhotoKeyIdx)
                    {
                        int nIDIdx = nPhotoKeyIdx + "&BPID=".Length;
                        strPhotoID = strCusValue.Substring(nIDIdx, nEndIdx - nIDIdx);
                        return true;
                    }
                }
            }
            // Reached only when the album id was found and the photo segment was not. It returns
            // true, with strPhotoID left as passed in.
            return bSucceed;
        }

        /// <summary>
        /// The lookup's result is not passed on, and true is returned in every case. The contact
        /// reference is whatever the pool leaves in it.
        /// </summary>
        public bool GetEditingContact(string strURI,ref IGoogleContact editingContact)
        { 
            openedContacts.FindContact(strURI, ref editingContact);
            return true;
        }

        /// <summary>
        /// Removes the contact only when the pool holds it, and returns false otherwise.
        /// </summary>
        public bool RemoveEditingContact(string strURI)
        {
            if (IsCurrentEditingContact(strURI) == true)
            {
                openedContacts.RemoveContact(strURI);
                return true ;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Splits a full address into street, city, region, postcode and country, in that order.
        /// Newlines are used as separators if present, otherwise ';'. Text with neither separator
        /// goes whole into FormattedAddress and no part is set. The parts held before are cleared
        /// first.
        /// </summary>
        private void FullAddrToPostAddr(ref StructuredPostalAddress PostAddr, string strFieldValue)
        {
            // Parts are cleared first, so a part missing from the new text does not keep its old
            // value.
            PostAddr.Street = null;
            PostAddr.City = null;
            PostAddr.Region = null;
            PostAddr.Postcode = null;
            PostAddr.Country = null;
            // A newline is tried as the separator first, and only text with no newline falls back
            // to ';'.
            string strFlag = "\n";

            int nStartIdx = 0;
            int nEndIdx = strFieldValue.IndexOf(strFlag, nStartIdx);
            if (nEndIdx < 0)
            {
                strFlag = ";";
                nEndIdx = strFieldValue.IndexOf(strFlag, nStartIdx);
            }
            if (nEndIdx < 0)
            {
                PostAddr.FormattedAddress = strFieldValue;
                return;
            }

            // nCateIdx counts segments by position with empty ones included, so positions keep
            // their meaning. In ";Lyon;;;France" the first segment is empty, and Lyon, as the
            // second, becomes City.
            int nCateIdx = 0;
            while (nEndIdx >= 0)
            {
                int nSec = nEndIdx - nStartIdx;
                if (nSec > 0)
                {
                    string strSegment = strFieldValue.Substring(nStartIdx, nSec);
                    // Segments after the fifth match no case and are dropped.
                    switch (nCateIdx)
                    {
                        case 0:
                            PostAddr.Street = strSegment;
                            break;

                        case 1:
                            PostAddr.City = strSegment;
                            break;

                        case 2:
                            PostAddr.Region = strSegment;
                            break;

                        case 3:
                            PostAddr.Postcode = strSegment;
                            break;

                        case 4:
                            PostAddr.Country = strSegment;
                            break;
                    }
                }

                // After each separator the search moves past it. When no separator is left, the
                // remaining text becomes Country if no earlier segment set it, so "Main St;Lyon"
                // gives Street "Main St" and Country "Lyon". With six or more separators the tail
                // is dropped, because Country is already set.
                nStartIdx = nEndIdx + 1;
                nEndIdx = strFieldValue.IndexOf(strFlag, nStartIdx);
                if (nEndIdx < 0)
                {
                    if (PostAddr.Country == null)
                        PostAddr.Country = strFieldValue.Substring(nStartIdx,
                            strFieldValue.Length - nStartIdx);
                }
                nCateIdx++;
            }
        }

        /// <summary>
        /// Finds the uIndex-th postal address, counting from 0, whose Rel equals the given
        /// relation. It removes that address for an empty value or reparses the text into it, then
        /// returns true. It returns false when too few addresses carry the Rel, which callers
        /// answer by appending.
        /// </summary>
        private bool UpdateSpecifiedRelationshipPostalAddress(
            ContactEntry contactEntry,
            string strContactsRelationship,
            ulong uIndex, string strFieldValue)
        {
            // A null relation gives false, which callers treat as no match.
            if (strContactsRelationship == null)
                return (false);

            ulong uSeq = 0;
            try
            {
                for (int i = 0; i < contactEntry.PostalAddresses.Count; i++)
                {
                    // Equals is called on the relation string, so an entry with a null Rel never
                    // matches and is not counted.
                    if (strContactsRelationship.Equals(contactEntry.PostalAddresses[i].Rel))
                    {
                        if (uSeq == uIndex)
                        {
                            // An empty value removes the matched entry, and any other value
                            // reparses it in place.
                            if (strFieldValue == null || strFieldValue.Length == 0)
                            {
                                contactEntry.PostalAddresses.RemoveAt(i);
                            }
                            else
                            {
                                Google.GData.Extensions.StructuredPostalAddress newPostAdd = contactEntry.PostalAddresses[i];

                                this.FullAddrToPostAddr(ref newPostAdd, strFieldValue);
                            }

                            // Returns straight after RemoveAt, so the loop index is never used on
                            // the shortened list.
                            return true;
                        }
                        uSeq++;
                    }
                }
            }
            catch (Exception)
            {
                // Any exception is reported as false, which the callers in SetGoogleContactField
                // treat as no match and answer by appending a new address.
                return false;
            }
            return false;
        }

        /// <summary>
        /// Same n-th-match rule for relations: the matched relation is removed for an empty value,
        /// or its Value text is replaced.
        /// </summary>
        private bool UpdateSpecifiedRelationshipRelation(
            ContactEntry contactEntry,
            string strContactsRelationship,
            ulong uIndex, string strFieldValue)
        {
            if (strContactsRelationship == null)
                return (false);

            ulong uSeq = 0;
            try
            {
                for (int i = 0; i < contactEntry.Relations.Count; i++)
                {
                    if (strContactsRelationship.Equals(contactEntry.Relations[i].Rel))
                    {
                        if (uSeq == uIndex)
                        {
                            if (strFieldValue == null || strFieldValue.Length == 0)
                            {
                                contactEntry.Relations.RemoveAt(i);
                            }
                            else
                            {
                                contactEntry.Relations[i].Value = strFieldValue;
                            }

                            return true;
                        }
                        uSeq++;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Same n-th-match rule for IM accounts, but the match is on Protocol rather than Rel.
        /// </summary>
        private bool UpdateSpecifiedRelationshipIMAddress( 
            ContactEntry contactEntry,
            string strContactsRelationship,
            ulong uIndex, string strFieldValue)
        {
            if (strContactsRelationship == null)
                return (false);

            ulong uSeq = 0;
            try
            {
                for (int i = 0; i < contactEntry.IMs.Count; i++)
                {
                    if (strContactsRelationship.Equals(contactEntry.IMs[i].Protocol))
                    {
                        if (uSeq == uIndex)
                        {
                            if (strFieldValue == null || strFieldValue.Length == 0)
                            {
                                contactEntry.IMs.RemoveAt(i);
                            }
                            else
                            {
                                contactEntry.IMs[i].Value = strFieldValue;
                            }

                            return true;
                        }
                        uSeq++;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Same n-th-match rule for websites by Rel, writing a debug message at each step.
        /// </summary>
        private bool UpdateSpecifiedRelationshipWeb(
           ContactEntry contactEntry,
            string strContactsRelationship,
            ulong uIndex, string strFieldValue)
        {
            if (strContactsRelationship == null)
                return (false);

            // The relation, index and value are written to the debug output.
            util.DebugMessage("Write web " +
                strContactsRelationship + "seq = " + uIndex.ToString() 
                + "value =" + strFieldValue );
            ulong uSeq = 0;
            try
            {
                util.DebugMessage("Write web count =" + (contactEntry.Websites.Count).ToString());
                for (int i = 0; i < contactEntry.Websites.Count; i++)
                {
                    util.DebugMessage("wRITE WEB seq = " + i.ToString());
                    if (strContactsRelationship.Equals(contactEntry.Websites[i].Rel))
                    {
                        util.DebugMessage("wRITE WEB seq A= " + i.ToString());
                        if (uSeq == uIndex)
                        {
                            util.DebugMessage("wRITE WEB seq = B" + i.ToString());
                            if (strFieldValue == null || strFieldValue.Length == 0)
                            {
                                util.DebugMessage("wRITE WEB null");
                                contactEntry.Websites.RemoveAt(i);
                            }
                            else
                            {
                                util.DebugMessage("wRITE WEB vlaue");
                                contactEntry.Websites[i].Href = strFieldValue;
                            }
                            util.DebugMessage("wRITE WEB TRUE");
                            return true;
                        }
                        uSeq++;
                    }
                }
            }
            catch (Exception ex)
            {
                util.DebugMessage("wRITE WEB TRUE EXCET" + ex.Message);
                return false;
            }
            util.DebugMessage("wRITE WEB false");
            return false;
        }

        /// <summary>
        /// Same n-th-match rule for e-mails. An entry without a Rel is passed over.
        /// </summary>
        private bool UpdateSpecifiedRelationshipEmail( 
            ContactEntry contactEntry,
            string strContactsRelationship,
            ulong uIndex, string strFieldValue)
        {
            ulong uSeq = 0;
            try
            {
                for (int i = 0; i < contactEntry.Emails.Count; i++)
                {
                    if (strContactsRelationship.Equals(contactEntry.Emails[i].Rel))
                    {
                        if (uSeq == uIndex)
                        {
                            if (strFieldValue == null || strFieldValue.Length == 0)
                            {
                                contactEntry.Emails.RemoveAt(i);
                            }
                            else
                            {
                                // Only the value changes; the matched e-mail keeps its Rel and its
                                // other attributes.
                                contactEntry.Emails[i].Value = strFieldValue;
                            }

                            return true;
                        }
                        uSeq++;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Same n-th-match rule for phone numbers. An entry without a Rel is passed over.
        /// </summary>
        private bool UpdateSpecifiedRelationshipPhoneNumber(
            ContactEntry contactEntry,
            string strContactsRelationship,
            ulong uIndex, string strFieldValue)
        {
            ulong uSeq = 0;
            try
            {
                for (int i = 0; i < contactEntry.Phonenumbers.Count; i++)
                {
                    if (strContactsRelationship.Equals(contactEntry.Phonenumbers[i].Rel))
                    {
                        if (uSeq == uIndex)
                        {
                            if (strFieldValue == null || strFieldValue.Length == 0)
                            {
                                contactEntry.Phonenumbers.RemoveAt(i);
                            }
                            else
                            {
                                // Only the number changes; the matched phone keeps its Rel.
                                contactEntry.Phonenumbers[i].Value = strFieldValue;
                            }

                            return true;
                        }
                        uSeq++;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            // False when fewer than uIndex + 1 phones carry the Rel, so the caller appends a new
            // phone.
            return false;
        }


    }
}
