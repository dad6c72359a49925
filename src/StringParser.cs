/*
 * Expands text holding $name and @name references and backslash escapes into a final string, and
 * supplies two helpers used by the script engine. Parse walks the subject one character at a time
 * as a small state machine. When a sigil name, with an optional [bracket], ends, Parse calls
 * GetValue, which resolves a variable or a file under Macros/ and indexes it. Numeric brackets
 * also go through MathParser.Evaluate, which feeds the text to the shared Parser and evaluates the
 * first expression. AlphaPattern turns a token naming two characters into the inclusive run
 * between them, as a string or as a list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using bsn.GoldParser.Semantic;


namespace Sputnik
{
    public sealed class StringParser
    {
        // BACKSLASH OPTIONS
        public static Dictionary<string, string> Escapes;

        public static bool Initalized = false;
        /// <summary>
        /// Builds a fresh table on each call, so calling it again replaces the entries rather than
        /// adding duplicates.
        /// </summary>
        public static void Init()
        {
            Initalized = true;
            Escapes = new Dictionary<string, string>();
            Escapes.Add("\\\\", "\\");
            Escapes.Add("\\a", "\a");
            Escapes.Add("\\b", "\b");
            Escapes.Add("\\f", "\f");
            Escapes.Add("\\n", "\n");
            Escapes.Add("\\r", "\r");
            Escapes.Add("\\t", "\t");
            Escapes.Add("\\v", "\v");
            Escapes.Add("\\e", "\x1B");
            Escapes.Add("\\0", "\0");

        }

        /// <summary>
        /// Resolves one sigil reference: '@' reads the macro file Macros/Name, '$' reads the
        /// variable, and any other symbol yields nothing. The bracket text is first passed through
        /// Script.Execute, and its result is what gets used. A missing value, an unknown symbol, a
        /// non-numeric bracket on a non-array and an index that throws all return an empty string.
        /// </summary>
        public static string GetValue(char symbol, string Name, string Bracket, STACK mystack)
        {
            Bracket = Script.Execute(Bracket, false, mystack);
            SputnikValue value = null;
            Macro m;

            switch (symbol)
            {
                case '@':
                    m = DirList.GetFile("Macros/" + Name);
                    if (m != null)
                        value = m.GetSV(mystack);
                    break;
                case '$':
                    value = Var.GetValueM(VarScope.ANY, Var.getLQ(Name),mystack);
                    break;
            }

            if (value != null)
            {
                if (Bracket == "")
                {
                    return value.ToString();
                }
                else
                {
                    double d = 0;

                    // A numeric bracket indexes by position. The index is the TryParse result
                    // truncated, so "2.7" reads element 2; MathParser.Evaluate only gates the
                    // lookup and does not supply the number.
                    if (double.TryParse(Bracket, out d))
                    {
                        // BRACKET IS NUMBER, ASSUME INDEX IN ARRAY
                        try
                        {
                            if (mystack.myInterp.mathParser.Evaluate(Bracket, mystack))
                            {
                                int i = ((int)d);
                                if (value.Type == SVType.ARRAY)
                                {
                                    return (value.AsList()[i].ToString());
                                }
                                else
                                {
                                    // On a non-array the index picks one character of its string
                                    // form, so value "hello" with [1] gives "e". An out-of-range
                                    // index throws, and the catch below turns that into the empty
                                    // result.
                                    char c = value.ToString()[i];
                                    return (c.ToString());
                                }
                            }
                        }
                        catch { }
                    }
                    else
                    {
                        // A non-numeric bracket is taken as an array key; on a non-array it falls
                        // through to the empty result.
                        if (value.Type == SVType.ARRAY)
                        {
                            return (value.AsList().GetKey(Bracket).ToString());
                        }
                    }
                }
                return ("");
            }

            return ("");
        }

        /// <summary>
        /// CurlyProcessing is set while a sigil name is read, bracketMode inside its [..], and
        /// first right after a backslash. s holds the pending name or backslash, and p holds the
        /// previous character. For "a$x[2]b", 'a' is copied, '$' starts a name, x goes to s, 2 goes
        /// to bracket, ']' emits GetValue('$', "x", "2"), and 'b' is copied.
        /// </summary>
        public static string Parse(string subject, bool AllowEscapes, STACK mystack)
        {
            if (!Initalized) { Init();}

            StringBuilder b = new StringBuilder();
            char p = '.';
            bool first = false;
            bool CurlyProcessing = false;

            string s = "";
            string bracket = "";
            bool bracketMode = false;
            char currentsymbol = '.';
            char symbol;              
            for (int i = 0; i < subject.Length; i++)
            {
                symbol = subject[i];

                if (CurlyProcessing)
                {
                    // Name characters are those matching \w: letters, digits and underscore.
                    if (Regex.IsMatch(symbol.ToString(), @"\w"))
                    {
                        // STILL PROCESSING
                        if (bracketMode)
                        {
                            bracket = bracket + symbol;
                        }
                        else
                        {
                            s = s + symbol;
                        }
                    }
                    else if (symbol == '[')
                    {
                        // Any '[' met while a name is read switches to bracket mode and is itself
                        // dropped, even when a bracket is already open.
                        bracketMode = true;
                    }
                    else if (bracketMode && symbol == ']')
                    {
                        bracketMode = false;
                        CurlyProcessing = false;
                        b.Append(GetValue(currentsymbol, s, bracket, mystack));
                        s = "";
                        bracket = "";
                    }
                    else if (bracketMode)
                    {
                        bracket = bracket + symbol;
                    }
                    else
                    {
                        // Any other character ends the name. A bare sigil, as in "$ ", is written
                        // back as '$'; otherwise the name is looked up with no bracket. The ending
                        // character is then handled as it would be outside a name, so "$a$b"
                        // resolves a and starts reading b.
                        bracketMode = false;
                        CurlyProcessing = false;
                        b.Append(s == "" ? currentsymbol.ToString() : GetValue(currentsymbol, s, "", mystack));
                        if (AllowEscapes && symbol == '\\')
                        {
                            first = true;
                            s = symbol.ToString();
                        }
                        else if ((symbol == '$' || symbol == '@') && p != '\\')
                        {
                            CurlyProcessing = true;
                            bracketMode = false;
                            s = "";
                            currentsymbol = symbol;
                        }
                        else
                        {
                            b.Append(symbol);
                            s = "";
                        }
                        bracket = "";
                    }
                }
                // Check for ESCAPES
                else if (first && Escapes.ContainsKey(s))
                {
                    // Runs only when the pending backslash text is itself a whole key of Escapes.
                    // Its replacement is written, then the current character either opens a new
                    // escape or is copied.
                    first = false;
                    b.Append(Escapes[s]);

                    if (symbol == '\\')
                    {
                        first = true;
                        s = symbol.ToString();
                    }
                    else
                    {
                        b.Append(symbol);
                        s = "";
                    }
                }
                else if (AllowEscapes && symbol == '\\' && p != symbol)
                {
                    // A backslash opens an escape only when the previous character was not a
                    // backslash. In a doubled backslash the second one completes the escape in the
                    // branch further down and yields a single backslash.
                    first = true;
                    s = symbol.ToString();
                }
                else if ((symbol == '$' || symbol == '@') && p != '\\')
                {
                    // A sigil right after a backslash does not start a reference. With escapes on,
                    // backslash-$ falls to the branch below and writes a plain '$'.
                    CurlyProcessing = true;
                    bracketMode = false;
                    s = "";
                    currentsymbol = symbol;
                }
                else if (first)
                {
                    // Completes a backslash sequence. A known one such as backslash-n becomes its
                    // control character; an unknown one such as backslash-q keeps only the
                    // character after the backslash.
                    first = false;
                    s = "";
                    if (Escapes.ContainsKey("\\" + symbol))
                    {
                        b.Append(Escapes["\\" + symbol]);
                    }
                    else
                    {
                        b.Append(symbol);
                    }
                }
                else
                {
                    b.Append(symbol);
                }

                // p feeds the backslash checks above, including the sigil check, which applies
                // even when AllowEscapes is false.
                p = symbol;
            }

            // After the loop, a pending escape is written only if its text is a full key of
            // Escapes.
            if (first)
            {
                if (Escapes.ContainsKey(s)) { b.Append(Escapes[s]); first = false; s = ""; }
            }

            // A name still being read at the end of the subject, as in "$x" or an unclosed "$x[2",
            // is resolved with whatever bracket text was gathered.
            if (s != "")
            {
                CurlyProcessing = false;
                bracketMode = false;
                b.Append(GetValue(currentsymbol, s, bracket, mystack));
                s = "";
                bracket = "";
            }
            
            // A sigil at the very end with no name after it stays as itself.
            if (CurlyProcessing)
            {
                b.Append(currentsymbol);
            }

            return b.ToString();
        }
    }

    /// <summary>
    /// The GoldParser semantic layer binds this class to the AlphaPattern terminal, so the
    /// constructor receives the token text.
    /// </summary>
    [TerminalAttribute("AlphaPattern")]
    public sealed class AlphaPattern : Computable
    {
        // ALPHA PATTERN [ a - z ]
        SputnikValue mySV;
        /// <summary>
        /// Reusable result object. GetSV and GetSVArray both return this same instance, so each
        /// call overwrites what an earlier caller received.
        /// </summary>
        SputnikValue mySVTMP;
        public string value;
        public char beginChar;
        public char endChar;
        public string sPattern;

        /// <summary>
        /// Uses the characters just inside the token's first and last characters and precomputes
        /// the inclusive run between them: "[a-e]" gives "abcde" and "[e-a]" gives "edcba". When
        /// the two characters are equal, neither branch runs, sPattern stays null and the value
        /// stays empty.
        /// </summary>
        public AlphaPattern(string value)
        {
            this.mySV = new SputnikValue("");
            this.mySVTMP = new SputnikValue("");
            this.value = value;

            beginChar = value[1];
            endChar = value[value.Length-2];

            if (beginChar < endChar)
            {
                sPattern = "";
                for (int i = beginChar; i <= endChar; i++)
                {
                    sPattern = sPattern + (char)i;
                }
                mySV.Set(sPattern);
            }

            if (beginChar > endChar)
            {
                sPattern = "";
                for (int i = beginChar; i >= endChar; i--)
                {
                    sPattern = sPattern + (char)i;
                }
                mySV.Set(sPattern);
            }

        }

        public override ComputableType cType
        {
            get
            {
                return ComputableType.GENERIC;
            }
        }

        public override void Build(ref ReturnStruct RS, STACK mystack)
        {
            RS.sv.Set(GetSV(mystack));
        }

        /// <summary>
        /// Clears only the shared scratch value; the precomputed mySV is kept for later calls.
        /// </summary>
        public override void FreeMEM()
        {
            mySVTMP.ReInit();
        }

        /// <summary>
        /// Fills a list of one-character strings in the same order as the string form. Equal end
        /// characters give an empty list.
        /// </summary>
        public SputnikValue GetSVArray(STACK mystack)
        {
            mySVTMP.ReInit();
            SVList svl = mySVTMP.AsList();
            svl.Clear();
            if (beginChar < endChar)
            {
                for (int i = beginChar; i <= endChar; i++)
                {
                    char c = (char)i;
                    svl.Add(c.ToString());
                }
            }

            if (beginChar > endChar)
            {
                for (int i = beginChar; i >= endChar; i--)
                {
                    char c = (char)i;
                    svl.Add(c.ToString());
                }
            }
            return mySVTMP;

        }

        public override SputnikValue GetSV(STACK mystack)
        {
            mySVTMP.Set(mySV);
            return mySVTMP;
        }
    }

    public sealed class MathParser
    {

        /// <summary>
        /// Value of the last Evaluate. It is reset to 0 at the start and stays 0 when the text does
        /// not parse to a leading expression.
        /// </summary>
        public double Result;

        public MathParser() { }

        /// <summary>
        /// For "2+3" the text becomes "2+3;", the first declaration is an expression statement, and
        /// its first parameter is evaluated and converted to a double. A null parse result is
        /// reported through mystack.ThrowException. Both paths that reach a return give true.
        /// </summary>
        public bool Evaluate(string mathStr, STACK mystack)
        {
            this.Result = 0;
            List<string> errorList = new List<string>();
            // The expression text goes in through the list passed to CreateTree with an empty
            // source, plus the ';' that ends an expression statement when the text has none.
            errorList.Add(mathStr.TrimEnd().EndsWith(";") ? mathStr : mathStr + ";");
            Start PList = Parser.Instance.Parse("", errorList);
            if (PList != null)
            {
                if (PList.decls.declList.Count > 0 && PList.decls.declList[0] is Exprs)
                {
                    SputnikValue sv = ((Exprs)PList.decls.declList[0]).Params[0].GetSV(mystack);
                    this.Result = sv.ToDouble();
                    PList = null; errorList.Clear(); errorList = null;
                    return true;
                }
            }
            else
            {
                mystack.ThrowException(STACKErrors.PARSE_FAILED, "STRINGPARSER::MATH {" + mathStr + "} : ");
            }
            PList = null; errorList.Clear(); errorList = null;
            return true;
        }
    }
}
