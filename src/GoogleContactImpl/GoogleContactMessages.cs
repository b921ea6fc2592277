/*
 * Error codes numbered upward from zero, where zero means no error. Every other value names one
 * failing operation, such as connecting, saving or deleting a contact, or a missing installation
 * piece.
 */
namespace GoogleContactPlugin.GoogleContactImpl
{
    class GoogleContactMessages
    {
        /// <summary>
        /// The ulong base type matches the UInt64 that GetLastErrorCode passes out, so every code
        /// fits that value unchanged.
        /// </summary>
        public enum ErrorMessage : ulong
        {
            MSG_NO_ERROR = 0,
            MSG_CONNECT_ERROR = 0x01,
            MSG_INVALID_USERNAME_OR_PASSWORD = 0x02,
            MSG_REGISTER_ASSEMBLY_ERROR = 0x03,
            MSG_GET_CONTACTID_ERROR = 0x04,
            MSG_GET_URI_ERROR = 0x05,
            MSG_OPEN_CONTACT_ERROR = 0x06,
            MSG_SETTING_CONTACT_ERROR = 0x07,
            MSG_SAVING_CONTACT_ERROR = 0x08,
            MSG_GETTNG_CONTACT_ERROR = 0x09,
            MSG_GET_COUNTACT_COUNT_ERROR = 0x0A,
            MSG_ILLEGAL_ADDRESS_VALUE = 0x0B,
            MSG_ADD_CONTACT_ERROR = 0x0C,
            MSG_DELETE_CONTACT_ERROR = 0x0D,
            MSG_NOT_INSTALL_DOTNET2 = 0x0E,
            MSG_NOT_FOUND_REGASM_EXE = 0x0F,
            MSG_NOT_FOUND_GOOGLECONTACTPLUGIN_DLL = 0x10,
            MSG_NOT_FOUND_GOOGLECONTACTPLUGIN_TLB = 0x11,
            MSG_PICASA_NOT_ACTIVED = 0x12,
            MSG_CLOSE_CONTACT_ERROR = 0x13
        }; //end enum ErrorMessage
    }//end class
}//end namespace
