// Stand-in for CodeStage AntiCheat Toolkit's ObscuredBool (bool kept as a keyed byte); own code written from the game's calls.
using System;
using Newtonsoft.Json;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [JsonConverter(typeof(ObscuredJsonConverter))]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        private static byte cryptoKey = 215;

        private byte currentCryptoKey;
        private int hiddenValue;

        private ObscuredBool(bool value)
        {
            currentCryptoKey = cryptoKey;
            hiddenValue = (value ? 213 : 181) ^ currentCryptoKey;
        }

        public static void SetNewCryptoKey(byte newKey)
        {
            cryptoKey = newKey;
        }

        /// <summary>
        /// This stub only decrypts. The real ObscuredBool can also report a mismatch to the
        /// anti-cheat detector, which this stub never does.
        /// </summary>
        private bool InternalDecrypt()
        {
            return currentCryptoKey != 0 && (hiddenValue ^ currentCryptoKey) == 213;
        }

        public static implicit operator ObscuredBool(bool value)
        {
            return new ObscuredBool(value);
        }

        public static implicit operator bool(ObscuredBool value)
        {
            return value.InternalDecrypt();
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredBool other && Equals(other);
        }

        public bool Equals(ObscuredBool obj)
        {
            return InternalDecrypt() == obj.InternalDecrypt();
        }

        public override int GetHashCode()
        {
            return InternalDecrypt().GetHashCode();
        }

        public override string ToString()
        {
            return InternalDecrypt().ToString();
        }
    }
}
