/*
 * Exception for a file that could not be read. It keeps the message key and the path, and uses the
 * one-line form of the message as Message. The title and body are looked up from the key each time
 * they are read.
 */
using System;
using CaltaTor.MicomTool.License.Messaging;

namespace CaltaTor.MicomTool.License
{
    internal class FileReadException : Exception
    {
        #region Properties
        private readonly string messageKey;
        private readonly string filePath;

        internal string FilePath
        {
            get { return filePath; }
        }

        internal string MessageTitle
        {
            get { return LibraryMessage.GetMessageTitle(messageKey); }
        }

        internal string MessageBody
        {
            // The path fills placeholder {0}, and any later placeholders are left empty, as the
            // tests expect.
            get { return LibraryMessage.GetMessageBody(messageKey, filePath); }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Same as the constructor below, with no inner exception.
        /// </summary>
        internal FileReadException(string messageKey, string filePath)
            : this(messageKey, filePath, null)
        {
        }

        internal FileReadException(string messageKey, string filePath, Exception innerException)
            : base(LibraryMessage.GetInlineMessage(messageKey, filePath), innerException)
        {
            this.messageKey = messageKey;
            this.filePath = filePath;
        }
        #endregion
    }
}
