/*
 * Loads one embedded resource through ResourceDecoder once in the static constructor, naming it by
 * a Base64 string decoded as UTF-8. It then serves strings from that data by byte offset. Each
 * entry is a big-endian length prefix followed by that many bytes of UTF-16LE text.
 */
using System;
using System.Text;

namespace A
{
    internal class StringTable
    {
        internal static readonly byte[] data = null;

        static StringTable()
        {
            if (data == null)
            {
                string m_Res                        = "Q2FtZXJhIE1vdXNlIDIwMTUk";
                byte[] buf                          = Convert.FromBase64String(m_Res);
                m_Res                               = Encoding.UTF8.GetString(buf, 0, buf.Length);
                System.IO.Stream m_Stream           = System.Reflection.Assembly.GetExecutingAssembly().
                                                                GetManifestResourceStream(m_Res);
                data                                = ResourceDecoder.Decode(97, m_Stream);
            }
        }


        internal static string Get(int offset)
        {
            int     m_Index                         = 0;
            int     m_Len                           = 0;

            // A clear top bit means a one-byte length of 0 to 127; top bits 10 mean a 14-bit
            // length in two bytes; top bits 11 mean a 30-bit length in four bytes.
            if ((data[offset + m_Index] & 0x80) == 0)
            {
                m_Len                               = data[offset + m_Index];
                ++m_Index;
            }
            else if ((data[offset + m_Index] & 0x40) == 0)
            {
                // Example: 0x81 0x04 gives (0x01 << 8) | 0x04 = 260 bytes, which is 130 characters
                // starting at offset + 2.
                m_Len                               = (data[offset + m_Index] & ~0x80) << 8;
                m_Len                               |= data[offset + 1 + m_Index];
                m_Index                             += 2;
            }
            else
            {
                m_Len                               = (data[offset + m_Index] & ~0xC0) << 24;
                m_Len                               |= data[offset + 1 + m_Index] << 16;
                m_Len                               |= data[offset + 2 + m_Index] << 8;
                m_Len                               |= data[offset + 3 + m_Index];
                m_Index                             += 4;
            }
            // The length counts bytes, so a zero length yields the empty string without reading
            // any text.
            if (m_Len < 1)
                return(string.Empty);

            string m_Str                            = System.Text.Encoding.Unicode.GetString(data, m_Index + offset,
                                                            m_Len);
            // Interning makes repeated lookups of the same text share one string instance.
            return(string.Intern(m_Str));
        }
    }
}
