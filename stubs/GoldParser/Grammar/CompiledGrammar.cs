// Stand-in for the bsn.GoldParser engine: a small replacement written for this project, not the original library.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace bsn.GoldParser.Grammar
{
	internal enum SymbolKind { Terminal, Nonterminal, EndOfFile, Error, Noise, CommentLine, CommentStart, CommentEnd }

	internal sealed class Symbol
	{
		public int Index;
		public string Name;
		public SymbolKind Kind;

		public bool IsTerminal => Kind != SymbolKind.Nonterminal;

		public override string ToString() => Name;
	}

	internal sealed class Production
	{
		public int Index;
		public Symbol Head;
		public Symbol[] Rhs;

		public override string ToString() => ToString(-1);

		// With dot >= 0 the text shows an LR item: the dot is drawn before symbol number dot.
		public string ToString(int dot)
		{
			var sb = new StringBuilder(Head.Name).Append(" ::=");
			for (int i = 0; i <= Rhs.Length; i++)
			{
				if (i == dot)
					sb.Append(" .");
				if (i < Rhs.Length)
					sb.Append(' ').Append(Rhs[i].IsTerminal && !Rhs[i].Name.All(c => char.IsLetterOrDigit(c) || c == '_') ? "'" + Rhs[i].Name + "'" : Rhs[i].Name);
			}
			return sb.ToString();
		}
	}

	public sealed class CompiledGrammar
	{
		// Symbols: (EOF), (Error), the other terminals, then the nonterminals.
		internal Symbol[] Symbols;
		internal Production[] Productions;
		internal Symbol StartSymbol;
		internal int TerminalCount;
		internal StringComparer NameComparer;
		internal Dfa Dfa;
		internal LalrTable Table;

		private CompiledGrammar()
		{
		}

		internal Symbol EndOfFile => Symbols[0];
		internal Symbol ErrorSymbol => Symbols[1];

		/// <summary>
		/// Load reads grammar source text in the GOLD meta-language from the embedded resource and
		/// builds the scanner and LALR(1) tables at load time, so grammar errors and LALR conflicts
		/// surface here as InvalidOperationException. The bsn.GoldParser library instead loads a
		/// compiled grammar table made ahead of time by the GOLD builder and does not compile
		/// source.
		/// </summary>
		public static CompiledGrammar Load(Type bindToType, string name)
		{
			if (bindToType == null)
				throw new ArgumentNullException(nameof(bindToType));
			string resource = bindToType.Namespace + "." + name;
			using (Stream stream = bindToType.Assembly.GetManifestResourceStream(resource))
			{
				if (stream == null)
					throw new FileNotFoundException("Grammar resource '" + resource + "' not found in assembly " + bindToType.Assembly.GetName().Name, resource);
				using (var reader = new StreamReader(stream, Encoding.UTF8, true))
					return FromSource(reader.ReadToEnd());
			}
		}

		internal Symbol FindSymbol(string name) => Symbols.FirstOrDefault(s => NameComparer.Equals(s.Name, name));

		internal Production FindProduction(string head, IList<string> rhs) =>
			Productions.FirstOrDefault(p => NameComparer.Equals(p.Head.Name, head) && p.Rhs.Length == rhs.Count
				&& p.Rhs.Select(s => s.Name).SequenceEqual(rhs, NameComparer));

		internal static CompiledGrammar FromSource(string text)
		{
			List<GStatement> statements = GrammarSource.Statements(GrammarSource.Tokenize(text.Replace("\r\n", "\n"), true));
			var parameters = new Dictionary<string, GStatement>(StringComparer.OrdinalIgnoreCase);
			foreach (GStatement st in statements.Where(s => s.Head[0].Kind == GKind.Param))
				parameters[st.Head[0].Text] = st;
			bool caseSensitive = parameters.TryGetValue("Case Sensitive", out GStatement cs) && cs.Body.Count > 0
				&& string.Equals(cs.Body[0].Text, "True", StringComparison.OrdinalIgnoreCase);
			var grammar = new CompiledGrammar { NameComparer = caseSensitive ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase };
			var sets = new SetResolver(caseSensitive);
			var terminals = new List<TerminalDefinition>();
			var nonterminals = new Dictionary<string, Symbol>(grammar.NameComparer);
			var nonterminalList = new List<Symbol>();
			var rules = new List<GStatement>();

			foreach (GStatement st in statements)
			{
				GToken first = st.Head[0];
				if (first.Kind == GKind.Param)
					continue;
				if (first.Kind == GKind.SetName && st.Head.Count == 1 && st.Op.Is("="))
					sets.Define(first.Text, st);
				else if (first.Kind == GKind.NonTerm && st.Head.Count == 1 && st.Op.Kind == GKind.Define)
				{
					rules.Add(st);
					if (!nonterminals.ContainsKey(first.Text))
						nonterminalList.Add(nonterminals[first.Text] = new Symbol { Name = first.Text, Kind = SymbolKind.Nonterminal });
				}
				else if (st.Head.All(t => t.Kind == GKind.Word) && st.Op.Is("="))
				{
					string name = string.Join(" ", st.Head.Select(t => t.Text));
					if (terminals.Any(t => grammar.NameComparer.Equals(t.Symbol.Name, name) || grammar.NameComparer.Equals(t.Symbol.Name, "(" + name + ")")))
						throw GrammarSource.Error(first.Line, "terminal " + name + " is defined twice");
					SymbolKind kind = SpecialKind(name);
					terminals.Add(new TerminalDefinition
					{
						Symbol = new Symbol { Name = kind == SymbolKind.Terminal ? name : "(" + name + ")", Kind = kind },
						Rx = sets.ParseRegex(st.Body, first.Line),
						Order = terminals.Count
					});
				}
				else
					throw GrammarSource.Error(first.Line, "unrecognized statement starting with '" + first.Text + "'");
			}
			if (!terminals.Any(t => t.Symbol.Kind == SymbolKind.Noise))
				terminals.Add(new TerminalDefinition
				{
					Symbol = new Symbol { Name = "(Whitespace)", Kind = SymbolKind.Noise },
					Rx = new RxRepeat { Inner = new RxSet { Set = sets.Resolve("Whitespace", 0) }, Min = 1, Many = true },
					Order = terminals.Count
				});
			foreach (TerminalDefinition t in terminals)
				t.IsLiteral = SetResolver.FixedText(t.Rx) != null;

			// Productions; a rule symbol that names no defined terminal is a literal terminal.
			var productions = new List<Production>();
			foreach (GStatement st in rules)
			{
				var alternative = new List<Symbol>();
				for (int i = 0; i <= st.Body.Count; i++)
				{
					if (i == st.Body.Count || st.Body[i].Is("|"))
					{
						productions.Add(new Production { Index = productions.Count, Head = nonterminals[st.Head[0].Text], Rhs = alternative.ToArray() });
						alternative.Clear();
						continue;
					}
					GToken t = st.Body[i];
					string name = GrammarSource.SymbolName(t);
					if (t.Kind == GKind.NonTerm)
					{
						if (!nonterminals.TryGetValue(name, out Symbol nt))
							throw GrammarSource.Error(t.Line, "nonterminal " + name + " is used but never defined");
						alternative.Add(nt);
						continue;
					}
					TerminalDefinition def = terminals.FirstOrDefault(d => d.Symbol.Kind == SymbolKind.Terminal && grammar.NameComparer.Equals(d.Symbol.Name, name));
					if (def == null)
					{
						def = new TerminalDefinition { Symbol = new Symbol { Name = name, Kind = SymbolKind.Terminal }, Rx = new RxText { Text = name }, IsLiteral = true, Order = terminals.Count };
						terminals.Add(def);
					}
					alternative.Add(def.Symbol);
				}
			}

			var symbols = new List<Symbol>
			{
				new Symbol { Name = "(EOF)", Kind = SymbolKind.EndOfFile },
				new Symbol { Name = "(Error)", Kind = SymbolKind.Error }
			};
			symbols.AddRange(terminals.Select(t => t.Symbol));
			grammar.TerminalCount = symbols.Count;
			symbols.AddRange(nonterminalList);
			for (int i = 0; i < symbols.Count; i++)
				symbols[i].Index = i;
			grammar.Symbols = symbols.ToArray();
			grammar.Productions = productions.ToArray();

			if (!parameters.TryGetValue("Start Symbol", out GStatement start) || start.Body.Count != 1 || start.Body[0].Kind != GKind.NonTerm)
				throw GrammarSource.Error(0, "the \"Start Symbol\" parameter must name a nonterminal");
			if (!nonterminals.TryGetValue(start.Body[0].Text, out grammar.StartSymbol))
				throw GrammarSource.Error(start.Body[0].Line, "start symbol " + start.Body[0].Text + " has no rules");
			grammar.Table = LalrTable.Build(grammar);
			grammar.Dfa = Dfa.Build(terminals, caseSensitive);
			return grammar;
		}

		private static SymbolKind SpecialKind(string name)
		{
			switch (name.ToLowerInvariant())
			{
				case "whitespace": return SymbolKind.Noise;
				case "comment line": return SymbolKind.CommentLine;
				case "comment start": return SymbolKind.CommentStart;
				case "comment end": return SymbolKind.CommentEnd;
				default: return SymbolKind.Terminal;
			}
		}
	}
}
