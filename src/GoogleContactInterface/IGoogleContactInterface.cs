/*
 * COM-facing contact interface for logging on and for listing, opening, creating, editing, saving,
 * closing and deleting contacts, each named by a URI string. Most methods return a bool for
 * success, and GetLastErrorCode passes out a UInt64, the base type of the ErrorMessage codes.
 * CreateContact hands out a temporary URI. SaveContact takes a URI and a new-contact flag and
 * passes back a real URI and an update time.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace GoogleContactPlugin.GoogleContactInterface
{
    /// <summary>
    /// The fixed GUID identifies the interface to COM clients, and the dual type exposes it both
    /// for late binding and through its method table. Changing the GUID, or reordering or removing
    /// members, breaks clients built against it.
    /// </summary>
    [Guid("0E87AA4E-087C-4754-80D2-3A451066D5E7"),
    InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IGoogleContactInterface
    {
        bool LogOn(String userId, String userPassword);

        bool LogOff();

        bool OpenContactByURI(String strURI);

        bool SaveContact(String strURI, out String strRealURI, bool bIsNewContact, ref DateTime dtUpdateTime);

        bool GetContactURIByIndex(Int32 index, out String strURI, out DateTime updatetime);

        bool CreateContact(out String strTempURI);

        bool DeleteContact(String strURI);

        bool CloseContact(String strURI);

        bool GetContactCount(out Int32 out_Count);

        bool GetContactBitmap(String strURI, UInt64 googleFieldID, ref System.Drawing.Bitmap rBmp);

        bool GetContactStringField(String strURI, UInt64 googleFieldID, out String out_StringValue);

        bool GetContactStringFieldV(String strURI, UInt64 googleFieldID);

        bool GetContactDateTimeField(String strURI, UInt64 googleFieldID, out DateTime out_timeValue);

        bool SetContactStringField(String strURI, GoogleContactPlugin.GoogleContactImpl.GoogleContact.GoogleContactFieldID fID, String strFieldValue);

        bool SetContactByCard(String strURI, ref WSBKernel.WSCard rCard);

        bool GetContactByCard(String strURI, ref WSBKernel.WSCard rCard);

        bool SetContactShareFiled(String strURI, GoogleContactPlugin.GoogleContactImpl.GoogleContact.GoogleContactShareFieldID sfID, Int32 nIdx, GoogleContactPlugin.GoogleContactImpl.GoogleContact.GoogleContactFieldID fid, String strFieldValue);

        bool SetContactPhotoField(String strURI, UInt64 googleFieldID, String stfFileName);

        bool SetContactTimeField(String strURI, UInt64 googleFieldID, DateTime dtFieldValue);

        void GetLastErrorCode(out UInt64 errorCodeID);

        void TestAll();
    }//end interface
}//end namespace
