/*
 * Turns an embedded stream into plain bytes. Unpack reads a three-byte header whose first byte,
 * inverted, carries flags. It may then DES-decrypt the rest and may inflate it with Deflate,
 * returning the output of the last stage that produced one. Decryption and inflation write into
 * two static MemoryStreams shared by all calls, which is why Decode runs Unpack under a lock.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Reflection;

namespace A
{
    internal class ResourceDecoder
    {
        private static readonly object          SyncRoot        = new object();
        /// <summary>
        /// Holds the DES output of the latest call; it is cleared with SetLength(0) before each
        /// decryption rather than reallocated.
        /// </summary>
        private static readonly MemoryStream    decryptBuffer   = null;
        private static readonly MemoryStream    inflateBuffer   = null;

        static ResourceDecoder()
        {
            decryptBuffer                           = new MemoryStream(0);
            inflateBuffer                           = new MemoryStream(0);
        }


        /// <summary>
        /// Reads the token from the assembly's full name and returns its 8 bytes, or null when
        /// there is no token, the token is null, or parsing fails. Example: for
        /// PublicKeyToken=0123456789abcdef the 16 hex digits parse to one long, and on a
        /// little-endian machine the reversal yields 01 23 45 67 89 AB CD EF, the digits' own
        /// order.
        /// </summary>
        private static byte[] GetPublicKeyToken(Assembly assembly)
        {
            try
            {
                string m_Name                                       = assembly.FullName;
                int m_Index                                         = m_Name.IndexOf("PublicKeyToken=");
                if (m_Index < 0)
                    m_Index                                         = m_Name.IndexOf("publickeytoken=");
                if (m_Index < 0)
                    return(null);
                // 15 is the length of the PublicKeyToken= prefix, so the index now points at the
                // first digit.
                m_Index                                             += 15;
                // An unsigned assembly shows PublicKeyToken=null, caught here by its first letter.
                if (m_Name[m_Index] == 'n' || m_Name[m_Index] == 'N')
                    return(null);

                string m_Str                                        = m_Name.Substring(m_Index, 16);
                long m_Num                                          = long.Parse(m_Str, System.Globalization.
                                                                            NumberStyles.HexNumber);
                byte[] m_Buf                                        = BitConverter.GetBytes(m_Num);
                Array.Reverse(m_Buf);
                
                return(m_Buf);
            }
            catch
            {
            }
            return(null);
        }


        internal static byte[] Decode(Stream input)
        {
            lock (SyncRoot)
            {
                return(Unpack(97, input));
            }
        }


        /// <summary>
        /// Falls back to an unlocked Unpack if the locked call raises HostProtectionException.
        /// </summary>
        internal static byte[] Decode(long tag, Stream input)
        {
            try
            {
                return(ResourceDecoder.Decode(input));
            }
            catch (System.Security.HostProtectionException)
            {
            }

            return(Unpack(97, input));
        }


        internal static byte[] Unpack(long tag, Stream input)
        {
            Stream      m_Source                        = input;
            MemoryStream    m_Result                    = null;
            // At end of stream ReadByte gives -1, which becomes 0xFFFF and inverts to 0, so no
            // flag is set.
            ushort      m_Bits                          = (ushort) input.ReadByte();
            m_Bits                                      = (ushort) ~m_Bits;

            for (int m_i1 = 1; m_i1 < 3; ++m_i1)
                input.ReadByte();

            // Example: a first byte of 0xF5 inverts to 0xFF0A, which has both 0x02 (decrypt) and
            // 0x08 (inflate) set.
            if ((m_Bits & 0x02) != 0)
            {
                DESCryptoServiceProvider m_Prov         = new DESCryptoServiceProvider();
                byte[] m_Iv                             = new byte[8];
                // The 8-byte IV comes first and then the 8-byte key, so ciphertext begins 19 bytes
                // after the start of the header.
                input.Read(m_Iv, 0, 8);
                m_Prov.IV                               = m_Iv;
                byte[] m_Key                            = new byte[8];
                input.Read(m_Key, 0, 8);
                bool m_ZeroKey                          = true;
                foreach (byte m_Byte in m_Key)
                    if (m_Byte != 0x00)
                    {
                        m_ZeroKey                       = false;
                        break;
                    }
                // An all-zero stored key is replaced by the executing assembly's public key token.
                if (m_ZeroKey == true)
                    m_Key                               = ResourceDecoder.GetPublicKeyToken(Assembly.GetExecutingAssembly());
                m_Prov.Key                              = m_Key;

                // The buffer is reused, so it is emptied before writing.
                decryptBuffer.SetLength(0);

                ICryptoTransform m_Trans                = m_Prov.CreateDecryptor();
                int m_In                                = m_Trans.InputBlockSize;
                byte[] m_Outdata                        = new byte[m_Trans.OutputBlockSize];
                byte[] m_Indata                         = new byte[m_Trans.InputBlockSize];

                int m_Pos                               = (int) input.Position;
                // Whole blocks are decrypted only while at least one byte would remain after them,
                // leaving the final block for TransformFinalBlock. Example: ciphertext from
                // position 19 in a 43-byte stream is processed at 19 and 27, then the loop stops
                // at 35 because 35 + 8 is not less than 43.
                while ((m_Pos + m_In) < input.Length)
                {
                    input.Read(m_Indata, 0, m_In);
                    // Only the count TransformBlock reports is written, since it can return fewer
                    // bytes than a block.
                    int m_Written                       = m_Trans.TransformBlock(m_Indata, 0, m_In, m_Outdata, 0);
                    decryptBuffer.Write(m_Outdata, 0, m_Written);
                    m_Pos                               += m_In;
                }

                input.Read(m_Indata, 0, (int) (input.Length - m_Pos));

                byte[] m_LastBlock = m_Trans.TransformFinalBlock(m_Indata, 0, (int) (input.Length - m_Pos));
                decryptBuffer.Write(m_LastBlock, 0, m_LastBlock.Length);

                // Inflation now reads the decrypted bytes instead of the input, and they remain
                // the result if inflation is skipped or fails.
                m_Source                                = decryptBuffer;
                m_Source.Position                       = 0;
                m_Result                                = decryptBuffer;
            }

            if ((m_Bits & 0x08) != 0)
            {
                try
                {
                    inflateBuffer.SetLength(0);

                    System.IO.Compression.DeflateStream m_DeStream = new System.IO.Compression.
                        DeflateStream(m_Source, System.IO.Compression.CompressionMode.Decompress);

                    const int m_BufSize = 1000;
                    byte[] m_Buf = new byte[m_BufSize];
                    int m_ReadSize;
                    // Reading stops at the first read that returns fewer than 1000 bytes.
                    do
                    {
                        m_ReadSize                      = m_DeStream.Read(m_Buf, 0, m_BufSize);
                        if (m_ReadSize > 0)
                            inflateBuffer.Write(m_Buf, 0, m_ReadSize);
                    } while (m_ReadSize >= m_BufSize);

                    // Set only after inflation completes; an exception leaves the result at the
                    // decrypted bytes, or null if nothing was decrypted.
                    m_Result                            = inflateBuffer;
                }
                catch (Exception)
                {
                }
            }

            // ToArray copies the buffer, so the returned array is unaffected when a later call
            // reuses it.
            if (m_Result != null)
                return(m_Result.ToArray());

            // Reached only when no stage produced output; the stream is read from its current
            // position to its end.
            byte[] m_Bytes = new byte[input.Length - input.Position];
            input.Read(m_Bytes, 0, m_Bytes.Length);
            return(m_Bytes);
        }
    }
}
