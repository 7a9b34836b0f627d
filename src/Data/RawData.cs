/*
 * Converts between a 25-character license key and a 15-byte record of license fields, and exposes
 * those fields as typed properties. TryParse reads the key as a base-KeyChar.Base number into 16
 * bytes. It decrypts them with Rijndael, keyed by this class's own Guid attribute, and accepts the
 * result only if a checksum over bytes 0–12 matches the stored Crc. KeyString runs the reverse
 * path: it encrypts the current 15 bytes and writes the 16-byte ciphertext out as 25 key
 * characters. Both directions must share key, IV and digit order for a key to round-trip.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace CaltaTor.MicomTool.License.Data
{
    /// <summary>
    /// Besides identifying the class, this Guid is read back by reflection in TryParse and
    /// tryToLicenseKey, and its 16 bytes serve as both Rijndael key and IV, so changing it changes
    /// how every key encodes and decodes.
    /// </summary>
    [Guid("3D2513A8-4249-424c-905F-14C40F0D85FC")]
    public class RawData
    {
        #region Properties
        /// <summary>
        /// Key characters are base-KeyChar.Base digits, and the first character is the least
        /// significant.
        /// </summary>
        private const int LICENSE_KEY_LENGTH = 25;
        /// <summary>
        /// One Rijndael block: the 15 data bytes plus one byte of the default PKCS7 padding.
        /// </summary>
        private const int ENCRYPTED_DATA_LENGTH = 16;
        private const int DECRYPTED_DATA_LENGTH = 15;

        /// <summary>
        /// Layout, read with BitConverter in the platform byte order: 0 Region, 1–2
        /// RegionalAttribute, 3–4 Tool, 5 Device, 6 Grade, 7–10 SerialNumber, 11–12 AvailableDays,
        /// 13–14 Crc; the getters need at least 15 bytes.
        /// </summary>
        private byte[] bytes;

        public byte Region
        {
            get { return bytes[0]; }
        }

        public ushort RegionalAttribute
        {
            get { return BitConverter.ToUInt16(bytes, 1); }
        }

        public ushort Tool
        {
            get { return BitConverter.ToUInt16(bytes, 3); }
        }

        public byte Device
        {
            get { return bytes[5]; }
        }

        public byte Grade
        {
            get { return bytes[6]; }
        }

        public uint SerialNumber
        {
            get { return BitConverter.ToUInt32(bytes, 7); }
        }

        public ushort AvailableDays
        {
            get { return BitConverter.ToUInt16(bytes, 11); }
        }

        public ushort Crc
        {
            get { return BitConverter.ToUInt16(bytes, 13); }
        }

        /// <summary>
        /// Re-encodes the bytes on every read; it is null when the array is not exactly 15 bytes
        /// long or a digit has no key character.
        /// </summary>
        public string KeyString
        {
            get
            {
                string licenseKey;

                if (tryToLicenseKey(bytes, out licenseKey))
                {
                    return licenseKey;
                }

                return null;
            }
        }
        #endregion

        #region Methods
        public RawData()
        {
            this.bytes = new byte[DECRYPTED_DATA_LENGTH];
        }

        /// <summary>
        /// Keeps the caller's array itself, so later changes to that array show through the
        /// properties.
        /// </summary>
        public RawData(byte[] data)
        {
            this.bytes = data;
        }

        /// <summary>
        /// Returns the live array, so writes to it change this record.
        /// </summary>
        public byte[] GetBytes()
        {
            return bytes;
        }

        public void SetBytes(byte[] value)
        {
            bytes = value;
        }

        /// <summary>
        /// Returns false for a wrong length, an unknown character, bad padding after decryption or
        /// a checksum mismatch. rawData is assigned before the checksum test, so it can be non-null
        /// on a false return. licenseKey must be non-null.
        /// </summary>
        public static bool TryParse(string licenseKey, out RawData rawData)
        {
            rawData = null;

            byte[] bytes;

            if (!tryToBytes(licenseKey, out bytes))
            {
                return false;
            }

            byte[] rawBytes = null;
            var attribute = Attribute.GetCustomAttribute(typeof(RawData), typeof(GuidAttribute));
            var guidAttribute = attribute as GuidAttribute;
            var guid = new Guid(guidAttribute.Value);

            // Default Rijndael settings apply (128-bit block, CBC, PKCS7), and the 16-byte Guid
            // gives a 128-bit key.
            using (var rijndaelManaged = new RijndaelManaged())
            {
                rijndaelManaged.Key = guid.ToByteArray();
                rijndaelManaged.IV = guid.ToByteArray();

                ICryptoTransform cryptoTransform = rijndaelManaged.CreateDecryptor(rijndaelManaged.Key, rijndaelManaged.IV);

                using (var stream = new MemoryStream(bytes))
                {
                    try
                    {
                        // Invalid padding in the decrypted block raises CryptographicException,
                        // which is reported as false.
                        using (var cryptStream = new CryptoStream(stream, cryptoTransform, CryptoStreamMode.Read))
                        {
                            rawBytes = new byte[DECRYPTED_DATA_LENGTH];
                            // Only 15 bytes come out because the padding byte is stripped.
                            cryptStream.Read(rawBytes, 0, DECRYPTED_DATA_LENGTH);
                        }
                    }
                    catch (CryptographicException)
                    {
                        return false;
                    }
                }
            }

            if (rawBytes.Length != DECRYPTED_DATA_LENGTH)
            {
                return false;
            }

            rawData = new RawData(rawBytes);

            var guidAttrCrc = Attribute.GetCustomAttribute(typeof(CyclicRedundancyChecksum), typeof(GuidAttribute));
            var guidAttributeCrc = guidAttrCrc as GuidAttribute;
            // The checksum object is seeded from the Guid attribute on CyclicRedundancyChecksum,
            // not from the one on this class.
            var cyclicRedundancyChecksum = new CyclicRedundancyChecksum(new Guid(guidAttributeCrc.Value));

            // The checksum covers bytes 0–12, every field before Crc.
            if (rawData.Crc != cyclicRedundancyChecksum.GetCrc(rawBytes, 0, 13))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Parses the key as a 25-digit number in base KeyChar.Base into 16 bytes, with bytes[0]
        /// least significant. Working from the last character down, each pass multiplies the
        /// accumulator by the base and adds the next digit, so digit values d0..d24 give d0 +
        /// d1·Base + … + d24·Base^24.
        /// </summary>
        private static bool tryToBytes(string licenseKey, out byte[] bytes)
        {
            bytes = new byte[ENCRYPTED_DATA_LENGTH];

            if (licenseKey.Length != LICENSE_KEY_LENGTH)
            {
                return false;
            }

            for (int i = 24; 0 <= i; i--)
            {
                byte overflow = 0;

                for (int j = 0; j < ENCRYPTED_DATA_LENGTH; j++)
                {
                    // Multiply step: the int sum is split into its low byte (kept) and its next
                    // byte (carried); a carry left after bytes[15] is dropped.
                    var tmp = BitConverter.GetBytes(overflow + bytes[j] * KeyChar.Base);
                    bytes[j] = tmp[0];
                    overflow = tmp[1];
                }

                // The digit value is placed in overflow so that the loop below adds it.
                if (!KeyChar.TryToByte(licenseKey[i], out overflow))
                {
                    return false;
                }

                // Adds the digit at byte 0 and ripples the carry upward until none remains.
                for (int j = 0; 0 < overflow; j++)
                {
                    var tmp = BitConverter.GetBytes(overflow + bytes[j]);
                    bytes[j] = tmp[0];
                    overflow = tmp[1];
                }
            }

            return true;
        }

        /// <summary>
        /// Encrypts the 15 bytes, then divides the 16-byte ciphertext by KeyChar.Base 25 times,
        /// taking each remainder as a digit, least significant first, so keyBytes[0] matches
        /// licenseKey[0] in tryToBytes.
        /// </summary>
        private static bool tryToLicenseKey(byte[] bytes, out string licenseKey)
        {
            licenseKey = string.Empty;

            if (bytes.Length != DECRYPTED_DATA_LENGTH)
            {
                return false;
            }

            MemoryStream memoryStream;

            // Declared outside the using because ToArray is called after disposal, which
            // MemoryStream still allows.
            using (memoryStream = new MemoryStream())
            {
                using (var rijndaelManaged = new RijndaelManaged())
                {
                    var attribute = Attribute.GetCustomAttribute(typeof(RawData), typeof(GuidAttribute));
                    var guidAttribute = attribute as GuidAttribute;
                    var guid = new Guid(guidAttribute.Value);

                    rijndaelManaged.Key = guid.ToByteArray();
                    rijndaelManaged.IV = guid.ToByteArray();

                    ICryptoTransform cryptoTransform = rijndaelManaged.CreateEncryptor(rijndaelManaged.Key, rijndaelManaged.IV);

                    // Disposing the CryptoStream writes the final padded block, so the ciphertext
                    // is complete only after this block ends.
                    using (var cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(bytes, 0, bytes.Length);
                    }
                }
            }

            byte[] keyBytes = new byte[LICENSE_KEY_LENGTH];
            // 17 bytes: the 16 ciphertext bytes plus a top byte that stays zero on every pass, so
            // reading a UInt16 at index 15 stays in range.
            byte[] temporary = new byte[DECRYPTED_DATA_LENGTH + 2];

            memoryStream.ToArray().CopyTo(temporary, 0);
            temporary[ENCRYPTED_DATA_LENGTH] = 0;

            byte[] overflow = new byte[ENCRYPTED_DATA_LENGTH];

            for (int i = 0; i < LICENSE_KEY_LENGTH; i++)
            {
                // Long division from the top byte down: ToUInt16 at j takes temporary[j] as low
                // byte and temporary[j+1], the remainder from the previous step, as high byte.
                // This gives remainder·256 + byte, and because the remainder is below Base each
                // quotient fits in a byte.
                for (int j = DECRYPTED_DATA_LENGTH; 0 <= j; j--)
                {
                    UInt16 value = BitConverter.ToUInt16(temporary, j);

                    overflow[j] = (byte)(value / KeyChar.Base);
                    temporary[j] = (byte)(value % KeyChar.Base);
                }

                // The last remainder is in temporary[0], and the quotient replaces bytes 0–15 for
                // the next digit.
                keyBytes[i] = temporary[0];
                overflow.CopyTo(temporary, 0);
            }

            var sb = new StringBuilder();

            foreach (byte keyByte in keyBytes)
            {
                char character;

                // Any digit without a key character ends the conversion with false.
                if (!KeyChar.TryToChar(keyByte, out character))
                {
                    return false;
                }

                sb.Append(character);
            }

            licenseKey = sb.ToString();

            return true;
        }
        #endregion
    }
}
