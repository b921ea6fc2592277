// Stand-in for the card application's kernel (namespace WSBKernel). The real kernel belongs to the
// host program; this one only holds a card's data so that the plugin can copy cards to and from
// contacts.
using System;
using System.Collections.Generic;

namespace WSBKernel
{
    /// <summary>
    /// Kinds of card field.
    /// </summary>
    public enum WCFieldCateID
    {
        Null,
        WorkPhoneCate,
        OfficePhoneCate,
        PersonalPhoneCate,
        HomePhoneCate,
        MobilePhoneCate,
        CompanyPhoneCate,
        CustomPhoneCate,
        PagerCate,
        WofkFaxCate,
        HomeFaxCate,
        WebCate_Home,
        WebCate_Work,
        WebCate_Other,
        BlogWeb,
        HomePage,
        Profile,
        EMailCate_Home,
        EMailCate_Work,
        EMailCate_Other,
        MSNCate,
        SkypeCate,
        QQCate,
        ICQate,
        YahooCate,
        JabberCate,
        GoogleTalkCate,
        AddressCate_Home,
        AddressCate_Work,
        AddressCate_Other
    }

    /// <summary>
    /// The built-in categories.
    /// </summary>
    public enum WCSpecCate
    {
        Null,
        Coworkers,
        Family,
        Friend,
        Client,
        Untouch
    }

    /// <summary>
    /// The parts of an address field. strCountry and country are one value.
    /// </summary>
    public class WXAddressObject
    {
        public string Street;
        public string city;
        public string state;
        public string zip;
        public string strCountry;

        public string country
        {
            get { return strCountry; }
            set { strCountry = value; }
        }
    }

    /// <summary>
    /// One card field: a field id, whose upper bits give its kind, and its text, or its address
    /// parts for an address field.
    /// </summary>
    public class WSField
    {
        private int m_nFieldID;
        private string m_strValue = "";
        private WXAddressObject m_address;

        public WSField(int nFieldID)
        {
            m_nFieldID = nFieldID;
        }

        public WSField(int nFieldID, string strValue)
        {
            m_nFieldID = nFieldID;
            SetValue(strValue);
        }

        public static int GetFieldID(WCFieldCateID cateID)
        {
            return (int)cateID << 4;
        }

        public WCFieldCateID CateID
        {
            get { return (WCFieldCateID)(m_nFieldID >> 4); }
        }

        public void ChangeFieldID(int nFieldID)
        {
            m_nFieldID = nFieldID;
        }

        public void SetValue(string strValue)
        {
            m_strValue = strValue ?? "";
        }

        /// <summary>
        /// The address parts of an address field, made on first use; null for other kinds.
        /// </summary>
        public object GetBinInfo()
        {
            WCFieldCateID cateID = CateID;
            if (cateID != WCFieldCateID.AddressCate_Home && cateID != WCFieldCateID.AddressCate_Work && cateID != WCFieldCateID.AddressCate_Other)
                return null;
            if (m_address == null)
                m_address = new WXAddressObject();
            return m_address;
        }

        /// <summary>
        /// The field's text; for an address, its non-empty parts joined by ", ".
        /// </summary>
        public override string ToString()
        {
            WXAddressObject address = GetBinInfo() as WXAddressObject;
            if (address == null)
                return m_strValue;

            List<string> parts = new List<string>();
            foreach (string strPart in new string[] { address.Street, address.city, address.state, address.zip, address.strCountry })
            {
                if (!String.IsNullOrEmpty(strPart))
                    parts.Add(strPart);
            }
            return String.Join(", ", parts);
        }
    }

    /// <summary>
    /// The fields of one kind on a card. The indexer gives null past the end.
    /// </summary>
    public class WSFieldList
    {
        private List<WSField> m_fields = new List<WSField>();

        public int Count
        {
            get { return m_fields.Count; }
        }

        public WSField this[int nIdx]
        {
            get { return (nIdx >= 0 && nIdx < m_fields.Count) ? m_fields[nIdx] : null; }
        }

        public void Add(WSField field)
        {
            m_fields.Add(field);
        }

        /// <summary>
        /// Sets the text of the first field of this id's kind, adding one when there is none and
        /// the text is not empty.
        /// </summary>
        public void SetFieldString(int nFieldID, string strValue)
        {
            foreach (WSField field in m_fields)
            {
                if (field.CateID == (WCFieldCateID)(nFieldID >> 4))
                {
                    field.SetValue(strValue);
                    return;
                }
            }
            if (!String.IsNullOrEmpty(strValue))
                m_fields.Add(new WSField(nFieldID, strValue));
        }
    }

