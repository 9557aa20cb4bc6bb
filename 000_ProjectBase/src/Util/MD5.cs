using System;
using System.Text;

namespace ProjectBase.Util
{
    /// <summary>
    /// MD5 (RFC 1321), written out because the phone platform has none.
    /// </summary>
    public static class MD5
    {
        /// <summary>
        /// Left-rotation amounts for the 64 steps, four per round repeated four times, as RFC 1321
        /// lists them.
        /// </summary>
        private static readonly int[] S =
        {
            7, 12, 17, 22, 7, 12, 17, 22, 7, 12, 17, 22, 7, 12, 17, 22,
            5, 9, 14, 20, 5, 9, 14, 20, 5, 9, 14, 20, 5, 9, 14, 20,
            4, 11, 16, 23, 4, 11, 16, 23, 4, 11, 16, 23, 4, 11, 16, 23,
            6, 10, 15, 21, 6, 10, 15, 21, 6, 10, 15, 21, 6, 10, 15, 21
        };

        private static readonly uint[] K = CreateK();

        private static uint[] CreateK()
        {
            uint[] k = new uint[64];
            for (int i = 0; i < 64; i++)
            {
                // K[i] = floor(|sin(i + 1)| * 2^32), the RFC 1321 constants, computed once when
                // the type loads.
                k[i] = (uint)Math.Floor(Math.Abs(Math.Sin(i + 1)) * 4294967296.0);
            }
            return k;
        }

        /// <summary>
        /// MD5 of the UTF-8 bytes of s (null as ""), as 32 lower-case hex digits.
        /// </summary>
        public static string GetMd5String(string s)
        {
            // Null hashes like "", so GetMd5String(null) == GetMd5String("").
            return ToHex(ComputeHash(Encoding.UTF8.GetBytes(s ?? "")));
        }

        /// <summary>
        /// The 16-byte MD5 digest of data.
        /// </summary>
        private static byte[] ComputeHash(byte[] data)
        {
            uint a0 = 0x67452301, b0 = 0xefcdab89, c0 = 0x98badcfe, d0 = 0x10325476;

            // Padding: 0x80, zeros up to 56 mod 64, then the bit length as 64-bit little endian.
            int padded = ((data.Length + 8) / 64 + 1) * 64;
            // For 3 bytes: padded = ((3 + 8) / 64 + 1) * 64 = 64; 0x80 goes at index 3 and the bit
            // count 24 at index 56. For 56 bytes padded is 128, because 0x80 and the length no
            // longer fit in one block.
            byte[] msg = new byte[padded];
            Array.Copy(data, msg, data.Length);
            msg[data.Length] = 0x80;
            ulong bits = (ulong)data.Length * 8;
            for (int i = 0; i < 8; i++)
            {
                msg[padded - 8 + i] = (byte)(bits >> (8 * i));
            }

            uint[] m = new uint[16];
            for (int offset = 0; offset < padded; offset += 64)
            {
                for (int i = 0; i < 16; i++)
                {
                    int j = offset + i * 4;
                    // Each 64-byte block is read as sixteen little-endian 32-bit words.
                    m[i] = (uint)(msg[j] | msg[j + 1] << 8 | msg[j + 2] << 16 | msg[j + 3] << 24);
                }
                uint a = a0, b = b0, c = c0, d = d0;
                for (int i = 0; i < 64; i++)
                {
                    uint f;
                    int g;
                    if (i < 16)
                    {
                        f = (b & c) | (~b & d);
                        g = i;
                    }
                    else if (i < 32)
                    {
                        f = (d & b) | (~d & c);
                        g = (5 * i + 1) % 16;
                    }
                    else if (i < 48)
                    {
                        f = b ^ c ^ d;
                        g = (3 * i + 5) % 16;
                    }
                    else
                    {
                        f = c ^ (b | ~d);
                        g = (7 * i) % 16;
                    }
                    uint temp = d;
                    d = c;
                    c = b;
                    // The uint sums wrap modulo 2^32 as MD5 requires; compiling with overflow
                    // checking on would throw here.
                    uint x = a + f + K[i] + m[g];
                    // Left rotation by S[i]; S holds 4 to 23, so neither shift is 0 or 32.
                    b = b + ((x << S[i]) | (x >> (32 - S[i])));
                    a = temp;
                }
                a0 += a;
                b0 += b;
                c0 += c;
                d0 += d;
            }

            byte[] digest = new byte[16];
            uint[] words = { a0, b0, c0, d0 };
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    // The digest is a0, b0, c0, d0 in that order, with each word's low byte first.
                    digest[i * 4 + j] = (byte)(words[i] >> (8 * j));
                }
            }
            return digest;
        }

        internal static string ToHex(byte[] bytes)
        {
            StringBuilder sb = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
            {
                // "x2" gives two lower-case digits per byte, so 16 bytes give 32 characters.
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
