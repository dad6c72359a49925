/*
 * Runs short scripts through ScriptRunner.Run and compares all printed output with one expected
 * string. Each string is therefore every PRINT concatenated in order, with only the spaces the
 * scripts print between pieces. The traces below map pieces of each expected string to the
 * statements that print them. The last test checks error reports by code and message fragment
 * instead of whole output.
 */
using Xunit;

namespace Interpreter.Tests
{
    /// <summary>
    /// The language as a script file runs it: statements, declarations, values, operators, and the
    /// mistakes the interpreter reports.
    /// </summary>
    public class LanguageTests
    {
        [Fact]
        public void LoopsBranchesAndBlocks()
        {
            // Trace: While prints 13 (Continue skips 2, Break stops at 4). For prints " 03 12 21".
            // The Redo loop prints 001, because Redo reruns the body without the increment. The
            // by-reference Foreach makes $a 11,21, $h["x"] x2 and $b[0] 6, giving " 1121x26".
            Assert.Equal("12 ij 13 03 12 21123x1y20121001 1121x26", ScriptRunner.Run(@"$a = 1, $b = 2;
{ PRINT($a . $b . "" ""); }
If ($a == 1) PRINT(""i""); Else PRINT(""e"");
If ($a == 2) { PRINT(""i""); } Else If ($b == 2) PRINT(""j ""); Else PRINT(""k"");
$i = 0; While ($i < 9) { $i++; If ($i == 2) Continue; If ($i == 4) Break; PRINT($i); }
For ($i = 0, $j = 3; $i < 3; $i++, $j--) PRINT("" "" . $i . $j);
Foreach (Array(1, 2, 3) as $v) PRINT($v);
Foreach (Array(""x"" => 1, ""y"" => 2) as $k <=> $v) PRINT($k . $v);
$i = 0; Do { PRINT($i); $i++; } While ($i < 2)
Do { PRINT($i); $i--; } Until ($i == 0)
$r = 0; For ($i = 0; $i < 2; $i++) { PRINT($i); If ($r == 0) { $r = 1; Redo; } }
$a = Array(1, 2); Foreach ($a as &$v) { $t = $v * 10; $v = $t + 1; }
$h = Array(""x"" => 1); Foreach ($h as $k <=> &$w) { $w = $k . ($w * 2); }
$b = Array(3); Foreach ($b as &$v) { $v <<= 1; }
PRINT("" "" . $a[0] . $a[1] . $h[""x""] . $b[0]);
"));
        }

        [Fact]
        public void SwitchSelectGotoTryLockReturnAndSregex()
        {
            // Trace: Switch (2) falls from Case 2 into Case 3 until Break, giving 23. $e[0] is 5,
            // then the message. The s/a/b/ replace without g changes only the first a: baa. Redo
            // in Switch counts $k up to 3 and in Select back to 1: 12321. Break inside Try runs
            // Finally once. The bracket prints empty, so none of $leak, $yy, $ka, $kb is set at
            // top level. $w is 5 because h wrote it by reference before dividing by zero.
            Assert.Equal("23db n3 t c5:Function NOSUCHFUNC could not be found. f t2 l big[] baa 12321 F1F2 oney0 []5", ScriptRunner.Run(@"Switch (2) { Case 1: PRINT(""1""); Case 2: PRINT(""2""); Case 3: PRINT(""3""); Break; Default: PRINT(""d""); }
Switch (9) { Case 1: PRINT(""1""); Default: PRINT(""d""); }
Select { Case 1 > 2: PRINT(""a""); Break; Case 2 > 1: PRINT(""b""); Break; Default: PRINT(""c""); }
$n = 0;
top:
$n++;
If ($n < 3) { Goto top; }
PRINT("" n"" . $n);
Try { PRINT("" t""); nosuchfunc(); PRINT(""x""); } Catch ($e) { PRINT("" c"" . $e[0] . "":"" . $e[1]); } Finally { PRINT("" f""); }
Try { PRINT("" t2""); } Catch { PRINT(""x""); }
ThreadLock (""lk"") { PRINT("" l""); }
Function f($x) { If ($x > 1) Return ""big""; Return; }
PRINT("" "" . f(2) . ""["" . f(0) . ""]"");
$s = ""aaa"";
SREGEX $s =~ s/a/b/;
PRINT("" "" . $s);
$k = 0; PRINT("" ""); Switch (1) { Case 1: $k++; PRINT($k); If ($k < 3) Redo; Break; }
Select { Case 1: $k--; PRINT($k); If ($k > 1) Redo; Break; }
Function tf() { Try { Return ""one""; } Catch { } Finally { $fa = ""x""; $fb = ""y""; } }
For ($i = 0; $i < 3; $i++) { Try { Break; } Catch { } Finally { PRINT("" F1""); PRINT(""F2""); } }
Function lk($leak) { Try { $z = 0; $r = 5 % $z; } Catch { } }
Function h($yy, &$q) { $q = 5; $z = 1 / 0; Return 1; }
lk(1); $w = 1; Try { h(2, $w); } Catch { }
Class Sh { };
Function kt($ka, Sh $s) { }
Function lk2($kb) { Try { kt(1, 2); } Catch { } Try { nosuchfunc(); } Catch { $z = 1 / 0; } }
lk2(1);
PRINT("" "" . tf() . $fb . $i . "" ["" . $leak . $yy . $ka . $kb . ""]"" . $w);
"));
        }

        [Fact]
        public void FunctionsWithTypedReferenceAndDefaultParameters()
        {
            // Trace: later(2) runs before its declaration and fills defaults, giving 2+10+1 = 13.
            // $v goes 5, 6, 16. rec(3) returns 3 since each call has its own Local $t. inc returns
            // nothing, so the last piece is [].
            Assert.Equal("13 6 16 3 q shape []", ScriptRunner.Run(@"PRINT(later(2) . "" "");
Function later($n, $m = 10, $k = 1) { Return $n + $m + $k; }
Function inc(&$x, $by = 1) { $x += $by; }
Function rec($n) { Local $t = $n; If ($n > 0) rec($n - 1); Return $t; }
Function lst() { Local $a = Array(""p"", ""q""); Return $a; }
Function kind(Shape $s) { Return $s->name(); }
Class Shape { Function name() { Return ""shape""; } };
$v = 5; inc($v); inc($v, 10);
$l = lst();
PRINT(later(1, 2, 3) . "" "" . $v . "" "" . rec(3) . "" "" . $l[1] . "" "" . kind(New Shape()));
PRINT("" ["" . inc($v) . ""]"");
"));
        }

        [Fact]
        public void ClassesOperatorsInheritanceAndEnums()
        {
            // Trace: $x + 1 and $x == "n!" go to the class operators. B takes who from itself, fc
            // and $c from C, and get from A, giving Bfcca. The nameless Class extends A gives $x
            // the method more. Enum values run red 0, green 5, blue 6 with $BLUE matched
            // regardless of case, then 1, 2. A::make() is 1 and B::MAKE(2) is 3. D uses the &,
            // and, string and int32 operators it inherits.
            Assert.Equal("n! n!+1 1 Bfcca Amore 05612 13 fc&1and0s7", ScriptRunner.Run(@"Class A
{
	$name = ""a"";
	Function set($n) { $name = $n; }
	Function get() { Return $name; }
	Function who() { Return ""A""; }
	Operator ""+"" ($o) { Return $name . ""+"" . $o; }
	Operator ""=="" ($o) { Return $name == $o; }
	Static Function make($n = 0) { Return 1 + $n; }
};
Class C { $c = ""c""; Function fc() { Return ""fc""; } };
Class B extends A, C { Function who() { Return ""B""; } };
Class extends A { Function more() { Return ""more""; } };
$x = New A();
$x->set(""n"");
$x->$name .= ""!"";
$b = New B();
PRINT($x->get() . "" "" . ($x + 1) . "" "" . ($x == ""n!"") . "" "" . $b->who() . $b->fc() . $b->$c . $b->get() . "" "" . $x->who() . $x->more());
Enum Color { $red, $green = 5, $blue };
Enum { $one = 1, $two };
PRINT("" "" . Color->$red . Color->$green . Color->$BLUE . $one . $two);
PRINT("" "" . A::make() . B::MAKE(1 + 1));
Class E { Operator ""&"" ($o) { Return ""&"" . $o; } Operator ""and"" ($o) { Return ""and"" . $o; } };
Class F { Operator ""cast_int32"" { Return 7; } Operator ""cast_string"" { Return ""s""; } };
Class G { };
Class D extends C, E, F, G { };
$d = New D();
PRINT("" "" . $d->fc() . ($d & 1) . ($d && 0) . (string)$d . (int)$d);
"));
        }

        [Fact]
        public void StringsNumbersArraysCastsScopesAndMacros()
        {
            // Trace: \$name stays literal while $name, $arr[1], $arr[k] and $arr[$i] interpolate.
            // Single quotes keep both $name and \n. 0x1F is 31, 017 is 15, and 08 is 8. [a-e] and
            // [c-a] expand to abcde and cba. (int) 3.9 truncates to 3. @CONA is expanded inside
            // double quotes, while @ and $ before a space stay literal.
            Assert.Equal("a\tb\"c\\d $name W 20 kv 20 \ns $name \\n 12 31 1.5 15 8\n10kv20 abcde cba 57 35A 1232 12 65 4 -3276832767 65\na@ b$ c$1abZ",
                ScriptRunner.Run(@"$name = ""W""; $arr = Array(10, 20, ""k"" => ""kv""); $i = 1;
PRINT(""a\tb\""c\\d \$name $name $arr[1] $arr[k] $arr[$i] @NL"");
PRINT('s $name \n' . "" "" . 12 . "" "" . 0x1F . "" "" . 1.5 . "" "" . 017 . "" "" . 08 . ""\n"");
PRINT($arr[0] . $arr[""k""] . $arr[1] . "" "" . [a-e] . "" "" . [c-a] . "" "");
$m = Array(Array(1, 2)); $m[0][1] = 5; $h[""p""][""q""] = 7;
PRINT($m[0][1] . $h[""p""][""q""] . "" "" . (int) 3.9 . (string) 5 . (char) 65 . "" "");
Local $lv = 1; BB $gv = 2; BE $ev = 3;
PRINT($lv . $gv . $ev . BB $gv . "" "" . @FG_RED . "" "" . @CONA . "" "" . @T_INT32 . "" "" . @HT_INT16 . @HT_INT16P);
$c = ""abc""; $c =~ s/c$/Z/; PRINT("" @CONA\n"" . ""a@ b$ c$"" . (""abc"" =~ /c$/) . $c);
"));
        }

        [Fact]
        public void OperatorsAtTheirPrecedenceLevels()
        {
            // Trace line one: $a goes 15, 12, 24, 6, then 2, 8, 8, 11, 10, 40, 20. ..= prepends,
            // so bc becomes abc. "10" > "9" is 1. (1 + 2 . 3) is 24 because 2 . 3 joins to 23
            // first. Line two: -6, then ~0 is -1. Array(1, 2) x 2 repeats to four items with $r[3]
            // = 2. The /g match on a1b22 prints 1 and sets @REGEX_GROUP_COUNT to 2, and the failed
            // match prints 0.
            Assert.Equal("6 20 abc44 tf1001 752 1000110 1001 10101 16 64 14 5 11024 3 3.5 24\n-6 -110 6 ababab 2v u m1230 x##y# 120 14 a-b-c",
                ScriptRunner.Run(@"$a = 10; $a += 5; $a -= 3; $a *= 2; $a /= 4; PRINT($a . "" "");
$a %= 4; $a **= 3; $a &= 12; $a |= 3; $a ^= 1; $a <<= 2; $a >>= 1; PRINT($a . "" "");
$s = ""b""; $s .= ""c""; $s ..= ""a""; $x = $y = 4; PRINT($s . $x . $y . "" "");
PRINT((1 ? ""t"" : ""f"") . (0 ? ""t"" : ""f"") . (1 || 0) . (0 || 0) . (1 && 0) . (2 && 3) . "" "");
PRINT((6 | 1) . (6 ^ 3) . (6 & 3) . "" "" . (1 == 1) . (1 != 1) . (""a"" == ""A"") . (""1"" === 1) . (""1"" !== 1) . (""10"" > ""9"") . ((float) 2.5 == (int64) 2) . "" "");
PRINT((""a"" ~= ""A"") . (""a"" ~== ""A"") . (""a"" ~!= ""A"") . (""a"" ~!== ""A"") . "" "");
PRINT((1 < 2) . (2 <= 1) . (3 > 2) . (2 >= 3) . (1 <> 2) . "" "" . (1 << 4) . "" "" . (256 >> 2) . "" "");
PRINT((2 + 3 * 4) . "" "" . (10 - 2 - 3) . "" "" . (7 % 3) . (2 ** 10) . "" "" . (7 / 2) . "" "" . (7.0 / 2) . "" "" . (1 + 2 . 3) . ""\n"");
$i = 5; $i++; $i++; $i--;
PRINT(-$i . "" "" . ~0 . !0 . !5 . "" "" . &$i . "" "" . ""ab"" x 3 . "" "");
$r = Array(1, 2) x 2; $p = ""k"" => ""v"";
PRINT($r[3] . $p[""k""] . "" "");
PRINT(""u"") Unless (1 == 2);
$t = ""x12y3"";
If ($t =~ /(\d+)\D(\d)/) PRINT("" m"" . $1 . $2);
PRINT(($t =~ /Z/i) . "" "");
$t =~ s/\d/#/g; PRINT($t);
$u = ""a1b22""; PRINT("" "" . ($u =~ /(\d+)/g)); PRINT(@REGEX_GROUP_COUNT . (""xy"" =~ /(\d)/g));
PRINT("" "" . (""ab ab"" =~ /(a)(b)/gd)); PRINT(@REGEX_GROUP_COUNT . "" "" . join(split(""a1b2c"", /[0-9]/), ""-""));
"));
        }

        [Fact]
        public void MistakesAreReported()
        {
            // Statements before the bad Goto still run, so the output starts with a. The label
            // name is reported in capitals.
            string label = ScriptRunner.Run("PRINT(\"a\");\nGoto nowhere;\n");
            Assert.StartsWith("a", label);
            Assert.Contains("ERROR #LABEL_NOT_FOUND", label);
            Assert.Contains("Label 'NOWHERE' does not exist!", label);

            // A class that extends one declared later in the file is an error.
            Assert.Equal(ScriptRunner.Err("CLASS_NOT_FOUND", "Error in class 'B' does not exist. It is extended by class 'C'"),
                ScriptRunner.Run("PRINT(\"a\");\nClass C extends B { };\nClass B { };\n"));
            // Duplicate names are found without regard to case; the message shows them in lower
            // case.
            Assert.Contains("Class 'a' already exists!", ScriptRunner.Run("Class A { };\nClass A { };\nPRINT(\"after\");\n"));
            Assert.Contains("Function 'f' already exists!", ScriptRunner.Run("Function f() { }\nFunction F() { }\n"));

            // With too few arguments the body never runs and the script stops. The message names
            // the function in capitals.
            string few = ScriptRunner.Run("Function f($a, $b) { PRINT(\"body\"); }\nf(1);\nPRINT(\"after\");\n");
            Assert.Contains("ERROR #OBJECT_NULL", few);
            Assert.Contains("Function F: Parameter is empty.", few);
            Assert.DoesNotContain("body", few);
            Assert.DoesNotContain("after", few);

            Assert.Contains("Function NOFUNC could not be found.", ScriptRunner.Run("nofunc();\n"));
            Assert.Contains("Unknown macro 'nosuch'", ScriptRunner.Run("PRINT(@NOSUCH);\n"));
            Assert.Contains("ERROR #CLASS_NOT_FOUND", ScriptRunner.Run("Nope::f();\n"));
            // K::f fails as not found because f is not declared Static, unlike A::make in the
            // class test.
            Assert.Contains("ERROR #FUNCTION_NOT_FOUND", ScriptRunner.Run("Class K { Function f() { } };\nK::f();\n"));
        }
    }
}
