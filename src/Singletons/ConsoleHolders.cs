using System.Collections.Generic;
using Sputnik;

namespace Singletons
{
    // The console and error-table steps that CONSOLE and ERRORS run through.

    internal static class TextPrinter
    {
        public static void Call(Parser parser, string s) { parser.Write(s); }
    }

    internal static class InstanceHolder0697
    {
        public static void Call(Parser parser, string s) { parser.WriteLine(s); }
    }

    internal static class SingletonHolder130
    {
        public static void Call(Parser parser, string s) { parser.Pause(s); }
    }

    internal static class SingletonHolder0204
    {
        public static void Call(Parser parser, string s) { parser.Error(s); }
    }

    internal static class InstanceHolder0536
    {
        public static void Call(Parser parser) { parser.Clear(); }
    }

    internal static class InstanceHolder0308
    {
        public static void Run(Dictionary<STACKErrors, string> messages) { messages.Clear(); }
    }

    internal static class SingletonHolder135
    {
        public static void AddError(Dictionary<STACKErrors, string> messages, STACKErrors error, string text)
        {
            messages[error] = text;
        }
    }
}
