/*
 * Parses delimited strings into small read-only structs and also encrypts and decrypts strings
 * with DES. Each struct's constructor passes the raw string and fixed separator characters ('/',
 * '|', ';') to a string extension method such as toDictIntString, toIntList or toStringMatrixList.
 * It keeps the parsed collection in its single field vs. Count and the indexers read only that
 * field, and lookups that miss return -1 or "-1" instead of throwing. StringEncrypt turns strings
 * into Base64 DES ciphertext and back, using one static key for both key and IV.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Util
{
    /// <summary>
    /// Maps int keys to strings parsed from one text value; it is a struct, so a default instance
    /// has vs left null and Count reports 0.
    /// </summary>
    public struct DicIntString
    {
        /// <summary>
        /// Public and mutable, so callers can replace or edit the dictionary after construction,
        /// and the indexer and toDic see those changes.
        /// </summary>
        public Dictionary<int, string> vs;
        /// <summary>
        /// Only the exact empty string skips parsing; any other text, including whitespace, goes to
        /// toDictIntString with '|' and ';' as separators.
        /// </summary>
        public DicIntString(string s)
        {

            if (s == string.Empty)
            {
                vs = new Dictionary<int, string>();
            }
            else
            {
                vs = s.toDictIntString('|', ';');
            }
        }
        /// <summary>
        /// Guards against null because a default-constructed struct never runs the parsing
        /// constructor.
        /// </summary>
        public int Count

        {
            get
            {
                if (vs == null)
                {
                    return 0;
                }
                return vs.Count;
            }
        }
        /// <summary>
        /// A missing key yields the string "-1", so a stored "-1" and an absent key look the same
        /// to callers.
        /// </summary>
        public string this[int index]
        {
            get
            {
                string value = "-1";
                // TryGetValue overwrites value with default on a miss, so the sentinel has to be
                // assigned again here.
                if (!vs.TryGetValue(index, out value))
                {
                    value = "-1";
                }
                return value;
            }
        }

        /// <summary>
        /// Returns the same dictionary instance held in vs, so changes made through it show up in
        /// later lookups.
        /// </summary>
        public Dictionary<int, string> toDic()
        {
            return vs;
        }
    }

    /// <summary>
    /// Same pattern as DicIntString, with int values; a missing key returns -1.
    /// </summary>
    public struct DicIntInt
    {
        public Dictionary<int, int> vs;
        public DicIntInt(string s)
        {

            if (s == string.Empty)
            {
                vs = new Dictionary<int, int>();
            }
            else
            {
                vs = s.toDictIntInt('|', ';');
            }
        }
        public int Count

        {
            get
            {
                if (vs == null)
                {
                    return 0;
                }
                return vs.Count;
            }
        }
        /// <summary>
        /// For example, if 3 is absent, this[3] is -1, the same as a stored value of -1.
        /// </summary>
        public int this[int index]
        {
            get
            {
                int value = -1;
                if (!vs.TryGetValue(index, out value))
                {
                    value = -1;
                }
                return value;
            }
        }

        public Dictionary<int, int> toDic()
        {
            return vs;
        }
    }

    /// <summary>
    /// Same pattern with float values parsed by toDictIntFloat; a missing key returns -1f.
    /// </summary>
    public struct DicIntFloat
    {
        public Dictionary<int, float> vs;
        public DicIntFloat(string s)
        {

            if (s == string.Empty)
            {
                vs = new Dictionary<int, float>();
            }
            else
            {
                vs = s.toDictIntFloat('|', ';');
            }
        }
        public int Count

        {
            get
            {
                if (vs == null)
                {
                    return 0;
                }
                return vs.Count;
            }
        }
        public float this[int index]
        {
            get
            {
                float value = -1f;
                if (!vs.TryGetValue(index, out value))
                {
                    value = -1f;
                }
                return value;
            }
        }

        public Dictionary<int, float> toDic()
        {
            return vs;
        }
    }

    /// <summary>
    /// Holds a flat list of strings split on ';' by toStringList; out-of-range reads return "-1".
    /// </summary>
    public struct ArrayString
    {
        List<string> vs;
        public ArrayString(string s)
        {
            if (s == string.Empty)
            {
                vs = new List<string>();
            }
            else
            {
                vs = s.toStringList(';');
            }
        }
        public int Count

        {
            get
            {
                if (vs == null)
                {
                    return 0;
                }
                return vs.Count;
            }
        }
        /// <summary>
        /// Any index below 0 or at or past Count gives "-1". For example, with three items, this[3]
        /// and this[-1] both return "-1".
        /// </summary>
        public string this[int index]
        {
            get
            {
                string value = "-1";
                // Short-circuit && means vs[index] is read only when the index is inside
                // 0..Count-1.
                if (index >= 0 && index < vs.Count && vs != null)
                {
                    value = vs[index];
                }
                return value;
            }
        }
        /// <summary>
        /// Returns the internal list itself, not a copy.
        /// </summary>
        public List<string> toList()
        {
            return vs;
        }

    }

    /// <summary>
    /// A jagged two-level list parsed by toStringMatrixList with '|' and ';'; rows may differ in
    /// length, so each lookup checks the row's own Count.
    /// </summary>
    public struct MatrixString
    {
        List<List<string>> vs;
        public MatrixString(string s)
        {
            if (s == string.Empty)
            {
                vs = new List<List<string>>();
            }
            else
            {
                this.vs = s.toStringMatrixList('|', ';');
            }
        }
        public int Count

        {
            get
            {
                if (vs == null)
                {
                    return 0;
                }
                return vs.Count;
            }
        }
        /// <summary>
        /// Returns "-1" when either the row index or the position within that row is out of range.
        /// </summary>
        public string this[int row, int pos]
        {
            get
            {
                string value = "-1";
                if (row >= 0 && row < vs.Count && vs != null && pos >= 0 && pos < vs[row].Count && vs[row] != null)
                {
                    value = vs[row][pos];
                }
                return value;
            }
        }

        public List<List<string>> toList()
        {
            return vs;
        }
    }
    /// <summary>
    /// Three nested levels parsed with '/', '|' and ';' as separators; Count reports only the
    /// outermost level.
    /// </summary>
    public struct SpaceString
    {
        List<List<List<string>>> vs;
        public SpaceString(string s)
        {
            if (s == string.Empty)
            {
                vs = new List<List<List<string>>>();
            }
            else
            {
                vs = s.toStringSpaceList('/', '|', ';');
            }
        }

        public int Count

        {
            get
            {
                if (vs == null)
                {
                    return 0;
                }
                return vs.Count;
            }
        }

        /// <summary>
        /// Each axis is checked against the length of the list it indexes, so ragged inner lists
        /// are handled per entry.
        /// </summary>
        public string this[int axis1, int axis2, int axis3]
        {
            get
            {
                string value = "-1";
                // The conditions run left to right, and each inner Count is read only after the
                // outer index has been checked.
                if (axis1 >= 0 && axis1 < vs.Count && vs != null && axis2 >= 0 && axis2 < vs[axis1].Count && vs[axis1] != null && axis3 >= 0 && axis3 < vs[axis1][axis2].Count && vs[axis1][axis2] != null)
                {
                    value = vs[axis1][axis2][axis3];
                }
                return value;
            }
        }
        public List<List<List<string>>> toList()
        {
            return vs;
        }
    }

    /// <summary>
    /// Flat int list from toIntList with ';'; an out-of-range index returns -1.
    /// </summary>
    public struct ArrayInt
    {
        List<int> vs;
        public ArrayInt(string s)
        {
            if (s == string.Empty)
            {
                vs = new List<int>();
            }
            else
            {
                vs = s.toIntList(';');
            }
        }

        public int Count

        {
            get
            {
                if (vs == null)
                {
                    return 0;
                }
                return vs.Count;
            }
        }
        public int this[int index]
        {
            get
            {
                int value = -1;
                if (index >= 0 && index < vs.Count && vs != null)
                {
                    value = vs[index];
                }
                return value;
            }
        }
        public List<int> toList()
        {
            return vs;
        }
    }

    /// <summary>
    /// Jagged int matrix from toIntMatrixList with '|' and ';'; a missing row or position returns
    /// -1.
    /// </summary>
    public struct MatrixInt
    {
        List<List<int>> vs;
        public MatrixInt(string s)
        {
            if (s == string.Empty)
            {
                vs = new List<List<int>>();
            }
            else
            {
                vs = s.toIntMatrixList('|', ';');
            }
        }
        public int Count

        {
            get
            {
                if (vs == null)
                {
                    return 0;
                }
                return vs.Count;
            }
        }
        public int this[int row, int pos]
        {
            get
            {
                int value = -1;
                if (row >= 0 && row < vs.Count && vs != null && pos >= 0 && pos < vs[row].Count && vs[row] != null)
                {
                    value = vs[row][pos];
                }
                return value;
            }
        }

        public List<List<int>> toList()
        {
            return vs;
        }
    }

    /// <summary>
    /// Three-level int structure from toIntSpaceList with '/', '|' and ';'; any out-of-range axis
    /// returns -1.
    /// </summary>
    public struct SpaceInt
    {
        List<List<List<int>>> vs;
        public SpaceInt(string s)
        {
            if (s == string.Empty)
            {
                vs = new List<List<List<int>>>();
            }
            else
            {
                vs = s.toIntSpaceList('/', '|', ';');
            }
        }

        public int Count

        {
            get
            {
                if (vs == null)
                {
                    return 0;
                }
                return vs.Count;
            }
        }

        public int this[int axis1, int axis2, int axis3]
        {
            get
            {
                int value = -1;
                if (axis1 >= 0 && axis1 < vs.Count && vs != null && axis2 >= 0 && axis2 < vs[axis1].Count && vs[axis1] != null && axis3 >= 0 && axis3 < vs[axis1][axis2].Count && vs[axis1][axis2] != null)
                {
                    value = vs[axis1][axis2][axis3];
                }
                return value;
            }
        }

        public List<List<List<int>>> toList()
        {
            return vs;
        }
    }

    /// <summary>
    /// Flat float list from toFloatList with ';'; an out-of-range index returns -1f.
    /// </summary>
    public struct ArrayFloat
    {
        List<float> vs;
        public ArrayFloat(string s)
        {
            if (s == string.Empty)
            {
                vs = new List<float>();
            }
            else
            {
                vs = s.toFloatList(';');
            }
        }

        public int Count

        {
            get
            {
                if (vs == null)
                {
                    return 0;
                }
                return vs.Count;
            }
        }
        public float this[int index]
        {
            get
            {
                float value = -1f;
                if (index >= 0 && index < vs.Count && vs != null)
                {
                    value = vs[index];
                }
                return value;
            }
        }
        public List<float> toList()
        {
            return vs;
        }
    }

    /// <summary>
    /// Jagged float matrix from toFloatMatrixList with '|' and ';'; a missing cell returns -1f.
    /// </summary>
    public struct MatrixFloat
    {
        List<List<float>> vs;
        public MatrixFloat(string s)
        {
            if (s == string.Empty)
            {
                vs = new List<List<float>>();
            }
            else
            {
                vs = s.toFloatMatrixList('|', ';');
            }
        }
        public int Count

        {
            get
            {
                if (vs == null)
                {
                    return 0;
                }
                return vs.Count;
            }
        }
        public float this[int row, int pos]
        {
            get
            {
                float value = -1f;
                if (row >= 0 && row < vs.Count && vs != null && pos >= 0 && pos < vs[row].Count && vs[row] != null)
                {
                    value = vs[row][pos];
                }
                return value;
            }
        }

        public List<List<float>> toList()
        {
            return vs;
        }
    }

    /// <summary>
    /// Three-level float structure from toFloatSpaceList; any out-of-range axis returns -1f.
    /// </summary>
    public struct SpaceFloat
    {
        List<List<List<float>>> vs;
        public SpaceFloat(string s)
        {
            if (s == string.Empty)
            {
                vs = new List<List<List<float>>>();
            }
            else
            {
                vs = s.toFloatSpaceList('/', '|', ';');
            }
        }

        public int Count

        {
            get
            {
                if (vs == null)
                {
                    return 0;
                }
                return vs.Count;
            }
        }

        public float this[int axis1, int axis2, int axis3]
        {
            get
            {
                float value = -1f;
                if (axis1 >= 0 && axis1 < vs.Count && vs != null && axis2 >= 0 && axis2 < vs[axis1].Count && vs[axis1] != null && axis3 >= 0 && axis3 < vs[axis1][axis2].Count && vs[axis1][axis2] != null)
                {
                    value = vs[axis1][axis2][axis3];
                }
                return value;
            }
        }

        public List<List<List<float>>> toList()
        {
            return vs;
        }
    }

    /// <summary>
    /// Has no instance state; both methods read the shared static key.
    /// </summary>
    public class StringEncrypt
    {
        /// <summary>
        /// DES needs an 8-byte key, and UTF-16 (Encoding.Unicode) gives two bytes per character, so
        /// this must be exactly four characters or key creation throws.
        /// </summary>
        static string encryptKey = "XXXX";

        /// <summary>
        /// 构造函数
        /// </summary>
        public StringEncrypt()
        {

        }

        /// <summary>
        /// 加密字符串
        /// </summary>
        /// <param name="str">要需加密的字符串</param>
        /// <returns>加密后的字符串</returns>
        public string Encrypt(string str)
        {

            // Any exception, such as a wrong key length, is swallowed and the input comes back
            // unchanged, so callers cannot tell plaintext from ciphertext by the return value
            // alone.
            try
            {
                byte[] key = System.Text.Encoding.Unicode.GetBytes(encryptKey);
                // The plaintext is encoded as UTF-16, so Decrypt must decode with Encoding.Unicode
                // to get the same text back.
                byte[] data = System.Text.Encoding.Unicode.GetBytes(str);
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                MemoryStream ms = new MemoryStream();
                // The key bytes serve as both key and IV, so equal plaintexts always give equal
                // ciphertexts.
                CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(key, key), CryptoStreamMode.Write);
                cs.Write(data, 0, data.Length);
                // Writes the final padded block. Without it, ToArray would miss the last block.
                // For example, "abc" is 6 bytes, padded to 8, giving 12 Base64 characters.
                cs.FlushFinalBlock();
                byte[] temp = ms.ToArray();
                cs.Close();
                ms.Close();
                // Base64 makes the binary ciphertext safe to store as text; Decrypt expects
                // exactly this form.
                return Convert.ToBase64String(temp);
            }
            catch
            {
                // Returns the original text on failure instead of throwing.
                return str;
            }
        }

        /// <summary>
        /// 解密函数
        /// </summary>
        /// <param name="str">需要解密的字符串</param>
        /// <returns>解密后的字符串</returns>
        public string Decrypt(string str)
        {
            try
            {
                byte[] key = Encoding.Unicode.GetBytes(encryptKey);
                // Throws FormatException for text that is not valid Base64, which falls into the
                // catch below.
                byte[] data = Convert.FromBase64String(str);
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(key, key), CryptoStreamMode.Write);
                cs.Write(data, 0, data.Length);
                // Checks and removes the padding; a wrong key or corrupted data usually throws
                // here.
                cs.FlushFinalBlock();
                byte[] temp = ms.ToArray();
                cs.Close();
                ms.Close();
                // The decrypted bytes must be UTF-16 to round-trip what Encrypt produced.
                return Encoding.Unicode.GetString(temp);
            }
            catch
            {
                // On any failure the input is returned as-is, so passing plaintext through Decrypt
                // gives that plaintext back unchanged.
                return str;
            }
        }
    }
}
