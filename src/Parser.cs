/*
 * Loads a compiled grammar, binds the XToken semantic types to it, and parses script text into a
 * Start root node. The constructor publishes itself through the static Instance. Errors go to a
 * message box in GUI mode or to the console otherwise, and end the process while bExitOnError is
 * set. The console helpers do nothing in GUI mode.
 */
using System;
using System.IO;
using System.Windows.Forms;
using bsn.GoldParser.Grammar;
using bsn.GoldParser.Parser;
using bsn.GoldParser.Semantic;
using System.Collections.Generic;

namespace Sputnik
{
	sealed class Parser
	{
		/// <summary>
		/// Set by the constructor, so it holds the most recently built parser and is null before
		/// any exists.
		/// </summary>
		public static Parser Instance = null;

		private CompiledGrammar grammar;
		private SemanticTypeActions<XToken> actions;

		public bool bExitOnError;

		public Parser()
		{
			grammar = CompiledGrammar.Load(typeof(XToken), "53135");

			actions = new SemanticTypeActions<XToken>(grammar);

			try
			{
				// bExitOnError is still false at this point, so an initialization failure is
				// reported without ending the process.
				actions.Initialize(true);
			}
			catch (InvalidOperationException oe)
			{
				Error(oe.ToString());
			}

			bExitOnError = true;
			Instance = this;
		}

		// The variable that holds a class's own instance, and the scope words (lower-case).
		public const string THIS = "this";
		public const string LOCAL = "local";
		public const string BB = "bb";
		public const string BE = "be";

		public void SyntaxError(string sText) { Error(sText); }
		public void RuntimeError(string sText) { Error(sText); }
		// Called by main thread
		public void Error(string sText)
		{
			if (Program.GuiEnabled)
			{
				DialogResult dialog = MessageBox.Show(sText, "53444",
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
				WriteLine("> 53673");
				WriteLine(sText);
				WriteLine("> 53700");
			}

			if (bExitOnError)
			{
				Environment.Exit(0);
			}
		}

		public void Pause()
		{
			if (Program.GuiEnabled)
				return;

			if (Program.ConsoleVisible)
			{
				Pause("");
			}
		}

		public void Pause(string s)
		{
			if (Program.GuiEnabled)
				return;

			if (Program.ConsoleVisible)
			{
				if (s != "")
				{
					WriteLine("");
					WriteLine(s);
				}
				else
				{
					WriteLine("");
					WriteLine("53733");
				}
				// Blocks until a key is pressed, and only when the console is visible.
				Console.ReadKey();
			}
		}

		public void Clear()
		{
			if (Program.GuiEnabled)
				return;
			Console.Clear();
		}

		public void Write(string sText)
		{
			if (Program.GuiEnabled)
				return;
			// Exceptions from console output are swallowed, so failed writes are silent.
			try
			{
				Console.Write(sText);
			}
			catch { }
		}
		public void WriteLine(string sText)
		{
			if (Program.GuiEnabled)
				return;
			try
			{
				Console.WriteLine(sText);
			}
			catch { }
		}

		public Start Parse(string fName, List<string> lines)
		{
			// Lines are joined with no separator, so any line breaks that the grammar or token
			// positions rely on must already be in the strings.
			string data = string.Join("", lines.ToArray());

			string loaded = fName;

			if (fName != "")
			{
				// get the filename without the path or extention
				loaded = Path.GetFileNameWithoutExtension(fName);
			}

			SemanticProcessor<XToken> processor =
				new SemanticProcessor<XToken>(new StringReader(data), actions);
			try
			{
				ParseMessage msg = processor.ParseAll();

				if (msg == ParseMessage.Accept)
				{
					// Accepted input whose final token is not a Start is reported, and the method
					// falls through to return null.
					if (processor.CurrentToken is Start)
					{
						Start start = (Start)processor.CurrentToken;
						return start;
					}
					Error("53824");
				}
				else
				{
					IToken token = processor.CurrentToken;
					Error("53924" + "\n\n"
						+ lines[token.Position.Line - 1].Trim()
						+ "\n" + "53931" + msg
						+ "\n" + "53953" + bsn.GoldParser.Parser.StringHelper.GetSpace(processor.GetCatchLine() + 1 - token.Position.Line)
						+ "\n" + "53988" + token.Position.Column
						+ "\n" + "Expected " + token.Position.Index
						+ "\n" + "53061" + token
						+ "\n" + "53318" + loaded + "53339");
				}
			}
			catch (Exception e)
			{
				// Any exception, including one raised while building the message above, is
				// reported here.
				Error(e.ToString());
			}

			// Reached only when parsing fails and Error did not exit.
			return null;
		}
	}
}
