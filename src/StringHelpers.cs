namespace Sputnik
{
    /// <summary>
    /// Resolves the text of a string's bracket part ("$list[$i]") before it is used as an index.
    /// </summary>
    public static class Script
    {
        public static string Execute(string text, bool AllowEscapes, STACK mystack)
        {
            return StringParser.Parse(text, AllowEscapes, mystack);
        }
    }

    /// <summary>
    /// The macro a string names ("@NL" in "Macros/NL").
    /// </summary>
    public static class DirList
    {
        public static Macro GetFile(string path)
        {
            return new Macro("@" + path.Substring(path.LastIndexOf('/') + 1));
        }
    }

    /// <summary>
    /// Variables named in strings.
    /// </summary>
    public static class Var
    {
        /// <summary>
        /// The variable key of a name, which is its lower-cased form.
        /// </summary>
        public static string getLQ(string Name)
        {
            return Name.ToLower();
        }

        public static SputnikValue GetValueM(VarScope Scope, string Name, STACK mystack)
        {
            return VariableTable.GetSV(Scope, Name, mystack);
        }
    }

    /// <summary>
    /// Escapes in a single-quoted string: a backslash before one of the given characters stands
    /// for that character.
    /// </summary>
    public static class sStringLiteral
    {
        public static string Subber(string text, string escape, string special)
        {
            System.Text.StringBuilder b = new System.Text.StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == escape[0] && i + 1 < text.Length && (text[i + 1] == escape[0] || special.IndexOf(text[i + 1]) >= 0))
                    i++;
                b.Append(text[i]);
            }
            return b.ToString();
        }
    }
}
