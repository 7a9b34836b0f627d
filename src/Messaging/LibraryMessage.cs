/*
 * Builds user messages from the LibraryMessageNumbers resources. The body formats the resource
 * text with the given values, and the inline form squeezes that body onto one line. The title is
 * one shared resource string.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using CaltaTor.MicomTool.License.Properties;

namespace CaltaTor.MicomTool.License.Messaging
{
    internal static class LibraryMessage
    {
        #region Methods
        internal static string GetMessageBody(string key, params string[] args)
        {
            string text = LibraryMessageNumbers.ResourceManager.GetString(key, LibraryMessageNumbers.Culture);
            var values = new List<object>(args);

            // a placeholder that the caller passes no value for stays empty
            while (text.Contains("{" + values.Count + "}"))
            {
                values.Add(string.Empty);
            }

            return string.Format(text, values.ToArray());
        }

        internal static string GetMessageTitle(string key)
        {
            // The key is not used; every message gets the same title.
            return Resources.LibraryMessageTitle;
        }

        internal static string GetInlineMessage(string key, params string[] args)
        {
            // Each line break, together with the whitespace around it, becomes one space, so "A
            // \r\n  B" becomes "A B".
            return Regex.Replace(GetMessageBody(key, args), @"\s*\n\s*", " ");
        }
        #endregion
    }
}
