/*
 * Turns a text into a NumericString holding its first number.
 */
namespace CydeRo
{
    public static class StringExtension
    {
        public static NumericString ToNumericString(this string text)
        {
            return new NumericString(text);
        }
    }
}
