namespace Singletons
{
    /// <summary>
    /// The program's texts that are kept by number. Nothing decodes them here: a number reads as
    /// its own decimal text.
    /// </summary>
    public static class StringPool
    {
        public static string ReadString(int id)
        {
            return id.ToString();
        }
    }
}
