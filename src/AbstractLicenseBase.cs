/*
 * Base for licence kinds: each subclass reports its name, tool and type, and decides per device
 * whether it applies. TryParse turns a key string into a licence through RawData and
 * FloatingMicomToolLicense, then records the key on the result.
 */
using System;
using CaltaTor.MicomTool.License.Data;

namespace CaltaTor.MicomTool.License
{
    internal abstract class AbstractLicenseBase
    {
        #region Properties
        internal abstract string Name { get; }

        internal abstract TargetTool Tool { get; }

        internal abstract LicenseType Type { get; }

        internal string Key { get; private set; }

        /// <summary>
        /// Name and key on two lines; a keyless licence has a null Key, so the second line is
        /// empty.
        /// </summary>
        internal string Detail
        {
            get { return Name + Environment.NewLine + Key; }
        }
        #endregion

        #region Methods
        internal abstract bool IsCompliant(CompliantDevice compliantDevice);

        internal static Boolean TryParse(string key, out AbstractLicenseBase license)
        {
            RawData rawData;

            license = null;

            // The checks run in order: the raw key must decode before its tool section is read. A
            // well-formed key for any other tool section is refused.
            if (!RawData.TryParse(key, out rawData) || rawData.Tool != (ushort)ToolSection.FloatingMicomTool || !FloatingMicomToolLicense.TryParse(rawData, out license))
            {
                return false;
            }

            // Key is set only after a successful parse, so a licence never carries a key that
            // failed.
            license.Key = key;
            return true;
        }

        internal static AbstractLicenseBase CreateKeylessLicense(TargetTool tool, CompliantDevice device)
        {
            // Gives null for any tool other than MicomTool.
            return tool == TargetTool.MicomTool ? FloatingMicomToolLicense.CreateKeylessLicense(device) : null;
        }
        #endregion
    }
}
