// Stand-in for the bsn.GoldParser engine: a small replacement written for this project, not the original library.
using System;
using bsn.GoldParser.Parser;

namespace bsn.GoldParser.Semantic
{
	public abstract class SemanticToken : IToken
	{
		public LineInfo Position { get; internal set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class TerminalAttribute : Attribute
	{
		public TerminalAttribute(string symbolName)
		{
			SymbolName = symbolName;
		}

		public string SymbolName { get; }
	}

	[AttributeUsage(AttributeTargets.Constructor, AllowMultiple = true)]
	public sealed class RuleAttribute : Attribute
	{
		public RuleAttribute(string rule)
		{
			Rule = rule;
		}

		public string Rule { get; }
	}
}
