/*
 * Builds floating-license objects for the microcontroller tool, either from decoded raw key data
 * or as free keyless licenses for one device family. Both paths fill the device list and the
 * grade, then ask getName for a display name. An empty name means the device and grade combination
 * is not recognised, and the license is rejected. The list is fixed after construction and later
 * answers IsCompliant queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaTor.MicomTool.License.Data;
using CaltaTor.MicomTool.License.Properties;

namespace CaltaTor.MicomTool.License
{
    class FloatingMicomToolLicense : AbstractLicenseBase
    {
        #region Properties
        private string name;
        private LicenseType type;
        /// <summary>
        /// Filled only by the two factory methods, and each device is added at most once, so
        /// getName can match on Count plus Contains.
        /// </summary>
        private List<CompliantDevice> compliantDevices = new List<CompliantDevice>();

        internal override string Name
        {
            get { return name; }
        }

        internal override TargetTool Tool
        {
            get { return TargetTool.MicomTool; }
        }

        internal override LicenseType Type
        {
            get { return type; }
        }
        #endregion

        #region Methods
        private FloatingMicomToolLicense()
        {
        }

        /// <summary>
        /// Returns true with a license only when the device flags and grade form a combination
        /// getName recognises. Otherwise license is null and the result is false.
        /// </summary>
        internal static Boolean TryParse(RawData rawData, out AbstractLicenseBase license)
        {
            var newLicense = new FloatingMicomToolLicense();

            // Each set bit in the Device byte adds its families independently. For example, V850
            // and RX bits together give two entries, match no getName branch, and make parsing
            // fail.
            if ((rawData.Device & (byte)DevicesSection.Microcontrollers78K0) != 0)
            {
                newLicense.compliantDevices.Add(CompliantDevice.Microcontrollers78K0);
            }
            // One flag covers two families, so both are added together, and that pair is what
            // getName matches for RL78.
            if ((rawData.Device & (byte)DevicesSection.MicrocontrollersRL78And78K0R) != 0)
            {
                newLicense.compliantDevices.Add(CompliantDevice.MicrocontrollersRL78);
                newLicense.compliantDevices.Add(CompliantDevice.Microcontrollers78K0R);
            }
            if ((rawData.Device & (byte)DevicesSection.Microcontrollers78K0S) != 0)
            {
                newLicense.compliantDevices.Add(CompliantDevice.Microcontrollers78K0S);
            }
            if ((rawData.Device & (byte)DevicesSection.MicrocontrollersV850) != 0)
            {
                newLicense.compliantDevices.Add(CompliantDevice.MicrocontrollersV850);
            }
            if ((rawData.Device & (byte)DevicesSection.MicrocontrollersR8C) != 0)
            {
                newLicense.compliantDevices.Add(CompliantDevice.MicrocontrollersR8C);
            }
            if ((rawData.Device & (byte)DevicesSection.MicrocontrollersRX) != 0)
            {
                newLicense.compliantDevices.Add(CompliantDevice.MicrocontrollersRX);
            }
            if ((rawData.Device & (byte)DevicesSection.MicrocontrollersRH850) != 0)
            {
                newLicense.compliantDevices.Add(CompliantDevice.MicrocontrollersRH850);
            }
            // Any other grade byte leaves type at the enum's default value, and a name is then
            // produced only if that default is one of the grades getName handles.
            if (rawData.Grade == (byte)GradesSection.Nonfree)
            {
                newLicense.type = LicenseType.Standard;
            }
            else if (rawData.Grade == (byte)GradesSection.Nonfree2)
            {
                newLicense.type = LicenseType.Standard2;
            }

            newLicense.name = getName(newLicense.compliantDevices, newLicense.type);

            if (!String.IsNullOrEmpty(newLicense.name))
            {
                license = newLicense;
                return true;
            }

            license = null;
            return false;
        }

        /// <summary>
        /// Always sets the Free grade. Returns null when the single device has no name rule, as
        /// with 78K0 alone, which matches only as part of the four-device set.
        /// </summary>
        internal static AbstractLicenseBase CreateKeylessLicense(CompliantDevice device)
        {
            var newLicense = new FloatingMicomToolLicense();

            // Either member of the RL78/78K0R pair expands to both, so the two-device rule in
            // getName applies.
            if (device == CompliantDevice.MicrocontrollersRL78 || device == CompliantDevice.Microcontrollers78K0R)
            {
                newLicense.compliantDevices.Add(CompliantDevice.MicrocontrollersRL78);
                newLicense.compliantDevices.Add(CompliantDevice.Microcontrollers78K0R);
            }
            else
            {
                newLicense.compliantDevices.Add(device);
            }

            newLicense.type = LicenseType.Free;
            newLicense.name = getName(newLicense.compliantDevices, newLicense.type);

            return String.IsNullOrEmpty(newLicense.name) ? null : newLicense;
        }

        /// <summary>
        /// Checks membership in the list built at construction, so the paired RL78/78K0R entries
        /// answer true for either family.
        /// </summary>
        internal override bool IsCompliant(CompliantDevice compliantDevice)
        {
            return compliantDevices.Contains(compliantDevice);
        }

        /// <summary>
        /// Produces "device grade compiler" from resource strings, joined by single spaces. The
        /// device set must match one branch exactly, since each branch also checks Count. For
        /// example, the four 78K families with Standard give the Rl78and78K text, the Nonfree text
        /// and the CA78K text.
        /// </summary>
        private static string getName(ICollection<CompliantDevice> compliantDevices, LicenseType type)
        {
            StringBuilder supportedInformation = new StringBuilder();
            string compilerName;

            if (compliantDevices.Count == 1 && compliantDevices.Contains(CompliantDevice.MicrocontrollersV850))
            {
                supportedInformation.Append(Resources.LicenseKeyDeviceV850);
                compilerName = Resources.LicenseKeyCompilerCA850andCX;
            }
            else if (compliantDevices.Count == 4 && compliantDevices.Contains(CompliantDevice.Microcontrollers78K0) && compliantDevices.Contains(CompliantDevice.Microcontrollers78K0R) && compliantDevices.Contains(CompliantDevice.Microcontrollers78K0S) && compliantDevices.Contains(CompliantDevice.MicrocontrollersRL78))
            {
                // Reached only when 78K0, 78K0R, 78K0S and RL78 are all present and nothing else
                // is.
                supportedInformation.Append(Resources.LicenseKeyDeviceRl78and78K);
                compilerName = Resources.LicenseKeyCompilerCA78K;
            }
            else if (compliantDevices.Count == 2 && compliantDevices.Contains(CompliantDevice.Microcontrollers78K0R) && compliantDevices.Contains(CompliantDevice.MicrocontrollersRL78))
            {
                supportedInformation.Append(Resources.LicenseKeyDeviceRl78);
                compilerName = Resources.LicenseKeyCompilerCCRL;
            }
            else if (compliantDevices.Count == 1 && compliantDevices.Contains(CompliantDevice.MicrocontrollersR8C))
            {
                supportedInformation.Append(Resources.LicenseKeyDeviceR8C);
                compilerName = Resources.LicenseKeyCompilerNC30;
            }
            else if (compliantDevices.Count == 1 && compliantDevices.Contains(CompliantDevice.MicrocontrollersRX))
            {
                supportedInformation.Append(Resources.LicenseKeyDeviceRX);
                compilerName = Resources.LicenseKeyCompilerCCRX;
            }
            else if (compliantDevices.Count == 1 && compliantDevices.Contains(CompliantDevice.MicrocontrollersRH850))
            {
                supportedInformation.Append(Resources.LicenseKeyDeviceRH850);
                compilerName = Resources.LicenseKeyCompilerCCRH;
            }
            else
            {
                // Unrecognised device sets give null, which both factory methods treat as failure.
                return null;
            }

            supportedInformation.Append(" ");

            if (type == LicenseType.Free)
            {
                supportedInformation.Append(Resources.LicenseKeyGradeFree);
            }
            else if (type == LicenseType.Standard)
            {
                supportedInformation.Append(Resources.LicenseKeyGradeNonfree);
            }
            else if (type == LicenseType.Standard2)
            {
                supportedInformation.Append(Resources.LicenseKeyGradeNonfree2);
            }
            else
            {
                // Unknown grades also give null, so the grade must be set before this call.
                return null;
            }

            supportedInformation.Append(" ");
            supportedInformation.Append(compilerName);

            return supportedInformation.ToString();
        }
        #endregion
    }
}
