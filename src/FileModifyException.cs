/*
 * Wraps a failed file change with its cause; callers fill the display title and body themselves.
 */
using System;

namespace CaltaTor.MicomTool.License
{
    internal class FileModifyException : Exception
    {
        #region Properties
        internal string MessageTitle { get; set; }

        internal string MessageBody { get; set; }
        #endregion

        #region Methods
        internal FileModifyException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        #endregion
    }
}
