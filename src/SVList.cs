/*
 * Keeps a script value list made of two parts: an ordered array of values and a dictionary of
 * values keyed by strings, both guarded by one lock object per instance. The adding and setting
 * members skip empty values, and the array setters pad gaps with new "" values. Reads that find an
 * empty entry remove it as they return. After each change, Update pulls the shared Pointer back
 * into the range 0 to the combined count of both parts. Several members are aliases that forward
 * to one core method (Push, SetKey, GetKey or GetARRAY).
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Sputnik
{
	
	public sealed partial class SVList
    {

        /// <summary>
        /// The single monitor for both parts; members such as ArrayIndexValid and ArrayCheckIndex
        /// lock it again from inside other locked members, which works because C# locks are
        /// re-entrant for the same thread.
        /// </summary>
        private readonly object myLock;
        /// <summary>
        /// The list as the part a caller fills; every member already takes myLock, so Lock() adds
        /// nothing to it.
        /// </summary>
        public SVList Segment() { return this; }
        public void Lock() { }
		
		private bool isDisposed;
		public bool IsManagedObject;
		/// <summary>
		/// The iteration position; Update keeps it between 0 and ArrayCount() + HashCount(), and
		/// ResetPointers sets it back to 0.
		/// </summary>
		public int Pointer;
		
		public List<string> HashPointerVars;
		public ScopeType ourScope;
		
		// array - number index stuff
		private List<SputnikValue> vARRAY;
		
		// hash variables
		private Dictionary<string, SputnikValue> vHASH;
		
		public SVList()
		{
			vARRAY = new List<SputnikValue>();
			vHASH = new Dictionary<string, SputnikValue>();
			myLock = new object();
			isDisposed = false;
			Pointer = 0;
			HashPointerVars = new List<string>();

            ourScope = ScopeType.NONE;
		}
		
		/// <summary>
		/// A copy with its own values: changing an element of the copy leaves this list alone.
		/// </summary>
		public SVList CloneList()
		{
			SVList copy = new SVList();
			lock (myLock)
			{
				// Each element goes through the two-argument SputnikValue constructor, so the copy
				// gets new value objects; Pointer, ourScope and HashPointerVars are not carried
				// over and keep their constructor defaults.
				foreach (SputnikValue s in vARRAY)
					copy.vARRAY.Add(new SputnikValue(s, false));
				foreach (KeyValuePair<string, SputnikValue> kvp in vHASH)
					copy.vHASH.Add(kvp.Key, new SputnikValue(kvp.Value, false));
			}
			return copy;
		}
		/// <summary>
		/// Unlike CloneList, this constructor shares the very same SputnikValue instances as cList,
		/// so changing an element through one list changes it in the other; a null or disposed
		/// source gives an empty list.
		/// </summary>
		public SVList(SVList cList)
		{
			vARRAY = new List<SputnikValue>();
			vHASH = new Dictionary<string, SputnikValue>();
			myLock = new object();
			isDisposed = false;
			Pointer = 0;
			HashPointerVars = new List<string>();
			
			ourScope = ScopeType.NONE;
			
			if(cList != null)
			{
				if(!cList.IsDisposed())
				{
					foreach(KeyValuePair<string, SputnikValue> kvp in cList.vHASH)
					{
						vHASH.Add(kvp.Key, kvp.Value);
					}
					
					foreach(SputnikValue s1 in cList.vARRAY)
					{
						vARRAY.Add(s1);
					}
				}
			}
		}
		
		#region Disposable
		
		/// <summary>
		/// Only sets the flag: the stored values are neither disposed nor removed, and the flag is
		/// read here only by IsDisposed and the copy constructor.
		/// </summary>
		public void Dispose()
        {
            lock (myLock)
            {
				if(!isDisposed)
				{
					isDisposed = true;
				}
			}
        }
		
		public bool IsDisposed()
		{
			return this.isDisposed;
		}
		
		#endregion
		
		public void ResetPointers()
		{
			lock (myLock)
            {
				Pointer = 0;
			}
		}

        public int FullCount()
        {
            lock (myLock)
            {
                return vARRAY.Count + vHASH.Count;
            }
        }
		
        /// <summary>
        /// Counts the array part only; FullCount also includes the keyed part.
        /// </summary>
        public int Count() { return ArrayCount(); }
        public int ArrayCount()
        {
            lock (myLock)
            {
                return vARRAY.Count;
			}
		}

        public int HashCount()
        {
            lock (myLock)
            {
                return vHASH.Count;
			}
		}

        public List<SputnikValue> theList { get { return GetARRAY(); } }
        public List<SputnikValue> list { get { return GetARRAY(); } }
        public List<SputnikValue> List { get { return GetARRAY(); } }
        public List<SputnikValue> lArray { get { return GetARRAY(); } }
        /// <summary>
        /// Returns the live internal list, not a copy; the lock covers only fetching the reference,
        /// so changes a caller makes through it bypass both the lock and Update.
        /// </summary>
        public List<SputnikValue> GetARRAY()
        {
            lock (myLock)
            {
                return vARRAY;
			}
		}

        public Dictionary<string, SputnikValue> getDict() { return GetHASH(); }
        public Dictionary<string, SputnikValue> GetHASH()
        {
            lock (myLock)
            {
                return vHASH;
			}
		}
		
		
		// join
		public String JoinSV(string delim)
        {
            lock (myLock)
            {
				StringBuilder sRetAddr = new StringBuilder();
                int itr = 0;
                string item = "";
                int size = vARRAY.Count + vHASH.Count;


                foreach (SputnikValue s in vARRAY)
                {
                    if (!s.IsEmpty())
                    {
                        item = s.ToString();
                        if (item != "")
                        {
                            sRetAddr.Append(item);
                            if (itr < size - 1)
                            {
                                sRetAddr.Append(delim);
                            }
                        }
                    }

                    itr++;
                }
				
				foreach (KeyValuePair<string, SputnikValue> kvp in vHASH)
                {
                    if (!kvp.Value.IsEmpty())
                    {
                        item = kvp.Value.ToString();
                        if (item != "")
                        {
                            sRetAddr.Append(item);
                            if (itr < size - 1)
                            {
                                sRetAddr.Append(delim);
                            }
                        }
                    }

                    itr++;
                }
				
				return sRetAddr.ToString();
			}
			
		}
		
		/// <summary>
		/// Empties both parts but leaves the values undisposed, so other holders can keep using
		/// them; Update is not called, so Pointer keeps its old value.
		/// </summary>
		public void ClearNoDispose()
		{
			
			lock (myLock)
            {
				this.vHASH.Clear();
				this.vARRAY.Clear();
			}
			
		}
		
		/// <summary>
		/// Runs after every change: keeps the iteration pointer inside the list.
		/// </summary>
		private void Update()
		{
			if (Pointer > vARRAY.Count + vHASH.Count) Pointer = vARRAY.Count + vHASH.Count;
			if (Pointer < 0) Pointer = 0;
		}
		public void clear() { Clear(); }
		/// <summary>
		/// Disposes every value before dropping it, so any other list or caller holding the same
		/// instances (for example through the copy constructor) is left with disposed values.
		/// </summary>
		public void Clear()
        {
            lock (myLock)
            {
                foreach (KeyValuePair<string, SputnikValue> kvp in vHASH)
                {
                    kvp.Value.Dispose();
                }
                vHASH.Clear();

				foreach (SputnikValue s in vARRAY)
                {
                    s.Dispose();
                }
                vARRAY.Clear();
				
				Update();
			}
		}




        /// <summary>
        /// The one-argument forms all append to the array through Push; the forms with an index or
        /// key go through SetKey, which assigns with SymEQType.EQ.
        /// </summary>
        public void AddValue(object a) { Push(AsSV(a)); }
        public static void insert(SVList list, object a) { list.Push(AsSV(a)); }
        public void Set(object a) { Push(AsSV(a)); }
        public void Set(string i, object a) { SetKey(i, AsSV(a)); }
        public void Set(int i, object a) { SetKey(i, AsSV(a)); }
        public void Add(object a) { Push(AsSV(a)); }
        public void Add(string i, object a) { SetKey(i, AsSV(a)); }
        public void Add(int i, object a) { SetKey(i, AsSV(a)); }
        public static void Add(SVList list, object a) { list.Push(AsSV(a)); }

        /// <summary>
        /// A value is stored itself; any other .NET value is stored as a new value holding it.
        /// </summary>
        private static SputnikValue AsSV(object a)
        {
            // An existing SputnikValue is stored by reference, so later changes to it show up in
            // the list.
            if (a is SputnikValue) return (SputnikValue)a;
            SputnikValue sv = new SputnikValue();
            sv.SetValueAny(a);
            return sv;
        }
        /// <summary>
        /// Empty values are dropped without notice, so Push never adds an empty element.
        /// </summary>
        public void Push(SputnikValue a)
        {
            lock (myLock)
            {
                if (!a.IsEmpty())
                {
                    vARRAY.Add(a);
                }
                Update();
			}
		}
		
		public void Push(List<SputnikValue> a)
        {
            lock (myLock)
            {
                foreach (SputnikValue s in a)
                {
                    if (!s.IsEmpty())
                    {
                        vARRAY.Add(s);
                    }
                }
                Update();
			}
		}

        public void Unshift(SputnikValue a)
        {
            lock (myLock)
            {
                if (!a.IsEmpty())
                {
                    vARRAY.Insert(0, a);
                }
                Update();
			}
		}
		
		/// <summary>
		/// Each value is inserted at index 0 in turn, so the batch ends up reversed: pushing [x, y]
		/// onto [a] gives [y, x, a].
		/// </summary>
		public void Unshift(List<SputnikValue> a)
        {
            lock (myLock)
            {
                foreach (SputnikValue s in a)
                {
                    if (!s.IsEmpty())
                    {
                        vARRAY.Insert(0, s);
                    }
                }
                Update();
			}
		}

        /// <summary>
        /// The removed value is disposed, not handed back; Pop(out) returns a copy instead.
        /// </summary>
        public void Pop()
        {
            lock (myLock)
            {
                if (vARRAY.Count > 0)
                {
                    vARRAY[vARRAY.Count - 1].Dispose();
                    vARRAY.RemoveAt(vARRAY.Count - 1);
                }
                Update();
			}
		}
		
		/// <summary>
		/// The copy is taken before the original is disposed, so aVar stays usable; an empty array
		/// yields a new value holding 0L rather than null.
		/// </summary>
		public void Pop(out SputnikValue aVar)
        {
            lock (myLock)
            {
                if (vARRAY.Count > 0)
                {
                    aVar = new SputnikValue(vARRAY[vARRAY.Count - 1], false);
                    vARRAY[vARRAY.Count - 1].Dispose();
                    vARRAY.RemoveAt(vARRAY.Count - 1);
                }
                else
                {
                    aVar = new SputnikValue(0L);
                }
                Update();
			}
		}
		
		/// <summary>
		/// The same pattern as Pop(out), applied to the front; RemoveAt(0) shifts every remaining
		/// element down by one.
		/// </summary>
		public void Shift(out SputnikValue aVar)
        {
            lock (myLock)
            {
                if (vARRAY.Count > 0)
                {
                    aVar = new SputnikValue(vARRAY[0], false);
                    vARRAY[0].Dispose();
                    vARRAY.RemoveAt(0);
                }
                else
                {
                    aVar = new SputnikValue(0L);
                }
                Update();
			}
		}

		public void Shift()
        {
            lock (myLock)
            {
                if (vARRAY.Count > 0)
                {
                    vARRAY[0].Dispose();
                    vARRAY.RemoveAt(0);
                }
                Update();
			}
		}

        /// <summary>
        /// Pads with "" values until index i exists, then inserts in front of the element at i. For
        /// example, with 2 elements and i = 4 the loop grows the count to 5, the insert makes it 6,
        /// and a blank ends up at index 5.
        /// </summary>
        public void Insert(int i, SputnikValue a)
        {
            if (i < 0) return;
            lock (myLock)
            {
                if (!a.IsEmpty())
                {
                    while (vARRAY.Count - 1 < i)
                    {
                        vARRAY.Add(new SputnikValue(""));
                        Update();
                    }
                    if (ArrayIndexValid(i) || i == vARRAY.Count)
                    {
                        vARRAY.Insert(i, a);
                        Update();
                    }
                }
                
			}
		}
		
		public void Delete(int i)
        {
            lock (myLock)
            {
                if (ArrayIndexValid(i))
                {
                    vARRAY[i].Dispose();
                    vARRAY.RemoveAt(i);
                }
                Update();
			}
		}
		
		/// <summary>
		/// Removes an inclusive range, and only when both ends are valid indexes and iStart &lt;=
		/// iEnd; otherwise it returns 0. For example, with 5 elements, Delete(1, 3) disposes
		/// indexes 1 to 3, removes those 3 and returns 3.
		/// </summary>
		public int Delete(int iStart, int iEnd)
        {
            if (iStart < 0) return 0;
            if (iEnd < 0) return 0;
            lock (myLock)
            {
				int ret = 0;

                if (ArrayIndexValid(iStart))
                {
                    if (ArrayIndexValid(iEnd))
                    {
                        if (iStart <= iEnd)
                        {
                            for (int i = iStart; i <= iEnd; i++)
                            {
                                vARRAY[i].Dispose();
                                ret++;
                            }
                            vARRAY.RemoveRange(iStart, iEnd - iStart + 1);
                        }
                    }
                }
				
				if(ret > 0)
					{
						Update();
					}
				
				return ret;
			}
		}

        /// <summary>
        /// Removes the element without disposing it, so a value that is also held elsewhere stays
        /// alive.
        /// </summary>
        public void DeleteWithoutDispose(int i)
        {
            lock (myLock)
            {
                if (ArrayIndexValid(i))
                {
                    vARRAY.RemoveAt(i);
                }
                Update();
			}
		}


		public void Delete(string i) 
        {
            lock (myLock)
            {
                if (vHASH.ContainsKey(i))
                {
                    vHASH[i].Dispose();
                    vHASH.Remove(i);
                }
                Update();
			} // remove from hash
		}

        public void DeleteWithoutDispose(string i)
        {
            lock (myLock)
            {
                if (vHASH.ContainsKey(i))
                {
                    vHASH.Remove(i);
                }
                Update();
			} // remove from hash
		}

        /// <summary>
        /// Negative or out-of-range indexes give false. An empty element found at i is also
        /// removed, which shifts the later elements down one, so checking a key can change indexes.
        /// </summary>
        public bool KeyExists(int i)
        {
            if (i < 0) return false;
            lock (myLock)
            {
                if (ArrayIndexValid(i))
                {
                    if (vARRAY[i].IsEmpty())
                    {
                        vARRAY.RemoveAt(i);
                    }
                    else { return true; }
                }
                return false;
			}
		}

        public bool ContainsKey(int i) { return KeyExists(i); }
        public bool ContainsKey(string i) { return KeyExists(i); }
        /// <summary>
        /// An empty value under the key is removed and reported as missing.
        /// </summary>
        public bool KeyExists(string i)
        {
            lock (myLock)
            {
                if (vHASH.ContainsKey(i))
                {
                    if (vHASH[i].IsEmpty())
                    {
                        vHASH.Remove(i);
                    } else { return true; }
                }
                return false;
			}
		}



        public SputnikValue getValue(int i) { return GetKey(i); }
        public SputnikValue getValue(string i) { return GetKey(i); }
        public SputnikValue this[int i] { get { return GetKey(i); } }
        /// <summary>
        /// The string setter stores the given instance itself through SetKeyREF, while SetKey keeps
        /// the existing instance and writes into it through DoActionOnSV. The int indexer has no
        /// setter.
        /// </summary>
        public SputnikValue this[string i]
        {
            get { return GetKey(i); }
            set { SetKeyREF(i, value); }
        }
        /// <summary>
        /// Returns the stored instance, not a copy. It returns null for a negative or out-of-range
        /// index, or when the element is empty; an empty element is also removed.
        /// </summary>
        public SputnikValue GetKey(int i)
        {
            if (i < 0) return null;
            lock (myLock)
            {
                if (ArrayIndexValid(i))
                {
                    if (vARRAY[i].IsEmpty())
                    {
                        vARRAY.RemoveAt(i);
                    }
                    else { return vARRAY[i]; }
                }
                return null;
			}
		}

        public SputnikValue GetKey(string i)
        {
            lock (myLock)
            {
                if (vHASH.ContainsKey(i))
                {
                    if (vHASH[i].IsEmpty())
                    {
                        vHASH.Remove(i);
                    } else { return vHASH[i]; }
                }               
                return null;
			}
		}





		public void SetKey(int i, SputnikValue a)
        {
            if (i < 0)
            {
                return;
            }
			if(!a.IsEmpty())
			{
				SetKey(i, a, SymEQType.EQ);
				Update();
			}
		}
		
		/// <summary>
		/// ArraySetIndex pads the array up to i and then applies Action to the element already at
		/// i, so it modifies that element rather than replacing it.
		/// </summary>
		public void SetKey(int i, SputnikValue a, SymEQType Action)
        {
            if (i < 0)
            {
                return;
            }
            if (!a.IsEmpty())
            {
                ArraySetIndex(a, i, Action);
                Update();
            }
		}

        public void SetKey(string i, SputnikValue a)
        {
			if(!a.IsEmpty())
			{
				SetKey(i, a, SymEQType.EQ);
				Update();
			}
		}
		
		/// <summary>
		/// A missing key first gets a new "" value. An existing empty value gets Release before a
		/// is combined into it by Action, so the dictionary keeps its own instance rather than
		/// storing a.
		/// </summary>
		public void SetKey(string i, SputnikValue a, SymEQType Action)
        {
            lock (myLock)
            {
                if (!a.IsEmpty())
                {
                    if (!vHASH.ContainsKey(i))
                    {
                        vHASH.Add(i, new SputnikValue(""));
                    }
                    if (vHASH[i].IsEmpty())
                    {
                        vHASH[i].Release();
                    }

                    SputnikValue.DoActionOnSV(vHASH[i], a, Action);
                }
                Update();
                
			}
		}

        /// <summary>
        /// Stores a by reference; a value already under the key is disposed before it is replaced,
        /// so other holders of the old instance see it disposed.
        /// </summary>
        public void SetKeyREF(string i, SputnikValue a)
        {
            lock (myLock)
            {
                if (!a.IsEmpty())
                {
                    if (!vHASH.ContainsKey(i))
                    {
                        vHASH.Add(i, a);
                    }
                    else
                    {
                        vHASH[i].Dispose();
                        vHASH[i] = a;
                    }
                }
                Update();
                
			}
		}
		
		// internal
		private void ArrayCheckIndex(int i) 
        {
            lock (myLock)
            {
                if (vARRAY.Count <= 0)
                {
                    vARRAY.Add(new SputnikValue(""));
                }

                while (vARRAY.Count - 1 < i)
                {
                    vARRAY.Add(new SputnikValue(""));
                }
                
            }
		} // pre-expand array
		
		/// <summary>
		/// True only for 0 &lt;= i &lt;= Count - 1, so an empty array accepts no index.
		/// </summary>
		private bool ArrayIndexValid(int i) 
        {
            lock (myLock)
            {
                if (i >= 0 && i <= vARRAY.Count - 1)
                {
                    return true;
                }
                else { return false; }
            }
		}
		
		/// <summary>
		/// For example, i = 3 on a one-element array pads indexes 1 to 3 with "" values, then
		/// applies Action between the blank at index 3 and val.
		/// </summary>
		private void ArraySetIndex(SputnikValue val, int i, SymEQType Action) 
        {
            lock (myLock)
            {
                if (i < 0) return;
                if (!val.IsEmpty())
                {
                    ArrayCheckIndex(i);
                    SputnikValue.DoActionOnSV(vARRAY[i], val, Action);
                }
                
            }
		}



		/// <summary>
		/// Like GetARRAY, this returns the live internal list.
		/// </summary>
		public List<SputnikValue> getValue() { return GetARRAY(); }
	}
}
