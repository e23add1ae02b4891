// Stand-in for CodeStage AntiCheat Toolkit's ObscuredInt (int kept XOR-ed with a key); own code written from the game's calls.
using System;
using Newtonsoft.Json;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// As in the float stub, only the XOR-ed value and its key are kept, so nothing here can reach
    /// ObscuredCheatingDetector. ACTk's ObscuredInt keeps a fake value beside them and reports a
    /// mismatch while that detector runs. ++ and -- build a new value under the current static key.
    /// </summary>
    [JsonConverter(typeof(ObscuredJsonConverter))]
    public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>, IComparable, IFormattable
    {
        private static int cryptoKey = 444444;

        private int currentCryptoKey;
        private int hiddenValue;

        private ObscuredInt(int value)
        {
            currentCryptoKey = cryptoKey;
            hiddenValue = value ^ currentCryptoKey;
        }

        /// <summary>Key given to obscured ints created from now on.</summary>
        public static void SetNewCryptoKey(int newKey)
        {
            cryptoKey = newKey;
        }

        public static int Encrypt(int value, int key)
        {
            return value ^ key;
        }

        public static int Decrypt(int value, int key)
        {
            return value ^ key;
        }

        /// <summary>Re-hides the value with the current static key.</summary>
        public void ApplyNewCryptoKey()
        {
            if (currentCryptoKey != cryptoKey)
            {
                hiddenValue = InternalDecrypt() ^ cryptoKey;
                currentCryptoKey = cryptoKey;
            }
        }

        /// <summary>Re-hides the value with a fresh random key.</summary>
        public void RandomizeCryptoKey()
        {
            int value = InternalDecrypt();
            currentCryptoKey = Random.Shared.Next(1, int.MaxValue);
            hiddenValue = value ^ currentCryptoKey;
        }

        public int GetEncrypted()
        {
            ApplyNewCryptoKey();
            return hiddenValue;
        }

        public void SetEncrypted(int encrypted)
        {
            currentCryptoKey = cryptoKey;
            hiddenValue = encrypted;
        }

        public int GetDecrypted()
        {
            return InternalDecrypt();
        }

        private int InternalDecrypt()
        {
            return hiddenValue ^ currentCryptoKey;
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value.InternalDecrypt();
        }

        public static ObscuredInt operator ++(ObscuredInt input)
        {
            return new ObscuredInt(input.InternalDecrypt() + 1);
        }

        public static ObscuredInt operator --(ObscuredInt input)
        {
            return new ObscuredInt(input.InternalDecrypt() - 1);
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredInt other && Equals(other);
        }

        public bool Equals(ObscuredInt obj)
        {
            return InternalDecrypt() == obj.InternalDecrypt();
        }

        public int CompareTo(ObscuredInt other)
        {
            return InternalDecrypt().CompareTo(other.InternalDecrypt());
        }

        public int CompareTo(int other)
        {
            return InternalDecrypt().CompareTo(other);
        }

        public int CompareTo(object obj)
        {
            if (obj is ObscuredInt o)
            {
                return CompareTo(o);
            }
            return InternalDecrypt().CompareTo(obj);
        }

        public override int GetHashCode()
        {
            return InternalDecrypt().GetHashCode();
        }

        public override string ToString()
        {
            return InternalDecrypt().ToString();
        }

        public string ToString(string format)
        {
            return InternalDecrypt().ToString(format);
        }

        public string ToString(IFormatProvider provider)
        {
            return InternalDecrypt().ToString(provider);
        }

        public string ToString(string format, IFormatProvider provider)
        {
            return InternalDecrypt().ToString(format, provider);
        }
    }
}
