using System;

namespace Sputnik
{
    /// <summary>
    /// A function's error message: its name and the parts that follow it (an exception gives its
    /// message).
    /// </summary>
    public sealed class PartStackError
    {
        private readonly string text;

        public PartStackError(string name, params object[] parts)
        {
            text = name + ": ";
            foreach (object part in parts)
                text += part is Exception ? ((Exception)part).Message : Convert.ToString(part);
        }

        public override string ToString() { return text; }

        public static implicit operator string(PartStackError e) { return e.text; }
    }
}
