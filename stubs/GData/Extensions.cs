// Stand-in for Google's data client library (namespace Google.GData.Extensions): the elements of a
// contact entry.
using System;
using System.Collections.Generic;

namespace Google.GData.Extensions
{
    /// <summary>
    /// A repeated element of an entry; Add returns the new index.
    /// </summary>
    [Serializable]
    public class ExtensionCollection<T> : List<T>
    {
        public new int Add(T item)
        {
            base.Add(item);
            return Count - 1;
        }
    }

    [Serializable]
    public class Name
    {
        public string FullName { get; set; }
        public string GivenName { get; set; }
        public string GivenNamePhonetics { get; set; }
        public string FamilyName { get; set; }
        public string FamilyNamePhonetics { get; set; }
        public string AdditionalName { get; set; }
        public string AdditionalNamePhonetics { get; set; }
        public string NamePrefix { get; set; }
        public string NameSuffix { get; set; }
    }

    [Serializable]
    public class Organization
    {
        public string Rel { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string Department { get; set; }
    }

    [Serializable]
    public class PhoneNumber
    {
        public PhoneNumber(string strValue)
        {
            Value = strValue;
        }

        public string Rel { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// Address and Value are one value.
    /// </summary>
    [Serializable]
    public class EMail
    {
        public EMail(string strAddress)
        {
            Address = strAddress;
        }

        public string Rel { get; set; }
        public string Address { get; set; }
        public bool Primary { get; set; }

        public string Value
        {
            get { return Address; }
            set { Address = value; }
        }
    }

    /// <summary>
    /// Address and Value are one value.
    /// </summary>
    [Serializable]
    public class IMAddress
    {
        public IMAddress()
        {
        }

        public IMAddress(string strAddress)
        {
            Address = strAddress;
        }

        public string Rel { get; set; }
        public string Protocol { get; set; }
        public string Address { get; set; }

        public string Value
        {
            get { return Address; }
            set { Address = value; }
        }
    }

    [Serializable]
    public class StructuredPostalAddress
    {
        public string Rel { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string Region { get; set; }
        public string Postcode { get; set; }
        public string Country { get; set; }
        public string FormattedAddress { get; set; }
    }

    [Serializable]
    public class ExtendedProperty
    {
        public ExtendedProperty()
        {
        }

        public ExtendedProperty(string strValue, string strName)
        {
            Value = strValue;
            Name = strName;
        }

        public string Name { get; set; }
        public string Value { get; set; }
    }

    [Serializable]
    public class When
    {
        public When(DateTime dtStart, DateTime dtEnd, bool bAllDay)
        {
            StartTime = dtStart;
            EndTime = dtEnd;
            AllDay = bAllDay;
        }

        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public bool AllDay { get; set; }
    }
}
