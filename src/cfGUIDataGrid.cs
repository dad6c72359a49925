/*
 * Gives Sputnik scripts access to a WinForms DataGridView through one built-in function, whose
 * second argument selects an operation by name regardless of letter case. Call checks that the
 * first argument is a GUI object of DATAGRID type, lowercases the operation name and dispatches
 * through a switch. Each case checks its own exact argument count, casts the wrapped control to
 * DataGridView, and then either reads grid state or changes the grid. Results go back through the
 * shared RS return struct: queries build a list or a number, most mutators set a 1 or 0 flag, and
 * misuse is reported through mystack.ThrowError followed by an immediate return. Every case
 * returns on its own, so the error after the switch is reached only when the first argument is not
 * a data grid.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Transactions;

namespace Sputnik
{
    /// <summary>
    /// Stateless function object: everything it works on arrives through Call's parameters, and
    /// nothing is kept between calls.
    /// </summary>
    public sealed class cfGUIDataGrid : COREFunction
    {
        /// <summary>
        /// Script-facing name of this function; the error messages use the base name looked up
        /// through COREObjects.getFunctionInstance instead.
        /// </summary>
        public override string Name => "guidatagrid";
        /// <summary>
        /// Params[0] is the grid, Params[1] the operation name and any later entries are that
        /// operation's arguments, all evaluated against paramStack. Errors are raised on mystack.
        /// Params.Count always includes the two leading arguments.
        /// </summary>
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            // Only the grid and the operation name are required here. Each case then checks its
            // own exact total, so isselected, for example, needs 4 entries: grid, name, column and
            // row.
            if (Params.Count < 2)
            {
                mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, COREObjects.getFunctionInstance(this).getBaseName() + " : 3 parameter required.");
                return;
            }

            // The first argument is evaluated once, and its object view is taken before the type
            // test below.
            SputnikValue myi = Params[0].getsValue(paramStack);
            SVObject myis = myi.GetObject();

            // Both tests must pass: the value must be an object and that object must be a GUI
            // object. A GUI object of any other kind than DATAGRID falls through to the final
            // error as well.
            if (myi.type == SVType.OBJECT && myis.type == SVObjType.GUIOBJECT)
            {
                GUIObject myd = (GUIObject)myis;
                if (myd.type == GUIObjectType.DATAGRID)
                {
                    // Lowercasing makes operation names case-insensitive, so SelectedCells and
                    // selectedcells reach the same case.
                    string fname = ((string)Params[1].getsValue(paramStack)).ToLower();
                    switch (fname)
                    {
                        // Returns one entry per selected cell, and each entry is itself a
                        // two-element list in the order [row index, column index].
                        case "selectedcells":
                            {
                                if (Params.Count != 2)
                                {
                                    mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, COREObjects.getFunctionInstance(this).getBaseName() + "::" + fname + "() : Wrong number of parameters.");
                                    return;
                                }
                                DataGridView tmp = (DataGridView)myd.myObj;
                                DataGridViewSelectedCellCollection sc = tmp.SelectedCells;
                                RS.sv = new SputnikValue();
                                SVList k = (SVList)RS.sv;
                                // Clearing right after creation makes sure the result starts as an
                                // empty list before any entries are added.
                                k.Clear();
                                // A cell selected at row 2, column 0 yields the pair [2, 0]; with
                                // no selection the result is an empty list.
                                foreach (DataGridViewCell tx in sc)
                                {
                                    SputnikValue s = new SputnikValue();
                                    SVList k2 = (SVList)s;
                                    k2.Clear();
                                    k2.Add(new SputnikValue(tx.RowIndex));
                                    k2.Add(new SputnikValue(tx.ColumnIndex));
                                    k.Add(s);
                                }
                            }
                            return;
                        // Returns a flat list of the Index of each row in the grid's SelectedRows
                        // collection.
                        case "selectedrows":
                            {
                                if (Params.Count != 2)
                                {
                                    mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, COREObjects.getFunctionInstance(this).getBaseName() + "::" + fname + "() : Wrong number of parameters.");
                                    return;
                                }
                                DataGridView tmp = (DataGridView)myd.myObj;
                                DataGridViewSelectedRowCollection sr = tmp.SelectedRows;
                                RS.sv = new SputnikValue();
                                SVList k = (SVList)RS.sv;
                                k.Clear();
                                // Only whole selected rows are reported. Cells selected on their
                                // own do not add their rows here.
                                foreach (DataGridViewRow tx in sr)
                                {
                                    k.Add(new SputnikValue(tx.Index));
                                }
                            }
                            return;
                        // Returns a flat list of the Index of each column in the grid's
                        // SelectedColumns collection.
                        case "selectedcolumns":
                            {
                                if (Params.Count != 2)
                                {
                                    mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, COREObjects.getFunctionInstance(this).getBaseName() + "::" + fname + "() : Wrong number of parameters.");
                                    return;
                                }
                                DataGridView tmp = (DataGridView)myd.myObj;
                                DataGridViewSelectedColumnCollection sc = tmp.SelectedColumns;
                                RS.sv = new SputnikValue();
                                SVList k = (SVList)RS.sv;
                                k.Clear();
                                foreach (DataGridViewColumn tx in sc)
                                {
                                    k.Add(new SputnikValue(tx.Index));
                                }
                            }
                            return;
                        // Sets the grid's SelectionMode from a number and reports 1 on success or
                        // 0 on failure.
                        case "selectionmode":
                            {
                                if (Params.Count != 3)
                                {
                                    mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, COREObjects.getFunctionInstance(this).getBaseName() + "::" + fname + "() : Wrong number of parameters.");
                                    return;
                                }
                                DataGridView tmp = (DataGridView)myd.myObj;
                                // The number is cast straight to the DataGridViewSelectionMode
                                // enum, so 1 maps to FullRowSelect in that enum's numbering.
                                int x = (int)Params[2].getsValue(paramStack).dValue;
                                // The cast does not check the value itself. Any exception thrown
                                // by the SelectionMode setter is caught here, and the caller sees
                                // 0.
                                try
                                {
                                    tmp.SelectionMode = (DataGridViewSelectionMode)x;
                                    RS.sv.dValue = 1;
                                }
                                catch
                                {
                                    RS.sv.dValue = 0;
                                }
                            }
                            return;
                        // Arguments are column (x) and then row (y), which is the reverse of the
                        // [row, column] pairs that selectedcells returns.
                        case "isselected":
                            {
                                if (Params.Count != 4)
                                {
                                    mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, COREObjects.getFunctionInstance(this).getBaseName() + "::" + fname + "() : Wrong number of parameters.");
                                    return;
                                }
                                DataGridView tmp = (DataGridView)myd.myObj;
                                int x = (int)Params[2].getsValue(paramStack).dValue;
                                int y = (int)Params[3].getsValue(paramStack).dValue;
                                // All four bounds are checked before indexing. For example, on a
                                // 3x2 grid (3 rows, 2 columns), x = 1 and y = 2 is read, while x =
                                // 2 falls through to 0.
                                if (x >= 0 && y >= 0)
                                {
                                    if (y < tmp.Rows.Count)
                                    {
                                        if (x < tmp.Columns.Count)
                                        {
                                            DataGridViewCellCollection j = tmp.Rows[y].Cells;
                                            // On success the cell's Value, cast to string, goes
                                            // into sValue and the method returns early. An
                                            // out-of-range position instead skips to the numeric 0
                                            // below.
                                            RS.sv.sValue = (string)j[x].Value;
                                            return;
                                        }
                                    }
                                }
                                // Reached only when a bound check failed.
                                RS.sv.dValue = 0;
                            }
                            return;
                        // Writes Params[4], converted to a string, into the cell at column x and
                        // row y. Returns 1 when the cell exists and 0 otherwise.
                        case "removecolumn":
                            {
                                if (Params.Count != 5)
                                {
                                    mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, COREObjects.getFunctionInstance(this).getBaseName() + "::" + fname + "() : Wrong number of parameters.");
                                    return;
                                }
                                DataGridView tmp = (DataGridView)myd.myObj;
                                int x = (int)Params[2].getsValue(paramStack).dValue;
                                int y = (int)Params[3].getsValue(paramStack).dValue;
                                // While a cell is in edit mode the last row is left out of range.
                                // With 5 rows and an edit in progress, y may be at most 3.
                                int h = tmp.Rows.Count;
                                if (tmp.IsCurrentCellInEditMode)
                                {
                                    h = tmp.Rows.Count - 1;
                                }
                                if (x >= 0 && y >= 0 && y < h)
                                {
                                    if (x < tmp.Columns.Count)
                                    {
                                        DataGridViewCellCollection j = tmp.Rows[y].Cells;
                                        // The new value replaces the cell's contents directly,
                                        // with no check on the column's type.
                                        j[x].Value = (string)Params[4].getsValue(paramStack);
                                        RS.sv.dValue = 1;
                                        return;
                                    }
                                }
                                RS.sv.dValue = 0;
                            }
                            return;
                        // Takes one name. If a column with that name already exists it returns 0
                        // and changes nothing; otherwise it appends a new text-box column with
                        // that name and returns 1.
                        case "removecolumnat":
                            {
                                if (Params.Count != 3)
                                {
                                    mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, COREObjects.getFunctionInstance(this).getBaseName() + "::" + fname + "() : Wrong number of parameters.");
                                    return;
                                }
                                DataGridView tmp = (DataGridView)myd.myObj;
                                string m = (string)Params[2].getsValue(paramStack);
                                if (tmp.Columns.Contains(m))
                                {
                                    RS.sv.dValue = 0;
                                }
                                else
                                {
                                    RS.sv.dValue = 1;
                                    // A DataGridViewTextBoxCell template makes each cell of the
                                    // new column a plain text cell. The same pattern is used by
                                    // addcolumn and addcolumns.
                                    DataGridViewColumn g = new DataGridViewColumn(new DataGridViewTextBoxCell());
                                    g.Name = m;
                                    tmp.Columns.Add(g);
                                }
                            }
                            return;
                        // Inserts a new text-box column named m at position x. Returns 0 if the
                        // name already exists or x is out of range.
                        case "addcolumn":
                            {
                                if (Params.Count != 4)
                                {
                                    mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, COREObjects.getFunctionInstance(this).getBaseName() + "::" + fname + "() : Wrong number of parameters.");
                                    return;
                                }
                                DataGridView tmp = (DataGridView)myd.myObj;
                                int x = (int)Params[2].getsValue(paramStack).dValue;
                                string m = (string)Params[3].getsValue(paramStack);
                                // The name check comes first, so a duplicate name returns 0 even
                                // when x is valid.
                                if (tmp.Columns.Contains(m))
                                {
                                    RS.sv.dValue = 0;
                                }
                                else if (x >= 0)
                                {
                                    // x may equal Columns.Count, which appends. With 3 columns, x
                                    // = 3 adds a fourth column at the end and x = 4 returns 0.
                                    if (x <= tmp.Columns.Count)
                                    {
                                        DataGridViewColumn o = new DataGridViewColumn(new DataGridViewTextBoxCell());
                                        o.Name = m;
                                        tmp.Columns.Insert(x, o);
                                        RS.sv.dValue = 1;
                                    }
                                    else
                                    {
                                        RS.sv.dValue = 0;
                                    }
                                }
                                else
                                {
                                    RS.sv.dValue = 0;
                                }
                            }
                            return;
                        // Removes the column whose Name matches the argument. Returns 1 if it was
                        // found and 0 if not.
                        case "removecolumnwithheader":
                            {
                                if (Params.Count != 3)
                                {
                                    mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, COREObjects.getFunctionInstance(this).getBaseName() + "::" + fname + "() : Wrong number of parameters.");
                                    return;
                                }
                                DataGridView tmp = (DataGridView)myd.myObj;
                                string m = (string)Params[2].getsValue(paramStack);
                                // Contains is checked before Remove, so a missing name gives 0
                                // instead of reaching Remove with an unknown name.
                                if (tmp.Columns.Contains(m))
                                {
                                    tmp.Columns.Remove(m);
                                    RS.sv.dValue = 1;
                                }
                                else
                                {
                                    RS.sv.dValue = 0;
                                }
                            }
                            return;
                        // Removes the column at index x when 0 <= x < Columns.Count and returns 1;
                        // any other index returns 0.
                        case "removecolumnwithheaderat":
                            {
                                if (Params.Count != 3)
                                {
                                    mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, COREObjects.getFunctionInstance(this).getBaseName() + "::" + fname + "() : Wrong number of parameters.");
                                    return;
                                }
                                DataGridView tmp = (DataGridView)myd.myObj;
                                int x = (int)Params[2].getsValue(paramStack).dValue;
                                // With 4 columns, indexes 0 to 3 are removed and 4 or -1 return 0.
                                if (x >= 0)
                                {
                                    if (x < tmp.Columns.Count)
                                    {
                                        tmp.Columns.RemoveAt(x);
                                        RS.sv.dValue = 1;
                                    }
                                    else
                                    {
                                        RS.sv.dValue = 0;
                                    }
                                }
                                else
                                {
                                    RS.sv.dValue = 0;
                                }
                            }
                            return;
                        // Removes the row at index x, not a column, and returns 1 or 0.
                        case "removecolumnwithnameheaderat":
                            {
                                if (Params.Count != 3)
                                {
                                    mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, COREObjects.getFunctionInstance(this).getBaseName() + "::" + fname + "() : Wrong number of parameters.");
                                    return;
                                }
                                DataGridView tmp = (DataGridView)myd.myObj;
                                int x = (int)Params[2].getsValue(paramStack).dValue;
                                // As in other cases, an edit in progress excludes the last row
                                // from the allowed range.
                                int h = tmp.Rows.Count;
                                if (tmp.IsCurrentCellInEditMode)
                                {
                                    h = tmp.Rows.Count - 1;
                                }
                                // x must also differ from NewRowIndex, which rules out the
                                // placeholder row that the grid shows for new entries. NewRowIndex
                                // is -1 when there is no such row, so that test then always
                                // passes.
                                if (x >= 0 && x < h && x != tmp.NewRowIndex)
                                {
                                    tmp.Rows.RemoveAt(x);
                                    RS.sv.dValue = 1;
                                }
                                else
                                {
                                    RS.sv.dValue = 0;
                                }
                            }
                            return;
                        // Clears every row of the grid and ignores which rows are selected. Always
                        // returns 1.
                        case "removeselectedrows":
                            {
                                if (Params.Count != 2)
                                {
                                    mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, COREObjects.getFunctionInstance(this).getBaseName() + "::" + fname + "() : Wrong number of parameters.");
                                    return;
                                }
                                DataGridView tmp = (DataGridView)myd.myObj;
                                // Rows.Clear removes all rows, selected or not.
                                tmp.Rows.Clear();
                                RS.sv.dValue = 1;
                            }
                            return;
                        // Clears every column of the grid and ignores which columns are selected.
                        // Always returns 1.
                        case "removeselectedcolumns":
                            {
                                if (Params.Count != 2)
                                {
                                    mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, COREObjects.getFunctionInstance(this).getBaseName() + "::" + fname + "() : Wrong number of parameters.");
                                    return;
                                }
                                DataGridView tmp = (DataGridView)myd.myObj;
                                tmp.Columns.Clear();
                                RS.sv.dValue = 1;
                            }
                            return;
                        // Empties the whole grid, clearing rows first and then columns. Always
                        // returns 1.
                        case "removeselectedcell":
                            {
                                if (Params.Count != 2)
                                {
                                    mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, COREObjects.getFunctionInstance(this).getBaseName() + "::" + fname + "() : Wrong number of parameters.");
                                    return;
                                }
                                DataGridView tmp = (DataGridView)myd.myObj;
                                tmp.Rows.Clear();
                                tmp.Columns.Clear();
                                RS.sv.dValue = 1;
                            }
                            return;
                        // Returns a list with the HeaderText of each column, in the order of the
                        // grid's Columns collection.
                        case "columns":
                            {
                                if (Params.Count != 2)
                                {
                                    mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, COREObjects.getFunctionInstance(this).getBaseName() + "::" + fname + "() : Wrong number of parameters.");
                                    return;
                                }
                                RS.sv = new SputnikValue();
                                SVList k = (SVList)RS.sv;
                                k.Clear();
                                DataGridView tmp = (DataGridView)myd.myObj;
                                foreach (DataGridViewColumn x in tmp.Columns)
                                {
                                    // HeaderText is read rather than Name, while the
                                    // column-creating cases in this switch set only Name.
                                    k.Add(new SputnikValue((string)x.HeaderText));
                                }
                            }
                            return;
                        // Returns the current number of columns as a plain number.
                        case "indexcolumn":
                            {
                                if (Params.Count != 2)
                                {
                                    mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, COREObjects.getFunctionInstance(this).getBaseName() + "::" + fname + "() : Wrong number of parameters.");
                                    return;
                                }
                                DataGridView tmp = (DataGridView)myd.myObj;
                                RS.sv.dValue = tmp.Columns.Count;
                            }
                            return;
                        // Returns the row count, minus one while a cell is in edit mode.
                        case "indexcurrrow":
                            {
                                if (Params.Count != 2)
                                {
                                    mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, COREObjects.getFunctionInstance(this).getBaseName() + "::" + fname + "() : Wrong number of parameters.");
                                    return;
                                }
                                DataGridView tmp = (DataGridView)myd.myObj;
                                // For example, 6 rows with an edit in progress return 5.
                                int x = tmp.Rows.Count;
                                if (tmp.IsCurrentCellInEditMode)
                                {
                                    x = tmp.Rows.Count - 1;
                                }
                                RS.sv.dValue = x;
                            }
                            return;
                        // Takes one array and appends it to the grid as a new row, with one array
                        // element per column.
                        case "setheaders":
                            {
                                if (Params.Count != 3)
                                {
                                    mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, COREObjects.getFunctionInstance(this).getBaseName() + "::" + fname + "() : Wrong number of parameters.");
                                    return;
                                }
                                SputnikValue mdh = Params[2].getsValue(paramStack);
                                DataGridView tmp = (DataGridView)myd.myObj;
                                // A non-array argument is rejected with an error before the grid
                                // is touched.
                                if (mdh.type == SVType.ARRAY)
                                {
                                    SVList k = (SVList)mdh;
                                    List<string> m = new List<string>();
                                    // Sequential elements are collected first, so they come before
                                    // any keyed entries in the resulting row.
                                    foreach (SputnikValue c in k.getValue())
                                    {
                                        m.Add((string)c);
                                    }
                                    // Keyed entries follow in the order getDict yields them, and
                                    // only their values are used; the keys are ignored.
                                    foreach (KeyValuePair<string, SputnikValue> c in k.getDict())
                                    {
                                        m.Add((string)c.Value);
                                    }
                                    // The total must match the column count exactly. With 3
                                    // columns, ["a","b","c"] becomes one row a | b | c, while a
                                    // 2-element array raises this error and adds nothing.
                                    if (m.Count != tmp.Columns.Count)
                                    {
                                        mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_TYPE, COREObjects.getFunctionInstance(this).getBaseName() + "::" + fname + "() : Headers must be the same size.");
                                        return;
                                    }
                                    // The string array is passed as the params object[] of
                                    // Rows.Add, so each string fills one cell.
                                    tmp.Rows.Add(m.ToArray());
                                    m.Clear();
                                    m = null;
                                }
                                else
                                {
                                    mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_TYPE, COREObjects.getFunctionInstance(this).getBaseName() + "::" + fname + "() : Headers must be of type array.");
                                    return;
                                }
                            }
                            // Reached only on success, because every error path above returns
                            // before this point.
                            RS.sv.dValue = 1;
                            return;
                        // Like setheaders, but it inserts the row at index x (Params[2]) instead
                        // of appending it. The array is Params[3].
                        case "setheader":
                            {
                                if (Params.Count != 4)
                                {
                                    mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, COREObjects.getFunctionInstance(this).getBaseName() + "::" + fname + "() : Wrong number of parameters.");
                                    return;
                                }
                                SputnikValue mdh = Params[3].getsValue(paramStack);
                                int x = (int)Params[2].getsValue(paramStack).dValue;
                                DataGridView tmp = (DataGridView)myd.myObj;
                                // h is the highest allowed insert position. It is reduced by one
                                // when an edit is in progress or when a new-row placeholder exists
                                // (NewRowIndex >= 0), so with 4 rows plus the placeholder, x may
                                // be at most 3.
                                int h = tmp.Rows.Count;
                                if (tmp.IsCurrentCellInEditMode || tmp.NewRowIndex >= 0)
                                {
                                    h = tmp.Rows.Count - 1;
                                }
                                // Using > h rather than >= h lets x equal the adjusted row count,
                                // meaning insert at the end. For example, with 4 rows, no edit
                                // in progress and no new-row placeholder, x = 4 is allowed.
                                if (x < 0 || x > h)
                                {
                                    mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_TYPE, COREObjects.getFunctionInstance(this).getBaseName() + "::" + x + " : Coulmn out of range.");
                                    return;
                                }
                                // The range check on x runs before the type check, so a bad index
                                // is reported even when the second argument is not an array.
                                if (mdh.type == SVType.ARRAY)
                                {
                                    SVList k = (SVList)mdh;
                                    List<string> m = new List<string>();
                                    foreach (SputnikValue c in k.getValue())
                                    {
                                        m.Add((string)c);
                                    }
                                    foreach (KeyValuePair<string, SputnikValue> c in k.getDict())
                                    {
                                        m.Add((string)c.Value);
                                    }
                                    if (m.Count != tmp.Columns.Count)
                                    {
                                        mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_TYPE, COREObjects.getFunctionInstance(this).getBaseName() + "::" + fname + "() : Headers must be the same size.");
                                        return;
                                    }

                                    // Rows.Insert shifts the row at x and every later row down by
                                    // one.
                                    tmp.Rows.Insert(x, m.ToArray());
                                    m.Clear();
                                    m = null;
                                }
                                else
                                {
                                    mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_TYPE, COREObjects.getFunctionInstance(this).getBaseName() + "::" + fname + "() : Headers must be of type array.");
                                    return;
                                }
                            }
                            RS.sv.dValue = 1;
                            return;
                        // Adds text-box columns named after each element of an array, or a single
                        // column when the argument is not an array. Always returns 1.
                        case "addcolumns":
                            {
                                if (Params.Count != 3)
                                {
                                    mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, COREObjects.getFunctionInstance(this).getBaseName() + "::" + fname + "() : Wrong number of parameters.");
                                    return;
                                }
                                SputnikValue mdh = Params[2].getsValue(paramStack);
                                DataGridView tmp = (DataGridView)myd.myObj;
                                if (mdh.type == SVType.ARRAY)
                                {
                                    SVList k = (SVList)mdh;
                                    // Sequential elements are added first and keyed values after
                                    // them, each appended at the end in that order.
                                    foreach (SputnikValue x in k.getValue())
                                    {
                                        DataGridViewColumn g = new DataGridViewColumn(new DataGridViewTextBoxCell());
                                        g.Name = (string)x;
                                        tmp.Columns.Add(g);
                                    }
                                    foreach (KeyValuePair<string, SputnikValue> x in k.getDict())
                                    {
                                        DataGridViewColumn g = new DataGridViewColumn(new DataGridViewTextBoxCell());
                                        g.Name = (string)x.Value;
                                        int m = tmp.Columns.Add(g);
                                    }
                                }
                                else
                                {
                                    // A non-array argument is converted to a string and used as
                                    // the name of one new column.
                                    DataGridViewColumn g = new DataGridViewColumn(new DataGridViewTextBoxCell());
                                    g.Name = (string)mdh;
                                    int m = tmp.Columns.Add(g);
                                }
                            }
                            // Reached after either branch, since no path in this case returns
                            // early.
                            RS.sv.dValue = 1;
                            return;
                        // An unrecognised operation name raises an error that includes the
                        // lowercased name.
                        default:
                            mystack.ThrowError(STACKErrors.OBJECT_NULL, COREObjects.getFunctionInstance(this).getBaseName() + " : Unknown function " + fname + ".");
                            return;
                    }
                }
            }
            // Reached when the first argument is not an object, not a GUI object, or a GUI object
            // of some other type than DATAGRID.
            mystack.ThrowError(STACKErrors.OBJECT_NULL, COREObjects.getFunctionInstance(this).getBaseName() + " : Param 1 is not a GUI Object.");
            return;
        }
    }
}
