/*
 * Keeps an int as two fields, fake and offset, and recovers it as fake minus offset, so the plain
 * number is never held in a field. Each instance draws a random offset when constructed and
 * SetValue reuses it. Serialization stores both fields under keys "0" and "2", and the private
 * constructor reads them back with the same offset. Arithmetic unwraps to plain ints; with an
 * EncryptedInt on the left the result is a new instance with a fresh offset, with an int on the
 * left it is a plain int. Comparisons use the recovered values.
 */
#region Using

using System;
using System.Runtime.Serialization;
using UnityEngine;

#endregion

namespace Core.Security
{
    [Serializable]
    public class EncryptedInt : ISerializable
	{
	    #region Variables

        /// <summary>
        /// fake is value plus offset; in the default unchecked context overflow wraps and
        /// subtraction still recovers the value, e.g. value 50, offset -300 gives fake -250.
        /// </summary>
        private int fake;
        private int offset;

	    #endregion

		#region Properties
        public int value { get { return fake - offset; } }

        #endregion

		#region Management

		public EncryptedInt(int value)
		{
			// The integer range excludes the upper bound, so offset lies in -100000 to 99999;
			// equal values usually hold different fields.
			offset = UnityEngine.Random.Range(-100000, 100000);
			SetValue(value);
		}

		/// <summary>
		/// The formatter calls this through ISerializable; its keys must match those written in
		/// GetObjectData.
		/// </summary>
		private EncryptedInt(SerializationInfo info, StreamingContext context)
		{
			fake = info.GetInt32("0");
            offset = info.GetInt32("2");
		}

		#endregion

		#region Public methods

