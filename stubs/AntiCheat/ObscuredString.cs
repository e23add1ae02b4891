// Stand-in for CodeStage AntiCheat Toolkit's ObscuredString (chars kept XOR-ed with a key); own code written from the game's calls.
using System;
using Newtonsoft.Json;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// This stub keeps no fake plain copy beside the XOR-ed chars and never calls
    /// ObscuredCheatingDetector. ACTk's ObscuredString keeps such a copy and reports a mismatch
    /// while that detector runs.
    /// </summary>
    [JsonConverter(typeof(ObscuredJsonConverter))]
    public sealed class ObscuredString : IEquatable<ObscuredString>, IComparable<ObscuredString>, IComparable, ICloneable
    {
        private static string cryptoKey = "4441";

        private string currentCryptoKey;
        private char[] hiddenValue;

        private ObscuredString(string value)
        {
            currentCryptoKey = cryptoKey;
            hiddenValue = Encrypt(value, currentCryptoKey);
        }

        public static void SetNewCryptoKey(string newKey)
        {
            cryptoKey = newKey;
        }

        private static char[] Encrypt(string value, string key)
        {
            char[] result = new char[value.Length];
            for (int i = 0; i < value.Length; i++)
            {
                result[i] = (char)(value[i] ^ key[i % key.Length]);
            }
            return result;
        }

        private string InternalDecrypt()
        {
            char[] result = new char[hiddenValue.Length];
            for (int i = 0; i < hiddenValue.Length; i++)
            {
                result[i] = (char)(hiddenValue[i] ^ currentCryptoKey[i % currentCryptoKey.Length]);
            }
            return new string(result);
        }

        public string GetDecrypted()
        {
            return InternalDecrypt();
        }

        public int Length
        {
            get { return hiddenValue.Length; }
        }

        public static implicit operator ObscuredString(string value)
        {
            return value == null ? null : new ObscuredString(value);
        }

        public static implicit operator string(ObscuredString value)
        {
            return value == null ? null : value.InternalDecrypt();
        }

        public static bool operator ==(ObscuredString a, ObscuredString b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (a is null || b is null)
            {
                return false;
            }
            return a.InternalDecrypt() == b.InternalDecrypt();
        }

        public static bool operator !=(ObscuredString a, ObscuredString b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ObscuredString);
        }

        public bool Equals(ObscuredString value)
        {
            return !(value is null) && InternalDecrypt() == value.InternalDecrypt();
        }

        public int CompareTo(ObscuredString other)
        {
            return string.CompareOrdinal(InternalDecrypt(), other);
        }

        public int CompareTo(object obj)
        {
            return string.CompareOrdinal(InternalDecrypt(), obj?.ToString());
        }

        /// <summary>Immutable like string: the copy is the same object (GameUtils.CopyOjbect clones through this).</summary>
        public object Clone()
        {
            return this;
        }

        public override int GetHashCode()
        {
            return InternalDecrypt().GetHashCode();
        }

        public override string ToString()
        {
            return InternalDecrypt();
        }
    }
}
