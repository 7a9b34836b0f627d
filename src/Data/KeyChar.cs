/*
 * Maps between key characters and digit values in a base-36 alphabet of digits followed by capital
 * letters, for example 'A' to 10 and 'Z' to 35.
 */
using System;

namespace CaltaTor.MicomTool.License.Data
{
    internal static class KeyChar
    {
        #region Properties
        private const string CHARACTERS = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        internal static int Base
        {
            get { return CHARACTERS.Length; }
        }
        #endregion

        #region Methods
        internal static bool TryToByte(char character, out byte value)
        {
            int index = CHARACTERS.IndexOf(character);

            // An unknown character, such as lowercase 'o', yields 0 together with false.
            value = (byte)Math.Max(index, 0);

            return 0 <= index;
        }

        internal static bool TryToChar(byte value, out char character)
        {
            // Values of 36 or more give '\0' and false.
            character = value < CHARACTERS.Length ? CHARACTERS[value] : '\0';

            return value < CHARACTERS.Length;
        }
        #endregion
    }
}
