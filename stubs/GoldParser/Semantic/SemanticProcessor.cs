// Stand-in for the bsn.GoldParser engine: a small replacement written for this project, not the original library.
using System;
using System.Collections.Generic;
using System.IO;
using bsn.GoldParser.Grammar;
using bsn.GoldParser.Parser;

namespace bsn.GoldParser.Semantic
{
	// Scans and parses a whole input, building the semantic tokens bottom-up.
	public class SemanticProcessor<T> where T : SemanticToken
	{
		private readonly SemanticTypeActions<T> actions;
		private readonly string text;

		public SemanticProcessor(TextReader reader, SemanticTypeActions<T> actions)
		{
			if (reader == null)
				throw new ArgumentNullException(nameof(reader));
			this.actions = actions ?? throw new ArgumentNullException(nameof(actions));
			text = reader.ReadToEnd();
		}

		public IToken CurrentToken { get; private set; }

		public int GetCatchLine() => CurrentToken?.Position.Line ?? 0;

		public ParseMessage ParseAll()
		{
			CompiledGrammar grammar = actions.Grammar;
			int[][] table = grammar.Table.Actions;
			var scanner = new Scanner(grammar, text);
			var states = new List<int> { 0 };
			var values = new List<SemanticToken> { null };
			TextToken lookahead = null;
			while (true)
			{
				if (lookahead == null)
				{
					ParseMessage? error = scanner.Next(out lookahead);
					CurrentToken = lookahead;
					if (error != null)
						return error.Value;
				}
				int action = table[states[states.Count - 1]][lookahead.Symbol.Index];
				if (action == LalrTable.Accept)
				{
					CurrentToken = values[values.Count - 1];
					return ParseMessage.Accept;
				}
				if (action == 0)
					return ParseMessage.SyntaxError;
				if (action > 0)
				{
					SemanticToken token = actions.CreateTerminal(lookahead.Symbol, lookahead.Text);
					token.Position = lookahead.Position;
					states.Add(action - 1);
					values.Add(token);
					lookahead = null;
					continue;
				}
				Production production = grammar.Productions[-action - 1];
				int count = production.Rhs.Length, start = values.Count - count;
				SemanticToken[] children = values.GetRange(start, count).ToArray();
				states.RemoveRange(start, count);
				values.RemoveRange(start, count);
				SemanticToken result = actions.CreateReduction(production, children);
				if (count != 1 || result != children[0])
				{
					LineInfo position = lookahead.Position;
					foreach (SemanticToken child in children)
						if (child != null)
						{
							position = child.Position;
							break;
						}
					if (result != null)
						result.Position = position;
				}
				int target = table[states[states.Count - 1]][production.Head.Index];
				states.Add(target - 1);
				values.Add(result);
			}
		}
	}

	// Splits the input into terminals, skipping whitespace and comments.
	internal sealed class Scanner
	{
		private readonly CompiledGrammar grammar;
		private readonly string text;
		private int index, line = 1, column = 1, lastLineEnd = 1;

		public Scanner(CompiledGrammar grammar, string text)
		{
			this.grammar = grammar;
			this.text = text;
		}

		private LineInfo Here => new LineInfo(line, column, index);

		private void Advance(int count)
		{
			for (int end = Math.Min(index + count, text.Length); index < end; index++)
			{
				char c = text[index];
				if (c == '\n' || (c == '\r' && (index + 1 >= text.Length || text[index + 1] != '\n')))
				{
					lastLineEnd = column;
					line++;
					column = 1;
				}
				else if (c != '\r')
					column++;
			}
		}

		public ParseMessage? Next(out TextToken token)
		{
			while (true)
			{
				LineInfo start = Here;
				if (index >= text.Length)
				{
					// After a final line break the end of input is reported at the end of the last line.
					if (line > 1 && column == 1)
						start = new LineInfo(line - 1, lastLineEnd, index);
					token = new TextToken(grammar.EndOfFile, "", start);
					return null;
				}
				Symbol symbol = grammar.Dfa.Match(text, index, out int length);
				if (symbol == null)
				{
					token = new TextToken(grammar.ErrorSymbol, text[index].ToString(), start);
					return ParseMessage.LexicalError;
				}
				string matched = text.Substring(index, length);
				switch (symbol.Kind)
				{
					case SymbolKind.Noise:
						Advance(length);
						break;
					case SymbolKind.CommentLine:
						while (index < text.Length && text[index] != '\n' && text[index] != '\r')
							Advance(1);
						break;
					case SymbolKind.CommentStart:
						Advance(length);
						while (true)
						{
							if (index >= text.Length)
							{
								token = new TextToken(symbol, matched, start);
								return ParseMessage.CommentError;
							}
							Symbol inner = grammar.Dfa.Match(text, index, out int innerLength);
							if (inner != null && inner.Kind == SymbolKind.CommentEnd)
							{
								Advance(innerLength);
								break;
							}
							Advance(1);
						}
						break;
					default:
						Advance(length);
						token = new TextToken(symbol, matched, start);
						return null;
				}
			}
		}
	}
}