    /// <summary>
    /// One name record of a card; every text is "" until set.
    /// </summary>
    public class WSNameGroup
    {
        public string FirstName = "";
        public string FirstNamePhonetic = "";
        public string LastName = "";
        public string LastNamePhonetic = "";
        public string MiddleName = "";
        public string Prefix = "";
        public string Suffix = "";
        public string Name = "";
    }

    /// <summary>
    /// One organisation record of a card.
    /// </summary>
    public class WSOrgianGroup
    {
        public string Company = "";
        public string Department = "";
        public string Position = "";
    }

    /// <summary>
    /// The records of one kind on a card, such as names or organisations.
    /// </summary>
    public class WSGroupList<T> where T : new()
    {
        private List<T> m_groups = new List<T>();

        public int Count
        {
            get { return m_groups.Count; }
        }

        public T this[int nIdx]
        {
            get { return m_groups[nIdx]; }
        }

        /// <summary>
        /// Adds an empty record and returns its index.
        /// </summary>
        public int AddEmpty()
        {
            m_groups.Add(new T());
            return m_groups.Count - 1;
        }

        /// <summary>
        /// Returns the record at nIdx, adding empty records until there is one.
        /// </summary>
        public T GetandInsert(int nIdx)
        {
            while (m_groups.Count <= nIdx)
                AddEmpty();
            return m_groups[nIdx];
        }
    }

    /// <summary>
    /// One category of a card.
    /// </summary>
    public class CateItem
    {
        public string ID;
        public string Name;
    }

    /// <summary>
    /// The categories of a card.
    /// </summary>
    public class WSCategoryList
    {
        private List<CateItem> m_items = new List<CateItem>();

        public int Count
        {
            get { return m_items.Count; }
        }

        public CateItem this[int nIdx]
        {
            get { return m_items[nIdx]; }
        }

        public void RemoveAll()
        {
            m_items.Clear();
        }

        /// <summary>
        /// A category given by id alone takes the id as its name.
        /// </summary>
        public void AddCate(string strName, string strID)
        {
            CateItem item = new CateItem();
            item.ID = strID;
            item.Name = strName ?? strID;
            m_items.Add(item);
        }
    }

    /// <summary>
    /// The card database's category helpers.
    /// </summary>
    public class WCSQLDB
    {
        public static class WCSpecCategory
        {
            private const string SPEC_PREFIX = "#spec:";

            /// <summary>
            /// The id under which a built-in category is stored.
            /// </summary>
            public static string ToSpecString(WCSpecCate specCate)
            {
                return SPEC_PREFIX + specCate.ToString();
            }

            /// <summary>
            /// The built-in category of an id as a number, Null for any other id.
            /// </summary>
            public static ulong ToSpecCate(string strID)
            {
                WCSpecCate specCate;
                if (strID != null && strID.StartsWith(SPEC_PREFIX) && Enum.TryParse(strID.Substring(SPEC_PREFIX.Length), out specCate))
                    return (ulong)specCate;
                return (ulong)WCSpecCate.Null;
            }
        }
    }

    /// <summary>
    /// One business card.
    /// </summary>
    public class WSCard
    {
        public enum CardImageType
        {
            FrontImage,
            BackImage
        }

        /// <summary>
        /// The field id of a nickname.
        /// </summary>
        public const int NICK_NAME = 0x7F00;

        public WSGroupList<WSNameGroup> Name = new WSGroupList<WSNameGroup>();
        public WSGroupList<WSOrgianGroup> Organization = new WSGroupList<WSOrgianGroup>();
        public WSFieldList Phone = new WSFieldList();
        public WSFieldList Web = new WSFieldList();
        public WSFieldList EMail = new WSFieldList();
        public WSFieldList Ims = new WSFieldList();
        public WSFieldList Address = new WSFieldList();
        public WSFieldList NickName = new WSFieldList();
        public WSCategoryList Category = new WSCategoryList();
        public string Note = "";
        public string Front_Pic = "";
        public string Back_Pic = "";

        /// <summary>
        /// The number of name records.
        /// </summary>
        public int Count
        {
            get { return Name.Count; }
        }

        public void UpdateImage(string strImagePath, CardImageType imageType)
        {
            if (imageType == CardImageType.FrontImage)
                Front_Pic = strImagePath;
            else
                Back_Pic = strImagePath;
        }
    }
}
