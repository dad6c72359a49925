// Stand-in for the bsn.GoldParser engine: a small replacement written for this project, not the original library.
using System;
using bsn.GoldParser.Grammar;

namespace bsn.GoldParser.Parser
{
	public enum ParseMessage
	{
		Accept,
		LexicalError,
		SyntaxError,
		CommentError
	}

	public interface IToken
	{
		LineInfo Position { get; }
	}

	public struct LineInfo
	{
		public LineInfo(int line, int column, int index)
		{
			Line = line;
			Column = column;
			Index = index;
		}

		public int Line { get; }
		public int Column { get; }
		public int Index { get; }

		public override string ToString() => "(" + Line + ":" + Column + ")";
	}

	public static class StringHelper
	{
		public static string GetSpace(int count) => count <= 0 ? "" : new string(' ', count);
	}

	// A token as the scanner produced it, before any semantic object exists for it.
	internal sealed class TextToken : IToken
	{
		public TextToken(Symbol symbol, string text, LineInfo position)
		{
			Symbol = symbol;
			Text = text;
			Position = position;
		}

		public Symbol Symbol { get; }
		public string Text { get; }
		public LineInfo Position { get; }

		public override string ToString() => Text;
	}
}