		public void SetValue(int value)
		{
            // The offset is kept, so only fake changes.
            fake = value + offset;
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
	    {
            info.AddValue("0", fake);
            info.AddValue("2", offset);
	    }

		#endregion
		
		#region Show time!

	    public override bool Equals(System.Object obj)
	    {
	        if (obj is EncryptedInt)
	        {
	            // Both operands are typed EncryptedInt here, so the overloaded == compares values,
	            // not references.
	            return (obj as EncryptedInt) == this;
	        }
	        return false;
	    }

        public override int GetHashCode()
	    {
	        // Hashing the recovered value makes equal values hash alike whatever their offsets.
	        return value.GetHashCode();
	    }

        public override string ToString()
        {
            return value.ToString();
        }

        public string GetSecurityString()
        {
            // Joins the decimal text of both fields, e.g. fake -250 and offset -300 give
            // "-250-300", so equal values usually give different strings.
            return fake.ToString() + offset.ToString();
        }

        #region Operators

        /// <summary>
        /// The cast must be explicit, and there is no conversion back to int, so reading needs
        /// value.
        /// </summary>
        public static explicit operator EncryptedInt(int value)
        {
            return new EncryptedInt(value);
        }
		
		#region Addition

        public static EncryptedInt operator +(EncryptedInt lhs /* left-hand side*/, EncryptedInt rhs /* right-hand side*/)
        { 
            // Operands stay unchanged and the result draws a new offset.
            return new EncryptedInt(lhs.value + rhs.value); 
        }

        public static EncryptedInt operator +(EncryptedInt lhs /* left-hand side*/, int rhs /* right-hand side*/)
        {
            return new EncryptedInt(lhs.value + rhs);
        }

        /// <summary>
        /// With an int on the left the result is a plain int, so 5 + x is int while x + 5 is
        /// EncryptedInt.
        /// </summary>
        public static int operator +(int lhs /* left-hand side*/, EncryptedInt rhs /* right-hand side*/)
        {
            return lhs + rhs.value;
        }

		#endregion
		#region Subtraction

        public static EncryptedInt operator -(EncryptedInt lhs /* left-hand side*/, EncryptedInt rhs /* right-hand side*/)
        {
            return new EncryptedInt(lhs.value - rhs.value); 
        }

        public static EncryptedInt operator -(EncryptedInt lhs /* left-hand side*/, int rhs /* right-hand side*/)
        {
            return new EncryptedInt(lhs.value - rhs);
        }

        public static int operator -(int lhs /* left-hand side*/, EncryptedInt rhs /* right-hand side*/)
        {
            return lhs - rhs.value;
        }

		#endregion
		#region Multiplication

        public static EncryptedInt operator *(EncryptedInt lhs /* left-hand side*/, EncryptedInt rhs /* right-hand side*/)
        {
            return new EncryptedInt(lhs.value * rhs.value); 
        }

        public static EncryptedInt operator *(EncryptedInt lhs /* left-hand side*/, int rhs /* right-hand side*/)
        {
            return new EncryptedInt(lhs.value * rhs);
        }

        public static int operator *(int lhs /* left-hand side*/, EncryptedInt rhs /* right-hand side*/)
        {
            return lhs * rhs.value;
        }

		#endregion
		#region Division

        public static EncryptedInt operator /(EncryptedInt lhs /* left-hand side*/, EncryptedInt rhs /* right-hand side*/)
        {
            // Integer division truncates toward zero, and a zero divisor throws
            // DivideByZeroException.
            return new EncryptedInt(lhs.value / rhs.value); 
        }

        public static EncryptedInt operator /(EncryptedInt lhs /* left-hand side*/, int rhs /* right-hand side*/)
        {
            return new EncryptedInt(lhs.value / rhs);
        }

        public static int operator /(int lhs /* left-hand side*/, EncryptedInt rhs /* right-hand side*/)
        {
            return lhs / rhs.value;
        }

		#endregion

        #region Equality

        public static bool operator ==(EncryptedInt lhs /* left-hand side*/, EncryptedInt rhs /* right-hand side*/)
        {
            // Two nulls are equal and one null is unequal, so value is never read on a null
            // operand.
            if (ReferenceEquals(lhs, null) || ReferenceEquals(rhs, null))
                return ReferenceEquals(lhs, rhs);
            return lhs.value == rhs.value;
        }

        public static bool operator ==(EncryptedInt lhs /* left-hand side*/, int rhs /* right-hand side*/)
        {
            // The int overloads read lhs.value directly, so a null EncryptedInt throws
            // NullReferenceException.
            return lhs.value == rhs;
        }

        public static bool operator ==(int lhs /* left-hand side*/, EncryptedInt rhs /* right-hand side*/)
        {
            // Swaps the operands to reuse the EncryptedInt and int overload.
            return rhs == lhs;
        }

        #endregion
		#region Difference

        public static bool operator !=(EncryptedInt lhs /* left-hand side*/, EncryptedInt rhs /* right-hand side*/)
        {
            return !(lhs == rhs);
        }

        public static bool operator !=(EncryptedInt lhs /* left-hand side*/, int rhs /* right-hand side*/)
        {
            return !(lhs.value == rhs);
        }

        public static bool operator !=(int lhs /* left-hand side*/, EncryptedInt rhs /* right-hand side*/)
        {
            return rhs != lhs;
        }

		#endregion
		#region More then

        /// <summary>
        /// The relational operators read value on both sides, so a null operand throws.
        /// </summary>
        public static bool operator >(EncryptedInt lhs /* left-hand side*/, EncryptedInt rhs /* right-hand side*/)
        {
            return lhs.value > rhs.value;
        }

        public static bool operator >(EncryptedInt lhs /* left-hand side*/, int rhs /* right-hand side*/)
        {
            return lhs.value > rhs;
        }

        public static bool operator >(int lhs /* left-hand side*/, EncryptedInt rhs /* right-hand side*/)
        {
            return lhs > rhs.value;
        }

		#endregion
		#region More or equal

        public static bool operator >=(EncryptedInt lhs /* left-hand side*/, EncryptedInt rhs /* right-hand side*/)
        {
            return lhs.value >= rhs.value;
        }

        public static bool operator >=(EncryptedInt lhs /* left-hand side*/, int rhs /* right-hand side*/)
        {
            return lhs.value >= rhs;
        }

        public static bool operator >=(int lhs /* left-hand side*/, EncryptedInt rhs /* right-hand side*/)
        {
            return lhs >= rhs.value;
        }

		#endregion
		#region Less then

        public static bool operator <(EncryptedInt lhs /* left-hand side*/, EncryptedInt rhs /* right-hand side*/)
        {
            return lhs.value < rhs.value;
        }

        public static bool operator <(EncryptedInt lhs /* left-hand side*/, int rhs /* right-hand side*/)
        {
            return lhs.value < rhs;
        }

        public static bool operator <(int lhs /* left-hand side*/, EncryptedInt rhs /* right-hand side*/)
        {
            return lhs < rhs.value;
        }

		#endregion
		#region Less or equal

        public static bool operator <=(EncryptedInt lhs /* left-hand side*/, EncryptedInt rhs /* right-hand side*/)
        {
            return lhs.value <= rhs.value;
        }

        public static bool operator <=(EncryptedInt lhs /* left-hand side*/, int rhs /* right-hand side*/)
        {
            return lhs.value <= rhs;
        }

        public static bool operator <=(int lhs /* left-hand side*/, EncryptedInt rhs /* right-hand side*/)
        {
            return lhs <= rhs.value;
        }

		#endregion

        #endregion

		#endregion

	}
}
