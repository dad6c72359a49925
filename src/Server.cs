using System;
using System.Globalization;

namespace Sputnik
{
    public static class Server
    {
        /// <summary>
        /// A value read from a database as a script value: NULL is empty text, a number keeps its
        /// type (decimal becomes double), anything else is its text.
        /// </summary>
        public static SputnikValue ConvertValueToSV(object value)
        {
            SputnikValue sv = new SputnikValue();
            if (value == null || value is DBNull)
                sv.SetValueSTRING("");
            else if (value is decimal)
                sv.SetValueDOUBLE((double)(decimal)value);
            else if (value is string || value is byte[] || value.GetType().IsPrimitive)
                sv.SetValueAny(value);
            else
                sv.SetValueSTRING(Convert.ToString(value, CultureInfo.InvariantCulture));
            return sv;
        }
    }
}
