using System;

namespace CalviTo.io.serialization
{
    /// <summary>
    /// Fixed-size conversions between numbers and byte arrays; BE is most significant byte
    /// first, LE least significant byte first. A read from too short an array gives null.
    /// </summary>
    public static class BitSerialization
    {
        public static byte[] LongToByteArrayBE(long value)
        {
            byte[] ret = ULongToByteArrayLE((ulong)value);
            Array.Reverse(ret);
            return ret;
        }

        public static long? ByteArrayToLongBE(byte[] bytes, int offset)
        {
            if (bytes == null || offset < 0 || bytes.Length - offset < 8)
                return null;
            long ret = 0;
            for (int i = 0; i < 8; i++)
                ret = (ret << 8) | bytes[offset + i];
            return ret;
        }

        public static byte[] ULongToByteArrayLE(ulong value)
        {
            byte[] ret = new byte[8];
            for (int i = 0; i < 8; i++)
                ret[i] = (byte)(value >> (8 * i));
            return ret;
        }

        public static ulong? ByteArrayToULongLE(byte[] bytes, int offset)
        {
            if (bytes == null || offset < 0 || bytes.Length - offset < 8)
                return null;
            ulong ret = 0;
            for (int i = 7; i >= 0; i--)
                ret = (ret << 8) | bytes[offset + i];
            return ret;
        }

        public static byte[] CharToByteArrayLE(char value)
        {
            return new byte[] { (byte)value, (byte)(value >> 8) };
        }

        public static char? ByteArrayToCharLE(byte[] bytes, int offset)
        {
            if (bytes == null || offset < 0 || bytes.Length - offset < 2)
                return null;
            return (char)(bytes[offset] | (bytes[offset + 1] << 8));
        }
    }
}
