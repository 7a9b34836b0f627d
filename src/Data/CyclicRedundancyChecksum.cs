/*
 * Computes a 16-bit checksum over a byte range by first encrypting that range with Rijndael, keyed
 * by the instance's Guid, and then running a bitwise shift-register checksum over the ciphertext.
 * The same input gives the same value only for instances built from the same Guid.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace CaltaTor.MicomTool.License.Data
{
    [Guid("67125A3B-FF4A-482e-8EDE-CCF27011BEFF")]
    public class CyclicRedundancyChecksum
    {
        /// <summary>
        /// Supplies both the 16-byte key and the IV, so it fixes every checksum this instance
        /// produces.
        /// </summary>
        private readonly Guid guid;

        /// <summary>
        /// A fresh random Guid means the checksums from this instance cannot be reproduced by
        /// another instance.
        /// </summary>
        public CyclicRedundancyChecksum()
        {
            guid = Guid.NewGuid();
        }

        public CyclicRedundancyChecksum(Guid id)
        {
            guid = id;
        }

        /// <summary>
        /// The range source[start..start+count) is encrypted with default padding, so the
        /// ciphertext is rounded up to whole 16-byte blocks. For example, count 20 gives 32 bytes
        /// and 256 bit steps, and count 0 still gives one block.
        /// </summary>
        public UInt16 GetCrc(byte[] source, int start, int count)
        {
            MemoryStream stream;

            using (var rijndaelManaged = new RijndaelManaged())
            {
                rijndaelManaged.Key = guid.ToByteArray();
                rijndaelManaged.IV = guid.ToByteArray();

                ICryptoTransform cryptoTransform = rijndaelManaged.CreateEncryptor(rijndaelManaged.Key, rijndaelManaged.IV);

                // ToArray is still valid on the MemoryStream after it is disposed, and disposing
                // cryptStream first flushes the final padded block into it.
                using (stream = new MemoryStream())
                {
                    using (var cryptStream = new CryptoStream(stream, cryptoTransform, CryptoStreamMode.Write))
                    {
                        cryptStream.Write(source, start, count);
                    }
                }
            }

            // Each step shifts left, XORs in 0x1021 if the old top bit was set, then XORs the data
            // bit into bit 0. From 0xFFFF, the first step gives 0xFFFE, then 0xEFDF, and 0xEFDE if
            // the data bit is 1.
            UInt16 crc = 0xFFFF;
            byte[] encryptedBytes = stream.ToArray();
            BitArray encryptedBits = new BitArray(encryptedBytes);

            for (int byteCount = 0; byteCount < encryptedBytes.Length; byteCount++)// バイト数分ループ
            {
                for (int bitCount = 7; 0 <= bitCount; bitCount--)// ビット数分ループ (8 bits)
                {
                    // On little-endian platforms bit[15] is the top bit of crc before the shift.
                    var bit = new BitArray(BitConverter.GetBytes(crc));
                    crc <<= 1;

                    if (bit[15])
                    {
                        crc ^= 0x1021;
                    }

                    // BitArray numbers bits from least significant within each byte, so bitCount 7
                    // down to 0 feeds each byte most-significant bit first.
                    if (encryptedBits[(byteCount * 8) + bitCount])
                    {
                        crc ^= 0x0001;
                    }
                }
            }

            return crc;
        }
    }
}
