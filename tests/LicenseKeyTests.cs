/*
 * Checks key strings and the keyless licences. Fifteen bytes encode as a 25-character key that
 * decodes back to the same bytes but fails its checksum. A key of the wrong length, or one with a
 * character outside the alphabet, is refused. With no keys stored, only the free licences for
 * certain devices are reported.
 */
using CaltaTor.MicomTool.License.Data;
using Xunit;

namespace CaltaTor.MicomTool.License.Tests
{
    public class LicenseKeyTests
    {
        [Fact]
        public void KeyStringParsesBackToItsBytesAndItsWrongChecksumIsRefused()
        {
            byte[] bytes = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15 };
            RawData parsed;

            // Fifteen bytes become twenty-five characters.
            string key = new RawData(bytes).KeyString;

            Assert.Equal(25, key.Length);
            // These bytes carry no valid checksum, so parsing fails. The decoded bytes are still
            // returned, as the next assertion shows.
            Assert.False(RawData.TryParse(key, out parsed));
            Assert.Equal(bytes, parsed.GetBytes());
        }

        [Fact]
        public void KeyOfWrongLengthOrWithForeignCharacterIsRefused()
        {
            RawData parsed;

            // Twenty-four characters, one short of a key.
            Assert.False(RawData.TryParse("0123456789ABCDEFGHIJKLMN", out parsed));
            // Right length, but lowercase 'o' is not among the key characters.
            Assert.False(RawData.TryParse("0123456789ABCDEFGHIJKLMNo", out parsed));
        }

        [Fact]
        public void WithoutKeysOnlyTheKeylessFreeLicenceIsHeld()
        {
            using (new MachineFolders())
            {
                LicenseLibrary.InitializeLicenseManager();

                Assert.True(LicenseLibrary.HasLicense(TargetTool.MicomTool, CompliantDevice.MicrocontrollersRX, LicenseType.Free));
                // Without keys only the Free type is held; Standard is not.
                Assert.False(LicenseLibrary.HasLicense(TargetTool.MicomTool, CompliantDevice.MicrocontrollersRX, LicenseType.Standard));
                Assert.Equal(new[] { "RX Free CCRX" }, LicenseLibrary.GetLicenseStrings(TargetTool.MicomTool, CompliantDevice.MicrocontrollersRX));
                // Microcontrollers78K0R gets the RL78 free licence, while Microcontrollers78K0,
                // Any and the floating tool get none.
                Assert.Equal(new[] { "RL78 Free CCRL" }, LicenseLibrary.GetLicenseStrings(TargetTool.MicomTool, CompliantDevice.Microcontrollers78K0R));
                Assert.Empty(LicenseLibrary.GetLicenseStrings(TargetTool.MicomTool, CompliantDevice.Microcontrollers78K0));
                Assert.Empty(LicenseLibrary.GetLicenseStrings(TargetTool.MicomTool, CompliantDevice.Any));
                Assert.Empty(LicenseLibrary.GetLicenseStrings(TargetTool.FloatingMicomTool, CompliantDevice.MicrocontrollersRX));
            }
        }
    }
}
