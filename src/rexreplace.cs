/*
 * Carries out a regex substitution that rewrites an operand's text using the search pattern,
 * replacement and option letters of a RegexReplace terminal. regexReplace first calls
 * RegexReplacer.Recompile, which builds the .NET Regex, then evaluates the operand and calls
 * DoReplace, which runs Regex.Replace with CapText as the evaluator. For each match CapText
 * publishes the groups as local variables and a group hash, then produces the replacement by
 * interpolating it or, with the e option, by compiling it as a function. regexReplaceFunc wraps
 * such an expression as a statement.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using bsn.GoldParser;
using bsn.GoldParser.Parser;
using bsn.GoldParser.Semantic;

namespace Sputnik
{
    [Terminal("RegexReplace")]
    public sealed class RegexReplacer : Computable
    {
        SputnikValue mySV; public string value;
        public Regex RegexObj;
        public RegexOptions OPT;
        public bool AllowRecompile;
        public SputnikValue iGroup;
        public string sSearch;
        public string sReplace;
        public MatchEvaluator eval;
        public bool replaceMulti;
        public int replaceDone;
        public STACK myStack;
        public bool isExpression;
        public Computable myDecl;
        public bool functionCompiled;

        /// <summary>
        /// Recompile must run before DoReplace, because RegexObj and eval are only assigned there.
        /// </summary>
        public RegexReplacer(string value)
        {
            this.value = value;
            this.mySV = new SputnikValue(value);
            this.OPT = RegexOptions.None;
            this.RegexObj = null;
            this.AllowRecompile = true;
            this.iGroup = new SputnikValue("");
            this.replaceMulti = false;
            this.replaceDone = 0;
            this.isExpression = false;
            this.myDecl = null;
            this.functionCompiled = false;
        }

        public override ComputableType cType
        {
            get { return ComputableType.GENERIC; }
        }

        public override void Build(ref ReturnStruct RS, STACK mystack)
        {
            RS.sv.set(this.GetSV(mystack));
        }

        public void Recompile(STACK mystack)
        {
            // These resets run on every call, even after 'o' has stopped recompiling, so each
            // evaluation starts with zero replacements done and cleared regex variables.
            this.replaceDone = 0;
            this.iGroup.set("");
            RegexCommon.ClearVars(mystack);
            if (AllowRecompile == true)
            {
                string repl = this.value;
                string pattern = repl.GetSubStr(1, "/");
                string options = repl.GetSubStr(2, "/").ToLower();
                bool cIGN = false;
                bool cMLT = false;
                bool cSNGL = false;
                AllowRecompile = true;
                this.isExpression = false;
                this.functionCompiled = false;
                this.myDecl = null;
                // Each option letter sets one flag: e runs the replacement as code, g replaces
                // every match, i, m and s map to RegexOptions, and o keeps this compile for later
                // calls. Any other letter is reported through the parser's error and the loop goes
                // on.
                for (int i = 0; i < options.Length; i++)
                {
                    char b = options[i];
                    switch (b)
                    {
                        case 'e':
                            isExpression = true;
                            break;
                        case 'g':
                            replaceMulti = true;
                            break;
                        case 'i':
                            cIGN = true;
                            break;
                        case 'm':
                            cMLT = true;
                            break;
                        case 's':
                            cSNGL = true;
                            break;
                        case 'o':
                            AllowRecompile = false;
                            break;
                        default:
                            Parser.Instance.Error(Resource.rxReplaceOption + b.ToString() + Resource.forValidOptions);
                            break;
                    }
                }
                repl = pattern;
                this.OPT = RegexOptions.None;
                if (cIGN == true) OPT = OPT | RegexOptions.IgnoreCase;
                if (cMLT == true) OPT = OPT | RegexOptions.Multiline;
                if (cSNGL == true) OPT = OPT | RegexOptions.Singleline;
                this.sSearch = "";
                this.sReplace = "";
                // Each '/' not preceded by a backslash switches later characters to the
                // replacement; the slash itself is dropped and does not update lastc. For example
                // "ab/cd" gives sSearch "ab" and sReplace "cd", while "a\/b" stays whole in
                // sSearch, because the escaped slash is kept along with its backslash.
                char lastc = '.'; bool stateReplace = false;
                foreach (char c in repl)
                {
                    if (c == '/' && lastc != '\\')
                    {
                        stateReplace = true;
                        continue;
                    }
                    if (stateReplace == true)
                        this.sReplace = this.sReplace + c;
                    else
                        this.sSearch = this.sSearch + c;
                    lastc = c;
                }
                this.sReplace = this.sReplace.Replace(Resource.pxDQuote, Resource.pxSQuote);
                // The search text is interpolated against the stack here, so variables in the
                // pattern take their values at compile time; with 'o' later calls keep the first
                // pattern.
                this.sSearch = StringParser.Parse(sSearch, false, mystack);
                this.RegexObj = new Regex(sSearch, OPT);
                this.eval = new MatchEvaluator(CapText);
            }
        }

        string CapText(Match m)
        {
            // Without 'g' only the first match is rewritten; each later match returns its own
            // text, so Regex.Replace leaves it unchanged.
            if (this.replaceMulti == false)
                if (this.replaceDone > 0)
                {
                    return (m.ToString());
                }
            this.replaceDone = this.replaceDone + 1;
            // A .NET Match always has group 0, so this block runs for every match.
            if (((m.Groups.Count) > 0))
            {
                SputnikValue xg = VariableTable.GetSV(VarScope.LOCAL, RegexCommon.RegexGroupHASHName, myStack);
                // On first use the hash variable is declared from iGroup and then turned into an
                // emptied hash. Named groups are stored in it under their names, while numbered
                // groups become local variables named by their number.
                if (xg == null)
                {
                    myStack.Declare(VarScope.LOCAL, RegexCommon.RegexGroupHASHName, iGroup, SymEQType.EQ);
                    xg = VariableTable.GetSV(VarScope.LOCAL, RegexCommon.RegexGroupHASHName, myStack);
                    xg.BuildHASH();
                    xg.SVList().Clear();
                }
                GroupCollection gg = m.Groups;
                foreach (string rexGrp in this.RegexObj.GetGroupNames())
                {
                    if (!Char.IsNumber(rexGrp[0]))
                    {
                        this.iGroup.set(gg[rexGrp].ToString());
                        xg.SVList().SetKey(rexGrp, new SputnikValue(this.iGroup, false));
                    }
                    else
                    {
                        // The cap uses the counter shared through RegexCommon; once it reaches
                        // MaxGroupCount the loop ends, so no later group name is stored for this
                        // match.
                        if (RegexCommon.GroupCount >= RegexCommon.MaxGroupCount)
                            break;
                        this.iGroup.set(gg[rexGrp].ToString());
                        myStack.Declare(VarScope.LOCAL, rexGrp, iGroup, SymEQType.EQ);
                        RegexCommon.GroupCount = RegexCommon.GroupCount + 1;
                    }
                }

            }
            if (this.isExpression == true)
            {
                // With 'o' set and a function already compiled, the stored declaration is
                // evaluated again instead of reparsing the replacement text.
                if (this.functionCompiled == true && this.AllowRecompile == false)
                {
                    // use compiled function if specified.
                    return (myDecl.GetSV(myStack).value);
                }
                else
                {
                    string _t = this.sReplace;
                    List<string> _cde = new List<string>();
                    // The replacement text becomes the body of a one-line function declaration,
                    // and the first parsed declaration is evaluated to give the replacement. If
                    // parsing returns null, the raw replacement text is used; if there is no
                    // declaration or no value, the match becomes an empty string.
                    _cde.Add(Resource.pxChar + "Function Compiled_Pattern_With_Group_Replace(...)" + Resource.pxLINE + Resource.pxChars + _t + Resource.pxLINE);
                    Start xs = Parser.Instance.Parse("", _cde);
                    if ((xs != null))
                    {
                        SputnikValue _rv = null;
                        if (xs.decls.declList.Count > 0)
                        {
                            this.myDecl = xs.decls.declList[0];
                            _rv = myDecl.GetSV(myStack);
                        }
                        if (_rv != null)
                        {
                            _t = _rv.value;
                            functionCompiled = true;
                        }
                        else
                            _t = "";
                    }
                    return (_t);
                }
            }
            // In plain mode the replacement is interpolated for each match, so it can read the
            // group variables declared just above.
            return (StringParser.Parse(this.sReplace, false, myStack));
        }

        public string DoReplace(string sText, STACK mystack)
        {
            // A MatchEvaluator only receives the Match, so the stack is held in a field for
            // CapText during Regex.Replace and cleared once it returns.
            this.myStack = mystack;
            string val = this.RegexObj.Replace(sText, eval);
            myStack = null;
            return val;
        }

        public override void FreeMEM()
        {
            this.mySV.set("");
        }

        public override SputnikValue GetSV(STACK mystack)
        {
            mySV.set(value);
            return mySV;
        }
    }

    public sealed class regexReplaceFunc : Computable
    {

        private Computable xValue;

        [Rule("<Decl> ::= ~SREGEX <Expression> ~';'")]
        public regexReplaceFunc(Computable xValue)
        {
            this.xValue = xValue;
        }

        public override ComputableType cType
        {
            get { return ComputableType.GENERIC; }
        }

        public override void Build(ref ReturnStruct RS, STACK mystack)
        {
            RS.sv.set(this.GetSV(mystack));
        }

        public override void FreeMEM()
        {
        }

        /// <summary>
        /// The statement form adds nothing: it yields whatever the wrapped expression returns.
        /// </summary>
        public override SputnikValue GetSV(STACK mystack)
        {
            return (xValue.GetSV(mystack));
        }

    }

    public sealed class regexReplace : Computable
    {

        private SputnikValue mySV;
        private Computable xValue; private RegexReplacer rexReplace;

        [Rule("<Op Unary> ::= <Op Pointer> ~'=~' RegexReplace")]
        public regexReplace(Computable xValue, RegexReplacer rexReplace)
        {
            this.xValue = xValue;
            this.rexReplace = rexReplace;
            this.mySV = new SputnikValue("");
        }

        public override ComputableType cType
        {
            get { return ComputableType.GENERIC; }
        }

        public override void Build(ref ReturnStruct RS, STACK mystack)
        {
            RS.sv.set(this.GetSV(mystack));
        }

        public override void FreeMEM()
        {
            this.mySV.set("");
        }

        public override SputnikValue GetSV(STACK mystack)
        {
            // Recompile runs on every evaluation and resets the match counter before the operand
            // is read.
            rexReplace.Recompile(mystack);
            SputnikValue _xv = xValue.GetSV(mystack);
            if ((_xv != null))
            {
                // The result is set on the value the operand returned and then copied into mySV; a
                // null operand value gives an empty string.
                _xv.set(rexReplace.DoReplace(_xv.value, mystack));
                mySV.set(_xv);
                return (mySV);
            }
            else
            {
                this.mySV.set("");
                return (mySV);
            }
        }

    }
}
