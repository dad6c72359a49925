// Stand-in for the bsn.GoldParser engine: a small replacement written for this project, not the original library.
using System;
using System.Collections.Generic;
using System.Linq;

namespace bsn.GoldParser.Grammar
{
	internal sealed class TerminalDefinition
	{
		public Symbol Symbol;
		public Rx Rx;
		public bool IsLiteral;
		public int Order;
	}

	// Scanner automaton: characters are mapped to classes, states have one transition per class.
	internal sealed class Dfa
	{
		private ushort[] classOf;
		private int[][] next;
		private Symbol[] accept;

		public int StateCount => next.Length;

		// Longest match at position start; returns the terminal (or null) and the match length.
		public Symbol Match(string text, int start, out int length)
		{
			Symbol best = null;
			length = 0;
			int state = 0;
			for (int i = start; i < text.Length; i++)
			{
				state = next[state][classOf[text[i]]];
				if (state < 0)
					break;
				if (accept[state] != null)
				{
					best = accept[state];
					length = i + 1 - start;
				}
			}
			return best;
		}

		public static Dfa Build(List<TerminalDefinition> terminals, bool caseSensitive)
		{
			var nfa = new Nfa(caseSensitive);
			int startState = nfa.NewState();
			foreach (TerminalDefinition t in terminals)
			{
				int s = nfa.NewState();
				nfa.Eps[startState].Add(s);
				int end = nfa.Add(t.Rx, s);
				nfa.Accept[end] = t;
			}

			// Character classes: the boundaries of all ranges used on edges split 0..FFFF into intervals.
			var bounds = new SortedSet<int> { 0, CharSet.MaxChar + 1 };
			foreach (var edges in nfa.Edges)
				foreach (var e in edges)
					for (int i = 0; i < e.Key.Ranges.Length; i += 2)
					{
						bounds.Add(e.Key.Ranges[i]);
						bounds.Add(e.Key.Ranges[i + 1] + 1);
					}
			int[] b = bounds.ToArray();
			int classCount = b.Length - 1;
			var dfa = new Dfa { classOf = new ushort[CharSet.MaxChar + 1] };
			for (int c = 0; c < classCount; c++)
				for (int ch = b[c]; ch < b[c + 1]; ch++)
					dfa.classOf[ch] = (ushort)c;
			var edgeClasses = new List<KeyValuePair<int[], int>>[nfa.Edges.Count];
			for (int s = 0; s < nfa.Edges.Count; s++)
			{
				edgeClasses[s] = new List<KeyValuePair<int[], int>>();
				foreach (var e in nfa.Edges[s])
				{
					var classes = new List<int>();
					for (int i = 0; i < e.Key.Ranges.Length; i += 2)
						for (int c = Array.BinarySearch(b, e.Key.Ranges[i]); b[c] <= e.Key.Ranges[i + 1]; c++)
							classes.Add(c);
					edgeClasses[s].Add(new KeyValuePair<int[], int>(classes.ToArray(), e.Value));
				}
			}

			// Subset construction.
			var states = new List<int[]>();
			var index = new Dictionary<string, int>();
			var next = new List<int[]>();
			var accept = new List<Symbol>();
			int StateOf(IEnumerable<int> seeds)
			{
				int[] closure = nfa.Closure(seeds);
				string key = string.Join(",", closure);
				if (!index.TryGetValue(key, out int id))
				{
					id = states.Count;
					index[key] = id;
					states.Add(closure);
					TerminalDefinition best = null;
					foreach (int s in closure)
					{
						TerminalDefinition t = nfa.Accept[s];
						if (t != null && (best == null || (t.IsLiteral && !best.IsLiteral) || (t.IsLiteral == best.IsLiteral && t.Order < best.Order)))
							best = t;
					}
					accept.Add(best?.Symbol);
				}
				return id;
			}
			StateOf(new[] { startState });
			if (accept[0] != null)
				throw new InvalidOperationException("Grammar error: terminal " + accept[0].Name + " can match empty text");
			var moves = new List<int>[classCount];
			for (int d = 0; d < states.Count; d++)
			{
				var touched = new List<int>();
				foreach (int s in states[d])
					foreach (var e in edgeClasses[s])
						foreach (int c in e.Key)
						{
							if (moves[c] == null)
							{
								moves[c] = new List<int>();
								touched.Add(c);
							}
							moves[c].Add(e.Value);
						}
				int[] row = Enumerable.Repeat(-1, classCount).ToArray();
				foreach (int c in touched)
				{
					row[c] = StateOf(moves[c]);
					moves[c] = null;
				}
				next.Add(row);
			}
			dfa.next = next.ToArray();
			dfa.accept = accept.ToArray();
			return dfa;
		}

		private sealed class Nfa
		{
			public readonly List<List<KeyValuePair<CharSet, int>>> Edges = new List<List<KeyValuePair<CharSet, int>>>();
			public readonly List<List<int>> Eps = new List<List<int>>();
			public readonly List<TerminalDefinition> Accept = new List<TerminalDefinition>();
			private readonly bool caseSensitive;

			public Nfa(bool caseSensitive)
			{
				this.caseSensitive = caseSensitive;
			}

			public int NewState()
			{
				Edges.Add(new List<KeyValuePair<CharSet, int>>());
				Eps.Add(new List<int>());
				Accept.Add(null);
				return Edges.Count - 1;
			}

			// Adds the automaton for rx starting at state from; returns its end state.
			public int Add(Rx rx, int from)
			{
				switch (rx)
				{
					case RxSet set:
						return Edge(from, set.Set);
					case RxText text:
						foreach (char c in text.Text)
							from = Edge(from, caseSensitive ? CharSet.Of(c.ToString()) : CharSet.Of(c.ToString()).FoldCase());
						return from;
					case RxSeq seq:
						foreach (Rx item in seq.Items)
							from = Add(item, from);
						return from;
					case RxAlt alt:
						int end = NewState();
						foreach (Rx item in alt.Items)
						{
							int s = NewState();
							Eps[from].Add(s);
							Eps[Add(item, s)].Add(end);
						}
						return end;
					case RxRepeat rep:
						int loop = NewState(), exit = NewState();
						Eps[from].Add(loop);
						int e = Add(rep.Inner, loop);
						Eps[e].Add(exit);
						if (rep.Many)
							Eps[e].Add(loop);
						if (rep.Min == 0)
							Eps[loop].Add(exit);
						return exit;
					default:
						throw new InvalidOperationException("unknown regular expression node");
				}
			}

			private int Edge(int from, CharSet set)
			{
				int to = NewState();
				Edges[from].Add(new KeyValuePair<CharSet, int>(set, to));
				return to;
			}

			public int[] Closure(IEnumerable<int> seeds)
			{
				var result = new HashSet<int>();
				var stack = new Stack<int>(seeds);
				while (stack.Count > 0)
				{
					int s = stack.Pop();
					if (result.Add(s))
						foreach (int t in Eps[s])
							stack.Push(t);
				}
				int[] array = result.ToArray();
				Array.Sort(array);
				return array;
			}
		}
	}
}
