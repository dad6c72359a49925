// Stand-in for the bsn.GoldParser engine: a small replacement written for this project, not the original library.
using System;
using System.Collections.Generic;

namespace bsn.GoldParser.Grammar
{
	// An immutable set of UTF-16 code units, kept as sorted, disjoint, non-adjacent [lo, hi] ranges.
	internal sealed class CharSet
	{
		public const int MaxChar = 0xFFFF;
		public static readonly CharSet Empty = new CharSet(new int[0]);

		private CharSet(int[] ranges)
		{
			Ranges = ranges;
		}

		// Pairs: Ranges[2k] = low, Ranges[2k+1] = high (inclusive).
		public int[] Ranges { get; }

		public static CharSet Range(int lo, int hi) => Normalize(new List<int> { lo, hi });

		public static CharSet Of(string chars)
		{
			var list = new List<int>();
			foreach (char c in chars)
			{
				list.Add(c);
				list.Add(c);
			}
			return Normalize(list);
		}

		public static CharSet Union(params CharSet[] sets)
		{
			var list = new List<int>();
			foreach (CharSet s in sets)
				list.AddRange(s.Ranges);
			return Normalize(list);
		}

		public CharSet Union(CharSet other) => Union(this, other);

		public CharSet Minus(CharSet other)
		{
			var result = new List<int>();
			for (int i = 0; i < Ranges.Length; i += 2)
			{
				int lo = Ranges[i], hi = Ranges[i + 1];
				for (int j = 0; j < other.Ranges.Length && lo <= hi; j += 2)
				{
					int olo = other.Ranges[j], ohi = other.Ranges[j + 1];
					if (ohi < lo || olo > hi)
						continue;
					if (olo > lo)
					{
						result.Add(lo);
						result.Add(olo - 1);
					}
					lo = ohi + 1;
				}
				if (lo <= hi)
				{
					result.Add(lo);
					result.Add(hi);
				}
			}
			return Normalize(result);
		}

		// Adds the other case of every letter in the set.
		public CharSet FoldCase()
		{
			var extra = new List<int>();
			for (int i = 0; i < Ranges.Length; i += 2)
			{
				for (int c = Ranges[i]; c <= Ranges[i + 1]; c++)
				{
					char ch = (char)c, up = char.ToUpperInvariant(ch), low = char.ToLowerInvariant(ch);
					if (up != ch) { extra.Add(up); extra.Add(up); }
					if (low != ch) { extra.Add(low); extra.Add(low); }
				}
			}
			if (extra.Count == 0)
				return this;
			extra.AddRange(Ranges);
			return Normalize(extra);
		}

		private static CharSet Normalize(List<int> pairs)
		{
			var ranges = new List<KeyValuePair<int, int>>();
			for (int i = 0; i < pairs.Count; i += 2)
			{
				int lo = Math.Max(0, pairs[i]), hi = Math.Min(MaxChar, pairs[i + 1]);
				if (lo <= hi)
					ranges.Add(new KeyValuePair<int, int>(lo, hi));
			}
			ranges.Sort((a, b) => a.Key.CompareTo(b.Key));
			var result = new List<int>();
			foreach (var r in ranges)
			{
				int n = result.Count;
				if (n > 0 && r.Key <= result[n - 1] + 1)
					result[n - 1] = Math.Max(result[n - 1], r.Value);
				else
				{
					result.Add(r.Key);
					result.Add(r.Value);
				}
			}
			return new CharSet(result.ToArray());
		}
	}
}
