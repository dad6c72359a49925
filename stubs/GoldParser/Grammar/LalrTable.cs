// Stand-in for the bsn.GoldParser engine: a small replacement written for this project, not the original library.
using System;
using System.Collections.Generic;
using System.Linq;

namespace bsn.GoldParser.Grammar
{
	// LALR(1) parse table: LR(0) item sets with lookaheads found by spontaneous generation and
	// propagation (closure of each kernel item with a dummy lookahead '#').
	internal sealed class LalrTable
	{
		public const int Accept = int.MinValue;

		// Actions[state][symbol]: 0 error, > 0 shift or goto state (v - 1), Accept, other < 0 reduce production (-v - 1).
		public int[][] Actions;

		private int termCount, words, augmented;
		private int[][] rhs;
		private List<int>[] productionsOf;
		private ulong[][] first;
		private bool[] nullable;

		public static LalrTable Build(CompiledGrammar g)
		{
			var b = new LalrTable();
			b.Run(g);
			return b;
		}

		private static int Item(int production, int dot) => (production << 8) | dot;

		private void Run(CompiledGrammar g)
		{
			Production[] prods = g.Productions;
			int symCount = g.Symbols.Length;
			termCount = g.TerminalCount;
			words = (termCount + 1 + 63) / 64;
			int hash = termCount;
			augmented = prods.Length;
			rhs = prods.Select(p => p.Rhs.Select(s => s.Index).ToArray()).Concat(new[] { new[] { g.StartSymbol.Index } }).ToArray();
			if (rhs.Any(r => r.Length > 255))
				throw new InvalidOperationException("Grammar error: a production has more than 255 symbols");
			int[] head = prods.Select(p => p.Head.Index).Concat(new[] { symCount }).ToArray();
			productionsOf = new List<int>[symCount + 1];
			for (int s = 0; s <= symCount; s++)
				productionsOf[s] = new List<int>();
			for (int p = 0; p < rhs.Length; p++)
				productionsOf[head[p]].Add(p);
			ComputeFirst(symCount, head);

			// LR(0) automaton.
			var kernels = new List<int[]>();
			var stateOf = new Dictionary<string, int>();
			var gotos = new List<SortedDictionary<int, int>>();
			int AddState(int[] kernel)
			{
				string key = string.Join(",", kernel);
				if (!stateOf.TryGetValue(key, out int id))
				{
					stateOf[key] = id = kernels.Count;
					kernels.Add(kernel);
					gotos.Add(new SortedDictionary<int, int>());
				}
				return id;
			}
			AddState(new[] { Item(augmented, 0) });
			for (int i = 0; i < kernels.Count; i++)
			{
				var bySymbol = new SortedDictionary<int, List<int>>();
				foreach (int item in Closure(kernels[i].Select(k => new KeyValuePair<int, ulong[]>(k, new ulong[words]))).Keys)
				{
					int p = item >> 8, d = item & 255;
					if (d < rhs[p].Length)
					{
						if (!bySymbol.TryGetValue(rhs[p][d], out List<int> list))
							bySymbol[rhs[p][d]] = list = new List<int>();
						list.Add(item + 1);
					}
				}
				foreach (var kv in bySymbol)
				{
					kv.Value.Sort();
					gotos[i][kv.Key] = AddState(kv.Value.ToArray());
				}
			}

			// Lookaheads of kernel items, flattened: id = offset[state] + position in kernel.
			int[] offset = new int[kernels.Count + 1];
			for (int i = 0; i < kernels.Count; i++)
				offset[i + 1] = offset[i] + kernels[i].Length;
			var la = new ulong[offset[kernels.Count]][];
			var links = new List<int>[la.Length];
			for (int i = 0; i < la.Length; i++)
			{
				la[i] = new ulong[words];
				links[i] = new List<int>();
			}
			Set(la[0], g.EndOfFile.Index);
			for (int i = 0; i < kernels.Count; i++)
				for (int k = 0; k < kernels[i].Length; k++)
				{
					var seed = new ulong[words];
					Set(seed, hash);
					foreach (var kv in Closure(new[] { new KeyValuePair<int, ulong[]>(kernels[i][k], seed) }))
					{
						int p = kv.Key >> 8, d = kv.Key & 255;
						if (d >= rhs[p].Length)
							continue;
						int j = gotos[i][rhs[p][d]];
						int target = offset[j] + Array.IndexOf(kernels[j], kv.Key + 1);
						if (Has(kv.Value, hash))
							links[offset[i] + k].Add(target);
						for (int w = 0; w < words; w++)
							la[target][w] |= kv.Value[w];
						Clear(la[target], hash);
					}
				}
			var work = new Queue<int>(Enumerable.Range(0, la.Length));
			var queued = Enumerable.Repeat(true, la.Length).ToArray();
			while (work.Count > 0)
			{
				int from = work.Dequeue();
				queued[from] = false;
				foreach (int to in links[from])
					if (Or(la[to], la[from]) && !queued[to])
					{
						queued[to] = true;
						work.Enqueue(to);
					}
			}

			// Actions.
			var conflicts = new List<string>();
			Actions = new int[kernels.Count][];
			for (int i = 0; i < kernels.Count; i++)
			{
				int[] row = Actions[i] = new int[symCount];
				foreach (var kv in gotos[i])
					row[kv.Key] = kv.Value + 1;
				Dictionary<int, ulong[]> items = Closure(kernels[i].Select((item, k) => new KeyValuePair<int, ulong[]>(item, la[offset[i] + k])));
				foreach (var kv in items)
				{
					int p = kv.Key >> 8;
					if ((kv.Key & 255) < rhs[p].Length)
						continue;
					for (int t = 0; t < termCount; t++)
					{
						if (!Has(kv.Value, t))
							continue;
						int action = p == augmented ? Accept : -(p + 1);
						if (row[t] == 0 || row[t] == action)
						{
							row[t] = action;
							continue;
						}
						string reduce = p == augmented ? "accepting" : "reducing " + prods[p];
						if (row[t] > 0)
						{
							var shifting = items.Keys.Where(it => (it & 255) < rhs[it >> 8].Length && rhs[it >> 8][it & 255] == t)
								.Select(it => prods[it >> 8].ToString(it & 255));
							conflicts.Add("Shift-reduce conflict in state " + i + " on symbol " + g.Symbols[t].Name + ": shifting ("
								+ string.Join("; ", shifting) + ") or " + reduce);
						}
						else
						{
							string other = row[t] == Accept ? "accepting" : "reducing " + prods[-row[t] - 1];
							conflicts.Add("Reduce-reduce conflict in state " + i + " on symbol " + g.Symbols[t].Name + ": " + other + " or " + reduce);
						}
					}
				}
			}
			if (conflicts.Count > 0)
				throw new InvalidOperationException("The grammar is not LALR(1):\n" + string.Join("\n", conflicts));
		}

