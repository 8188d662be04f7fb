/*
 * A mutable pair of two values with value equality: two pairs are equal when both components are
 * equal by their own Equals, and the hash XORs the first component's hash with the second's
 * rotated left by two bits.
 */
using System;
using System.Linq;
using System.Text;

namespace CalviTo.data
{
    public class Pair<T, U> : IEquatable<Pair<T, U>>
    {
        public Pair()
        {
        }

        public Pair(T first, U second)
        {
            this.First = first;
            this.Second = second;
        }

        public T First { get; set; }
        public U Second { get; set; }

        public override bool Equals(object obj)
        {
            // Any object that is not a Pair with the same type arguments becomes null through the
            // as cast and so compares unequal.
            return Equals(obj as Pair<T, U>);
        }

        // https://stackoverflow.com/questions/263400/what-is-the-best-algorithm-for-overriding-gethashcode
        public override int GetHashCode()
        {
            // Both components must be non-null, since a null one makes this method and Equals
            // throw.
            int hash = First.GetHashCode();
            hash = hash ^ (mpShiftAndWrap(Second.GetHashCode(), 2));
            return hash;
        }

        public bool Equals(Pair<T, U> other)
        {
            Boolean result = false;

            if (other != null)
            {
                bool f = this.First.Equals(other.First);
                bool s = this.Second.Equals(other.Second);

                return f && s;
            } else
            {
                return result;
            }
        }

        private int mpShiftAndWrap(int value, int positions)
        {
            // Masking keeps the rotation within 0 to 31 bits; e.g. rotating 0x80000001 left by 2
            // gives 0x00000006, with the top bit wrapping into bit 1.
            positions = positions & 0x1F;

            // Save the existing bit pattern, but interpret it as an unsigned integer.
            uint number = BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
            // Preserve the bits to be discarded.
            uint wrapped = number >> (32 - positions);
            // Shift and wrap the discarded bits.
            return BitConverter.ToInt32(BitConverter.GetBytes((number << positions) | wrapped), 0);
        }
    }
}
