/*
 * Round-trips a text body through ResourceDecoder.Unpack in three forms built by Packed: raw
 * deflate data, DES-encrypted data with the IV and key in front, and the body left as it is. Each
 * case must give back exactly the original bytes.
 */
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace CameraMouse.Tests
{
    public class ResourceDecoderTests
    {
        /// <summary>
        /// Over 3000 repeated characters make deflate shrink the body and make DES span many
        /// blocks, and the distinct tail shows the end is kept.
        /// </summary>
        private static readonly byte[] Body = Encoding.UTF8.GetBytes(new string('x', 3000) + "the end");

        private static MemoryStream Packed(byte flags, byte[] rest)
        {
            MemoryStream stream = new MemoryStream();
            // The flags byte is stored bitwise inverted, so 0x08 is written as 0xF7 and 0x00 as
            // 0xFF, and two zero bytes follow before the payload.
            stream.WriteByte((byte) ~flags);
            stream.WriteByte(0);
            stream.WriteByte(0);
            stream.Write(rest, 0, rest.Length);
            stream.Position = 0;
            return stream;
        }

        [Fact]
        public void DeflatedBodyComesBack()
        {
            MemoryStream deflated = new MemoryStream();
            // leaveOpen true keeps the memory stream usable for ToArray after disposing the
            // DeflateStream, which writes out the final block.
            using (DeflateStream deflate = new DeflateStream(deflated, CompressionMode.Compress, true))
                deflate.Write(Body, 0, Body.Length);

            Assert.Equal(Body, global::A.ResourceDecoder.Unpack(97L, Packed(0x08, deflated.ToArray())));
        }

        [Fact]
        public void EncryptedBodyComesBackWithTheKeyFromTheStream()
        {
            byte[] iv = { 1, 2, 3, 4, 5, 6, 7, 8 };
            byte[] key = { 9, 8, 7, 6, 5, 4, 3, 2 };
            MemoryStream rest = new MemoryStream();
            // The payload holds eight IV bytes, then eight key bytes, then the ciphertext, which
            // the provider's default CBC mode with PKCS7 padding produces.
            rest.Write(iv, 0, 8);
            rest.Write(key, 0, 8);
            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
            {
                byte[] encrypted = des.CreateEncryptor(key, iv).TransformFinalBlock(Body, 0, Body.Length);
                rest.Write(encrypted, 0, encrypted.Length);
            }

            Assert.Equal(Body, global::A.ResourceDecoder.Unpack(97L, Packed(0x02, rest.ToArray())));
        }

        [Fact]
        public void WithNoFlagTheRestComesBackAsItStands()
        {
            Assert.Equal(Body, global::A.ResourceDecoder.Unpack(97L, Packed(0x00, Body)));
        }
    }
}
