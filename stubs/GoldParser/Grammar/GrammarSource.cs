// Stand-in for the bsn.GoldParser engine: a small replacement written for this project, not the original library.
using System;
using System.Collections.Generic;
using System.Text;

namespace bsn.GoldParser.Grammar
{
	internal enum GKind { Param, NonTerm, SetName, Literal, SetLit, Define, Word, Punct, Newline, End }

	internal sealed class GToken
	{
		public GKind Kind;
		public string Text;
		public int Line;
		public bool SpaceBefore;

		public bool Is(string punct) => Kind == GKind.Punct && Text == punct;

		public override string ToString() => Kind == GKind.Literal ? "'" + Text + "'" : Text;
	}

	// One statement of a grammar source: head tokens, the operator ('=' or '::=') and body tokens.
	internal sealed class GStatement
	{
		public List<GToken> Head = new List<GToken>();
		public GToken Op;
		public List<GToken> Body = new List<GToken>();
	}

	// A rule text as written in a [Rule] attribute: head, symbol names and the '~' (not passed) flags.
	internal sealed class RuleText
	{
		public string Head;
		public List<string> Symbols = new List<string>();
		public List<bool> Hidden = new List<bool>();
	}

	// Reads the GOLD meta-language: tokens, statements, and [Rule] attribute texts.
	internal static class GrammarSource
	{
		public static Exception Error(int line, string message) =>
			new InvalidOperationException("Grammar error" + (line > 0 ? " at line " + line : "") + ": " + message);

		public static List<GToken> Tokenize(string s, bool comments)
		{
			var tokens = new List<GToken>();
			int i = 0, line = 1, n = s.Length;
			bool space = true;
			void Add(GKind kind, string text)
			{
				tokens.Add(new GToken { Kind = kind, Text = text, Line = line, SpaceBefore = space });
				space = false;
			}
			while (i < n)
			{
				char c = s[i];
				if (c == '\n')
				{
					Add(GKind.Newline, "\n");
					line++;
					i++;
					space = true;
				}
				else if (char.IsWhiteSpace(c))
				{
					i++;
					space = true;
				}
				else if (comments && c == '!')
				{
					if (i + 1 < n && s[i + 1] == '*')
					{
						int end = s.IndexOf("*!", i + 2, StringComparison.Ordinal);
						end = end < 0 ? n : end + 2;
						for (int k = i; k < end; k++)
							if (s[k] == '\n') line++;
						i = end;
					}
					else
					{
						while (i < n && s[i] != '\n') i++;
					}
					space = true;
				}
				else if (c == '"')
				{
					int end = s.IndexOf('"', i + 1);
					if (end < 0) throw Error(line, "unterminated parameter name");
					Add(GKind.Param, s.Substring(i + 1, end - i - 1).Trim());
					i = end + 1;
				}
				else if (c == '\'')
				{
					var sb = new StringBuilder();
					i++;
					while (true)
					{
						if (i >= n || s[i] == '\n') throw Error(line, "unterminated literal");
						if (s[i] == '\'')
						{
							if (i + 1 < n && s[i + 1] == '\'') { sb.Append('\''); i += 2; continue; }
							i++;
							break;
						}
						sb.Append(s[i++]);
					}
					Add(GKind.Literal, sb.Length == 0 ? "'" : sb.ToString());
				}
				else if (c == '<' && CloseOnLine(s, i, '>') is int gt && gt > i + 1)
				{
					Add(GKind.NonTerm, s.Substring(i, gt - i + 1));
					i = gt + 1;
				}
				else if (c == '{' && CloseOnLine(s, i, '}') is int rb && rb > i + 1)
				{
					Add(GKind.SetName, s.Substring(i + 1, rb - i - 1).Trim());
					i = rb + 1;
				}
				else if (c == '[')
				{
					var sb = new StringBuilder();
					bool quoted = false;
					i++;
					while (true)
					{
						if (i >= n || s[i] == '\n') throw Error(line, "unterminated character set");
						char d = s[i];
						if (d == '\'')
						{
							if (i + 1 < n && s[i + 1] == '\'') { sb.Append('\''); i += 2; continue; }
							quoted = !quoted;
							i++;
							continue;
						}
						if (d == ']' && !quoted) { i++; break; }
						sb.Append(d);
						i++;
					}
					Add(GKind.SetLit, sb.ToString());
				}
				else if (c == ':' && string.CompareOrdinal(s, i, "::=", 0, 3) == 0)
				{
					Add(GKind.Define, "::=");
					i += 3;
				}
				else if (IsWordChar(c))
				{
					int start = i;
					while (i < n && IsWordChar(s[i])) i++;
					Add(GKind.Word, s.Substring(start, i - start));
				}
				else
				{
					Add(GKind.Punct, c.ToString());
					i++;
				}
			}
			tokens.Add(new GToken { Kind = GKind.End, Text = "(end)", Line = line, SpaceBefore = true });
			return tokens;
		}

