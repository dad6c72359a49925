/*
 * Console facade for scripts that returns empty strings or does nothing while the GUI is enabled,
 * and usually also while the console is hidden. Input comes straight from System.Console, and
 * output, pause and clear requests go through Parser.Instance.
 */
using System;

namespace Sputnik
{
    public sealed class CONSOLE
    {
        public CONSOLE() { }

    	public string ReadString()
    	{
    		if (Program.GuiEnabled) return "";
    		if (!Program.ConsoleVisible) return "";

    		try
    		{
    			// Input errors become an empty string, but a null from ReadLine at end of input is
    			// returned as is.
    			return Console.ReadLine();
    		}
    		catch
    		{
                return "";
    		}
    	}

    	public string ReadKey()
        {
            if (Program.GuiEnabled) return "";
            if (!Program.ConsoleVisible) return "";

            string key;
            try {
                ConsoleKeyInfo cki = Console.ReadKey();
                var ch = cki.KeyChar;
                // Concatenation gives a one-character string, which holds '\0' for keys without a
                // character.
                key = "" + ch;
            }
            catch {
                key = "";
            }

            return key;
    	}

    	/// <summary>
    	/// Error has no GUI or visibility guard, so it is always passed on.
    	/// </summary>
    	public void Error(string s) { Parser.Instance.Error(s); }
    	public void Pause() {
            if (Program.GuiEnabled) return;
            if (!Program.ConsoleVisible) return;

            Parser.Instance.Pause("");
        }
    	public void Pause(string s) {
            if (Program.GuiEnabled) return;
            if (!Program.ConsoleVisible) return;

            Parser.Instance.Pause(s);
        }
    	public void Clear() {
            // Clear checks only GUI mode, so it still runs while the console is hidden.
            if (Program.GuiEnabled) return;

            Parser.Instance.Clear();
        }
        /// <summary>
        /// Write and WriteLine are aliases for Print and Println.
        /// </summary>
        public void Write(string s) { Print(s); }
        public void WriteLine(string s) { Println(s); }
    	public void Print(string s) {
            if (Program.GuiEnabled) return;
            if (!Program.ConsoleVisible) return;

            Parser.Instance.Write(s);
        }
    	public void Println(string s) {
            if (Program.GuiEnabled) return;
            if (!Program.ConsoleVisible) return;

            Parser.Instance.WriteLine(s);
        }
    }
}