		private void ComputeFirst(int symCount, int[] head)
		{
			first = new ulong[symCount + 1][];
			nullable = new bool[symCount + 1];
			for (int s = 0; s <= symCount; s++)
			{
				first[s] = new ulong[words];
				if (s < termCount)
					Set(first[s], s);
			}
			bool changed = true;
			while (changed)
			{
				changed = false;
				for (int p = 0; p < rhs.Length; p++)
				{
					bool allNullable = FirstOf(rhs[p], 0, first[head[p]], ref changed);
					if (allNullable && !nullable[head[p]])
						nullable[head[p]] = changed = true;
				}
			}
		}

		// Adds FIRST(symbols[from..]) to target; returns whether that sequence can derive empty text.
		private bool FirstOf(int[] symbols, int from, ulong[] target, ref bool changed)
		{
			for (int i = from; i < symbols.Length; i++)
			{
				changed |= Or(target, first[symbols[i]]);
				if (symbols[i] < termCount || !nullable[symbols[i]])
					return false;
			}
			return true;
		}

		// LR(1) closure with lookahead sets per LR(0) item.
		private Dictionary<int, ulong[]> Closure(IEnumerable<KeyValuePair<int, ulong[]>> seeds)
		{
			var result = new Dictionary<int, ulong[]>();
			var work = new Stack<int>();
			foreach (var kv in seeds)
			{
				result[kv.Key] = (ulong[])kv.Value.Clone();
				work.Push(kv.Key);
			}
			while (work.Count > 0)
			{
				int item = work.Pop();
				int p = item >> 8, d = item & 255;
				if (d >= rhs[p].Length || rhs[p][d] < termCount)
					continue;
				var lookahead = new ulong[words];
				bool unused = false;
				if (FirstOf(rhs[p], d + 1, lookahead, ref unused))
					Or(lookahead, result[item]);
				foreach (int q in productionsOf[rhs[p][d]])
				{
					int child = Item(q, 0);
					if (!result.TryGetValue(child, out ulong[] existing))
					{
						result[child] = lookahead;
						lookahead = (ulong[])lookahead.Clone();
						work.Push(child);
					}
					else if (Or(existing, lookahead))
						work.Push(child);
				}
			}
			return result;
		}

		private static void Set(ulong[] bits, int i) => bits[i >> 6] |= 1UL << (i & 63);
		private static void Clear(ulong[] bits, int i) => bits[i >> 6] &= ~(1UL << (i & 63));
		private static bool Has(ulong[] bits, int i) => (bits[i >> 6] & (1UL << (i & 63))) != 0;

		private static bool Or(ulong[] target, ulong[] source)
		{
			bool changed = false;
			for (int w = 0; w < target.Length; w++)
			{
				ulong v = target[w] | source[w];
				if (v != target[w])
				{
					target[w] = v;
					changed = true;
				}
			}
			return changed;
		}
	}
}
