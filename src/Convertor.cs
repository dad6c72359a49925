namespace Sputnik
{
    public static class Convertor
    {
        /// <summary>
        /// Gives the same conversion as CM.ConvertSVToString and Lib.getString.
        /// </summary>
        public static string ToString(SputnikValue sv) { return (string)sv; }
    }
}
