/*
 * Casts a BigInteger to int and formats it as N0 in the invariant culture.
 */
using System.Globalization;

public static class BigIntegerExtensions
{
    public static int IntValue(this BigInteger value)
    {
        return (int)value;
    }

    public static string ToStringN0(this BigInteger value)
    {
        return value.ToString("N0", CultureInfo.InvariantCulture);
    }
}
