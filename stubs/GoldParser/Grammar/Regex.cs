// Stand-in for the bsn.GoldParser engine: a small replacement written for this project, not the original library.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace bsn.GoldParser.Grammar
{
	// Regular expression of a terminal definition.
	internal abstract class Rx
	{
	}

	internal sealed class RxSet : Rx
	{
		public CharSet Set;
	}

	internal sealed class RxText : Rx
	{
		public string Text;
	}

	internal sealed class RxSeq : Rx
	{
		public List<Rx> Items = new List<Rx>();
	}

	internal sealed class RxAlt : Rx
	{
		public List<Rx> Items = new List<Rx>();
	}

	// '*' (Min 0, Many), '+' (Min 1, Many) and '?' (Min 0, not Many).
	internal sealed class RxRepeat : Rx
	{
		public Rx Inner;
		public int Min;
		public bool Many;
	}

	// Evaluates character set names and parses terminal regular expressions.
	internal sealed class SetResolver
	{
		private static readonly Dictionary<string, CharSet> predefined = CreatePredefined();
		private readonly Dictionary<string, GStatement> definitions = new Dictionary<string, GStatement>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, CharSet> evaluated = new Dictionary<string, CharSet>(StringComparer.OrdinalIgnoreCase);
		private readonly HashSet<string> evaluating = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		private readonly bool caseSensitive;

		public SetResolver(bool caseSensitive)
		{
			this.caseSensitive = caseSensitive;
		}

		private static Dictionary<string, CharSet> CreatePredefined()
		{
			CharSet letter = CharSet.Union(CharSet.Range('a', 'z'), CharSet.Range('A', 'Z'));
			CharSet digit = CharSet.Range('0', '9');
			CharSet printable = CharSet.Union(CharSet.Range(32, 126), CharSet.Of("\u00A0"));
			CharSet extended = CharSet.Union(CharSet.Range(160, 255), printable);
			return new Dictionary<string, CharSet>(StringComparer.OrdinalIgnoreCase)
			{
				{ "Letter", letter },
				{ "Digit", digit },
				{ "Number", digit },
				{ "AlphaNumeric", letter.Union(digit) },
				{ "Printable", printable },
				{ "Whitespace", CharSet.Of(" \t\n\r\v\f\u00A0") },
				{ "Space", CharSet.Of(" ") },
				{ "HT", CharSet.Of("\t") },
				{ "LF", CharSet.Of("\n") },
				{ "CR", CharSet.Of("\r") },
				{ "FF", CharSet.Of("\f") },
				{ "VT", CharSet.Of("\v") },
				{ "NBSP", CharSet.Of("\u00A0") },
				{ "All Printable", extended },
				{ "Letter Extended", extended },
				{ "Printable Extended", extended },
				{ "ANSI Printable", extended },
				{ "All Valid", CharSet.Range(1, CharSet.MaxChar) },
				{ "Control Codes", CharSet.Union(CharSet.Range(0, 31), CharSet.Of("\u007F")) },
			};
		}

		public void Define(string name, GStatement statement)
		{
			name = Normalize(name);
			if (definitions.ContainsKey(name))
				throw GrammarSource.Error(statement.Op.Line, "character set {" + name + "} is defined twice");
			definitions[name] = statement;
		}

		private static string Normalize(string name) => string.Join(" ", name.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));

		public CharSet Resolve(string name, int line)
		{
			name = Normalize(name);
			if (name.StartsWith("#") || name.StartsWith("&"))
				return CodeRange(name, line);
			if (evaluated.TryGetValue(name, out CharSet set))
				return set;
			if (definitions.TryGetValue(name, out GStatement st))
			{
				if (!evaluating.Add(name))
					throw GrammarSource.Error(line, "character set {" + name + "} is defined in terms of itself");
				set = Evaluate(st);
				evaluating.Remove(name);
				evaluated[name] = set;
				return set;
			}
			if (predefined.TryGetValue(name, out set))
				return set;
			throw GrammarSource.Error(line, "undefined character set {" + name + "}");
		}

		private CharSet Evaluate(GStatement st)
		{
			List<GToken> body = st.Body;
			if (body.Count == 0)
				throw GrammarSource.Error(st.Op.Line, "empty character set definition");
			CharSet result = Item(body[0]);
			for (int i = 1; i < body.Count; i += 2)
			{
				if (i + 1 >= body.Count || !(body[i].Is("+") || body[i].Is("-")))
					throw GrammarSource.Error(body[i].Line, "expected '+' or '-' in a character set, found '" + body[i].Text + "'");
				CharSet next = Item(body[i + 1]);
				result = body[i].Is("+") ? result.Union(next) : result.Minus(next);
			}
			return result;
		}

		private CharSet Item(GToken t)
		{
			if (t.Kind == GKind.SetName)
				return Resolve(t.Text, t.Line);
			if (t.Kind == GKind.SetLit)
				return CharSet.Of(t.Text);
			throw GrammarSource.Error(t.Line, "expected a character set, found '" + t.Text + "'");
		}

		private static CharSet CodeRange(string text, int line)
		{
			string[] parts = text.Split(new[] { ".." }, StringSplitOptions.None);
			if (parts.Length > 2)
				throw GrammarSource.Error(line, "malformed character range {" + text + "}");
			int lo = Code(parts[0].Trim(), line), hi = parts.Length == 2 ? Code(parts[1].Trim(), line) : lo;
			if (hi < lo)
				throw GrammarSource.Error(line, "empty character range {" + text + "}");
			return CharSet.Range(lo, Math.Min(hi, CharSet.MaxChar));
		}

		private static int Code(string text, int line)
		{
			bool hex = text.StartsWith("&");
			if (text.Length > 1 && (hex || text.StartsWith("#"))
				&& int.TryParse(text.Substring(1), hex ? NumberStyles.HexNumber : NumberStyles.None, CultureInfo.InvariantCulture, out int code))
				return code;
			throw GrammarSource.Error(line, "malformed character code '" + text + "'");
		}

		// Parses a terminal definition body: alternatives of sequences of items with postfix operators.
		public Rx ParseRegex(List<GToken> body, int line)
		{
			int pos = 0;
			Rx rx = Alternatives(body, ref pos, line);
			if (pos < body.Count)
				throw GrammarSource.Error(body[pos].Line, "unexpected '" + body[pos].Text + "' in a terminal definition");
			return rx;
		}

		private Rx Alternatives(List<GToken> body, ref int pos, int line)
		{
			var alt = new RxAlt();
			alt.Items.Add(Sequence(body, ref pos, line));
			while (pos < body.Count && body[pos].Is("|"))
			{
				pos++;
				alt.Items.Add(Sequence(body, ref pos, line));
			}
			return alt.Items.Count == 1 ? alt.Items[0] : alt;
		}

		private Rx Sequence(List<GToken> body, ref int pos, int line)
		{
			var seq = new RxSeq();
			while (pos < body.Count && !body[pos].Is("|") && !body[pos].Is(")"))
			{
				GToken t = body[pos++];
				Rx item;
				if (t.Is("("))
				{
					item = Alternatives(body, ref pos, line);
					if (pos >= body.Count || !body[pos].Is(")"))
						throw GrammarSource.Error(line, "missing ')' in a terminal definition");
					pos++;
				}
				else if (t.Kind == GKind.SetName)
					item = new RxSet { Set = caseSensitive ? Resolve(t.Text, t.Line) : Resolve(t.Text, t.Line).FoldCase() };
				else if (t.Kind == GKind.SetLit)
					item = new RxSet { Set = caseSensitive ? CharSet.Of(t.Text) : CharSet.Of(t.Text).FoldCase() };
				else if (t.Kind == GKind.Literal || t.Kind == GKind.Word || t.Kind == GKind.Define
					|| (t.Kind == GKind.Punct && "*+?".IndexOf(t.Text[0]) < 0))
					item = new RxText { Text = t.Text };
				else
					throw GrammarSource.Error(t.Line, "unexpected '" + t.Text + "' in a terminal definition");
				while (pos < body.Count && (body[pos].Is("*") || body[pos].Is("+") || body[pos].Is("?")))
				{
					string op = body[pos++].Text;
					item = new RxRepeat { Inner = item, Min = op == "+" ? 1 : 0, Many = op != "?" };
				}
				seq.Items.Add(item);
			}
			if (seq.Items.Count == 0)
				throw GrammarSource.Error(line, "empty alternative in a terminal definition");
			return seq.Items.Count == 1 ? seq.Items[0] : seq;
		}

		// The fixed text a regular expression stands for, or null when it is not a plain literal.
		public static string FixedText(Rx rx)
		{
			if (rx is RxText text)
				return text.Text;
			if (!(rx is RxSeq seq))
				return null;
			var sb = new StringBuilder();
			foreach (Rx item in seq.Items)
			{
				if (!(item is RxText t))
					return null;
				sb.Append(t.Text);
			}
			return sb.ToString();
		}
	}
}
