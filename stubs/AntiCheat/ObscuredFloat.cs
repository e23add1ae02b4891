// Stand-in for CodeStage AntiCheat Toolkit's ObscuredFloat (float bits kept XOR-ed with a key); own code written from the game's calls.
using System;
using Newtonsoft.Json;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Only the XOR-ed bits and their key are kept here, with no fake copy, so this stub never
    /// reports tampering. ACTk's ObscuredFloat also keeps a fake value and reports a mismatch to
    /// ObscuredCheatingDetector while that detector runs. A struct left at default has key 0 and
    /// hidden bits 0, and reads as 0f.
    /// </summary>
    [JsonConverter(typeof(ObscuredJsonConverter))]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>, IComparable<ObscuredFloat>, IComparable, IFormattable
    {
        private static int cryptoKey = 230887;

        private int currentCryptoKey;
        private int hiddenValue;

        private ObscuredFloat(float value)
        {
            currentCryptoKey = cryptoKey;
            hiddenValue = BitConverter.SingleToInt32Bits(value) ^ currentCryptoKey;
        }

        /// <summary>Key given to obscured floats created from now on.</summary>
        public static void SetNewCryptoKey(int newKey)
        {
            cryptoKey = newKey;
        }

        public static int Encrypt(float value, int key)
        {
            return BitConverter.SingleToInt32Bits(value) ^ key;
        }

        public static float Decrypt(int value, int key)
        {
            return BitConverter.Int32BitsToSingle(value ^ key);
        }

        /// <summary>Re-hides the value with the current static key.</summary>
        public void ApplyNewCryptoKey()
        {
            if (currentCryptoKey != cryptoKey)
            {
                hiddenValue = Encrypt(InternalDecrypt(), cryptoKey);
                currentCryptoKey = cryptoKey;
            }
        }

        /// <summary>Re-hides the value with a fresh random key.</summary>
        public void RandomizeCryptoKey()
        {
            float value = InternalDecrypt();
            currentCryptoKey = Random.Shared.Next(1, int.MaxValue);
            hiddenValue = Encrypt(value, currentCryptoKey);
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

        public float GetDecrypted()
        {
            return InternalDecrypt();
        }

        private float InternalDecrypt()
        {
            return BitConverter.Int32BitsToSingle(hiddenValue ^ currentCryptoKey);
        }

        public static implicit operator ObscuredFloat(float value)
        {
            return new ObscuredFloat(value);
        }

        public static implicit operator float(ObscuredFloat value)
        {
            return value.InternalDecrypt();
        }

        public static ObscuredFloat operator ++(ObscuredFloat input)
        {
            return new ObscuredFloat(input.InternalDecrypt() + 1f);
        }

        public static ObscuredFloat operator --(ObscuredFloat input)
        {
            return new ObscuredFloat(input.InternalDecrypt() - 1f);
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredFloat other && Equals(other);
        }

        public bool Equals(ObscuredFloat obj)
        {
            return InternalDecrypt().Equals(obj.InternalDecrypt());
        }

        public int CompareTo(ObscuredFloat other)
        {
            return InternalDecrypt().CompareTo(other.InternalDecrypt());
        }

        public int CompareTo(float other)
        {
            return InternalDecrypt().CompareTo(other);
        }

        public int CompareTo(object obj)
        {
            if (obj is ObscuredFloat o)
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
