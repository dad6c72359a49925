/*
 * Prints a value's type and contents to the interpreter's output, descending into arrays and
 * references. Call checks for a single argument and hands it to PrintVariable at depth zero.
 * PrintVariable switches on the value type: it writes one line per scalar, follows references to
 * their target, and for arrays writes a brace-wrapped block of bracketed subscripts, recursing one
 * tab level deeper. The indentation level is passed down as a count and turned into tab characters
 * by GenTabs.
 */
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class cfPrintr : COREFunction
    {
        public override string Name
        {
            get { return "printr"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                set_error(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, myFunctionName + " " + MagicStrings.PRINT_ERR_ARGS);
                return;
            }
            SputnikValue sv = Params[0].Get(ref paramStack);
            PrintVariable(sv, 0, true, mystack);
        }
        /// <summary>
        /// Builds a string of iTabs tab characters; zero or a negative count gives an empty string,
        /// and 2 gives two tabs.
        /// </summary>
        public string GenTabs(int iTabs) //-V3009
        {
            string s = "";
            for (int i = 0; i < iTabs; i++)
            {
                s = s + "\t"; //-V3138
            }
            return s;
        }

        /// <summary>
        /// iTabs is the indentation depth for this value's first line. bArrayTab says whether an
        /// array header gets that indentation; it is false when the value follows a subscript on
        /// the same output line. A type that matches no case prints nothing.
        /// </summary>
        public void PrintVariable(SputnikValue a, int iTabs, bool bArrayTab, STACK mystack)
        {
            string tabs = GenTabs(iTabs);
            switch (a.eType)
            {
                case SVType.BYTE:
                    mystack.myInterp.Output.WriteLine(tabs + MagicStrings.PRINT_TYPE_UINT8 + ((byte)a));
                    break;
                case SVType.SBYTE:
                    mystack.myInterp.Output.WriteLine(tabs + MagicStrings.PRINT_TYPE_INT8 + ((sbyte)a));
                    break;
                case SVType.INT16:
                    mystack.myInterp.Output.WriteLine(tabs + MagicStrings.PRINT_TYPE_INT16 + ((short)a));
                    break;
                case SVType.INT32:
                    mystack.myInterp.Output.WriteLine(tabs + MagicStrings.PRINT_TYPE_INT32 + ((int)a));
                    break;
                case SVType.INT64:
                    mystack.myInterp.Output.WriteLine(tabs + MagicStrings.PRINT_TYPE_INT64 + ((long)a));
                    break;
                case SVType.UINT16:
                    mystack.myInterp.Output.WriteLine(tabs + MagicStrings.PRINT_TYPE_UINT16 + ((ushort)a));
                    break;
                case SVType.UINT32:
                    mystack.myInterp.Output.WriteLine(tabs + MagicStrings.PRINT_TYPE_UINT32 + ((uint)a));
                    break;
                case SVType.UINT64:
                    mystack.myInterp.Output.WriteLine(tabs + MagicStrings.PRINT_TYPE_UINT64 + ((ulong)a));
                    break;
                case SVType.FLOAT:
                    mystack.myInterp.Output.WriteLine(tabs + MagicStrings.PRINT_TYPE_FLOAT + ((float)a));
                    break;
                case SVType.DOUBLE:
                    mystack.myInterp.Output.WriteLine(tabs + MagicStrings.PRINT_TYPE_DOUBLE + ((double)a));
                    break;
                case SVType.CHAR:
                    mystack.myInterp.Output.WriteLine(tabs + MagicStrings.PRINT_TYPE_CHAR + ((char)a));
                    break;
                case SVType.STRING:
                    mystack.myInterp.Output.WriteLine(tabs + MagicStrings.PRINT_TYPE_STRING + ((string)a)); //-V3138
                    break;
                // A reference whose target is a non-null SputnikValue is printed as that target at
                // the same depth; otherwise a null reference line is written.
                case SVType.REFERENCE:
                    object obj = a.GetDATA();
                    if (obj != null)
                    {
                        SputnikValue nextVehicle = (SputnikValue)obj;
                        if (nextVehicle != null && !nextVehicle.IsNull)
                        {
                            PrintVariable(nextVehicle, iTabs, true, mystack);
                            break;
                        }
                        else
                        {
                            mystack.myInterp.Output.WriteLine(tabs + MagicStrings.PRINT_TYPE_REFERENCE + "null"); //-V3138
                            break;
                        }
                    }
                    else
                    {
                        mystack.myInterp.Output.WriteLine(tabs + MagicStrings.PRINT_TYPE_REFERENCE + "null"); //-V3138
                        break;
                    }
                case SVType.ARRAY:
                    {
                        // A nested array's header follows its subscript text directly, so it gets
                        // no leading tabs, while its braces still use the current depth.
                        if (bArrayTab)
                        {
                            mystack.myInterp.Output.WriteLine(tabs + MagicStrings.PRINT_TYPE_ARRAY); //-V3138
                        }
                        else
                        {
                            mystack.myInterp.Output.WriteLine(MagicStrings.PRINT_TYPE_ARRAY);
                        }
                        mystack.myInterp.Output.WriteLine(tabs + "{"); //-V3138                        
                        // Contents sit one level deeper than the braces; for a top-level array of
                        // [1, 2], each entry line starts with one tab.
                        iTabs = iTabs + 1;
                        tabs = GenTabs(iTabs);
                        int iSubCount = 0;
                        foreach (SputnikValue arrayItem in a.GetArray().List)
                        {
                            var oldtab = iTabs;
                            mystack.myInterp.Output.Write(tabs + "[" + MagicStrings.PRINT_TYPE_ARRAY_SUBSCRIPT_PREFIX + iSubCount + MagicStrings.PRINT_TYPE_ARRAY_SUBSCRIPT_SUFFIX); //-V3138
                            if (arrayItem.eType != SVType.ARRAY)
                            {
                                // A scalar entry is printed on its subscript's line, so its depth
                                // drops to zero for that call; a nested array keeps the deeper
                                // level for its braces and contents.
                                iTabs = 0;
                                tabs = GenTabs(iTabs);
                            }
                            PrintVariable(arrayItem, iTabs, false, mystack);
                            // Restores the depth after the entry so the next subscript lines up
                            // with this one.
                            iTabs = oldtab;
                            tabs = GenTabs(iTabs);
                            iSubCount = iSubCount + 1;
                        }
                        // Keyed entries follow all list entries and are labelled by key rather
                        // than by counter, with the same indentation rules.
                        foreach (KeyValuePair<string, SputnikValue> pair in a.GetArray().GetHASH())
                        {
                            var oldtab = iTabs;
                            mystack.myInterp.Output.Write(tabs + "[" + MagicStrings.PRINT_TYPE_ARRAY_SUBSCRIPT_PREFIX + pair.Key + MagicStrings.PRINT_TYPE_ARRAY_SUBSCRIPT_SUFFIX);
                            if (pair.Value.eType != SVType.ARRAY)
                            {
                                iTabs = 0;
                                tabs = GenTabs(iTabs);                                
                            }
                            PrintVariable(pair.Value, iTabs, false, mystack);
                            iTabs = oldtab;
                            tabs = GenTabs(iTabs);                            
                        }
                        // Returns to the outer depth so the closing brace lines up with the
                        // opening one.
                        iTabs = iTabs - 1;
                        tabs = GenTabs(iTabs);
                        mystack.myInterp.Output.WriteLine(tabs + "}"); //-V3138
                        break;
                    }
                case SVType.OBJECT:
                    // Objects are printed through their string conversion.
                    mystack.myInterp.Output.WriteLine(tabs + MagicStrings.PRINT_TYPE_OBJECT + ((string)a)); //-V3138
                    break;
            }
        }        
    }
}