		private static bool IsWordChar(char c) => char.IsLetterOrDigit(c) || c == '_' || c == '.';

		private static int? CloseOnLine(string s, int start, char close)
		{
			for (int i = start + 1; i < s.Length && s[i] != '\n'; i++)
				if (s[i] == close) return i;
			return null;
		}

		// Splits the token list into statements. A body goes on over a line break when the next
		// line starts with '|', '+' or '-'.
		public static List<GStatement> Statements(List<GToken> tokens)
		{
			var result = new List<GStatement>();
			int pos = 0;
			while (true)
			{
				while (tokens[pos].Kind == GKind.Newline) pos++;
				if (tokens[pos].Kind == GKind.End)
					return result;
				var st = new GStatement();
				while (tokens[pos].Kind != GKind.Newline && tokens[pos].Kind != GKind.End && !IsAssign(tokens[pos]))
					st.Head.Add(tokens[pos++]);
				while (tokens[pos].Kind == GKind.Newline) pos++;
				if (!IsAssign(tokens[pos]))
					throw Error(tokens[pos].Line, "expected '=' or '::=' after '" + string.Join(" ", st.Head) + "'");
				st.Op = tokens[pos++];
				while (true)
				{
					GToken t = tokens[pos];
					if (t.Kind == GKind.End)
						break;
					if (t.Kind == GKind.Newline)
					{
						int j = pos;
						while (tokens[j].Kind == GKind.Newline) j++;
						if (tokens[j].Is("|") || tokens[j].Is("+") || tokens[j].Is("-"))
						{
							pos = j;
							continue;
						}
						break;
					}
					st.Body.Add(t);
					pos++;
				}
				if (st.Head.Count == 0)
					throw Error(st.Op.Line, "missing name before '" + st.Op.Text + "'");
				result.Add(st);
			}
		}

		private static bool IsAssign(GToken t) => t.Kind == GKind.Define || t.Is("=");

		// The name a rule symbol token stands for: '<X>' for nonterminals, the text for terminals.
		public static string SymbolName(GToken t)
		{
			switch (t.Kind)
			{
				case GKind.NonTerm:
				case GKind.Literal:
				case GKind.Word:
				case GKind.Punct:
					return t.Text;
				default:
					throw Error(t.Line, "unexpected '" + t.Text + "' in a rule");
			}
		}

		public static RuleText ParseRule(string text)
		{
			List<GToken> tokens = Tokenize(text ?? "", false);
			tokens.RemoveAll(t => t.Kind == GKind.Newline);
			if (tokens.Count < 3 || tokens[0].Kind != GKind.NonTerm || tokens[1].Kind != GKind.Define)
				throw new InvalidOperationException("Malformed rule text \"" + text + "\"");
			var rule = new RuleText { Head = tokens[0].Text };
			for (int i = 2; i < tokens.Count - 1; i++)
			{
				GToken t = tokens[i];
				bool hidden = false;
				if (t.Is("~") && i + 1 < tokens.Count - 1 && !tokens[i + 1].SpaceBefore)
				{
					hidden = true;
					t = tokens[++i];
				}
				if (t.Kind == GKind.Punct && t.Text == "|")
					throw new InvalidOperationException("Rule text \"" + text + "\" must describe a single production");
				rule.Symbols.Add(SymbolName(t));
				rule.Hidden.Add(hidden);
			}
			return rule;
		}
	}
}
