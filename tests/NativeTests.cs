/*
 * Runs scripts through the interpreter and checks their printed output for native library calls,
 * packed structure layouts, raw memory reads and writes, native string copies and .NET assembly
 * lookups. Each test builds a script and hands it to ScriptRunner.Run, which starts the program in
 * its own process. The test then compares the exact text the script printed. Error tests go
 * through ErrorOf, which pulls the error name and the first detail line out of the program's error
 * report.
 */
using System;
using Xunit;

namespace Interpreter.Tests
{
    /// <summary>
    /// Native calls (dllfunction through the native helper into libc/libm), structures, raw memory
    /// and .NET assemblies, each run as a script through the program's start.
    /// </summary>
    public class NativeTests
    {
        /// <summary>
        /// Runs a script that is expected to stop with an error; gives "NAME: detail".
        /// </summary>
        private static string ErrorOf(string script)
        {
            // Carriage returns are removed first, so the split gives the same lines whatever line
            // ends the program wrote.
            string[] lines = ScriptRunner.Run(script).Replace("\r", "").Split('\n');
            // The report puts the name after "ERROR #" up to the first space, then two fixed lines
            // ("An exception was triggered", "Detail:"), then the detail, so lines[i + 3] is the
            // detail; only its first line is returned.
            for (int i = 0; i < lines.Length; i++)
                if (lines[i].StartsWith("ERROR #"))
                    return lines[i].Substring(7, lines[i].IndexOf(' ', 7) - 7) + ": " + lines[i + 3];
            // A script that ends without any report gives this text, so an assertion on it fails
            // with a readable value.
            return "no error";
        }

        [Fact]
        public void DllFunctionCallsLibraryFunctionsWithSeveralTypes()
        {
            // Each call names the library, the function, a return type code and one argument type
            // code per value, and the codes decide how values go in and out. For example, labs
            // with "l" keeps -5000000000 beyond 32 bits, toupper with return "c" prints A for 97,
            // and strchr with return "p" prints the text from the '=' onward.
            string script =
                "PRINT(dllfunction(\"libc.so.6\", \"abs\", \"i\", \"i\", -42), \" \");\n" +
                "PRINT(dllfunction(\"libc.so.6\", \"abs\", 'C\"C=i', \"i\", -9), \" \");\n" +
                "PRINT(dllfunction(\"libc.so.6\", \"strlen\", \"l\", \"p\", \"hello world\"), \" \");\n" +
                "PRINT(dllfunction(\"libm.so.6\", \"pow\", \"d\", \"dd\", 2, 10), \" \");\n" +
                "PRINT(dllfunction(\"libm.so.6\", \"sqrtf\", \"f\", \"f\", 2.25), \" \");\n" +
                "PRINT(dllfunction(\"libc.so.6\", \"labs\", \"l\", \"l\", -5000000000), \" \");\n" +
                "PRINT(dllfunction(\"libc.so.6\", \"toupper\", \"c\", \"i\", 97), \" \");\n" +
                "PRINT(dllfunction(\"libc.so.6\", \"strchr\", \"p\", \"pi\", \"key=value\", 61), \" \");\n" +
                "PRINT(dllfunction(\"libc.so.6\", \"atoi\", \"s\", \"p\", \"-1234\"), \" \", dllfunction(\"libc.so.6\", \"atoi\", \"I\", \"p\", \"-1\"), \" \");\n" +
                "PRINT(dllfunction(\"libc.so.6\", \"abs\", \"i\", \"b\", -7), dllfunction(\"libc.so.6\", \"abs\", \"i\", \"S\", 40000), \" \");\n" +
                "PRINT(dllfunction(\"libm.so.6\", \"modf\", \"d\", \"dd*\", 2.75, 0), \"\\n\");\n";
            // atoi of "-1" read through return "I" prints 4294967295. abs of -7 passed as "b" and
            // of 40000 passed as "S" print 7 and 40000 side by side as 740000. modf with "dd*"
            // passes its second value by pointer and returns the fraction 0.75.
            Assert.Equal("42 9 11 1024 1.5 5000000000 A =value -1234 4294967295 740000 0.75\n", ScriptRunner.Run(script));
        }

        [Fact]
        public void StructCreateSetGetSizePointerAndVars()
        {
            // Elements are packed with no padding: a at 0, b at 4, name at 12, arr (four int16) at
            // 28, f at 36 and u at 40, giving size 44. Index 2 of arr lies at 28 + 2 * 2 = 32, and
            // index 1 of name is 'e', so these indexes count from zero.
            string script =
                "$s = dllstructcreate(\"int [a]; double [b]; char [name] 16; int16 [arr] 2*2; float [f]; uint [u]\");\n" +
                "dllstructsetdata($s, \"a\", 1234); dllstructsetdata($s, \"b\", 2.5); dllstructsetdata($s, \"name\", \"hello\");\n" +
                "dllstructsetdata($s, \"arr\", 7, 2); dllstructsetdata($s, \"f\", 0.75); dllstructsetdata($s, \"u\", 4000000000);\n" +
                "PRINT(DLLStructGetData($s, \"a\"), \" \", DLLStructGetData($s, \"b\"), \" \", DLLStructGetData($s, \"name\"), \" \", DLLStructGetData($s, \"name\", 1), \" \");\n" +
                "PRINT(DLLStructGetData($s, \"arr\", 2), \" \", DLLStructGetData($s, \"f\"), \" \", DLLStructGetData($s, \"u\"), \" \", _DLLStructGetSize($s), \"\\n\");\n" +
                "$p = DLLStructGetPtr($s);\n" +
                "PRINT(DLLStructGetPtr($s, \"b\") - $p, \" \", DLLStructGetPtr($s, \"arr\", 2) - $p, \" \");\n" +
                "$v = DLLStructGetVars($s);\n" +
                "PRINT($v[\"name\"][0], \" \", $v[\"arr\"][1], \" \", dllstructgetdef($s), \"\\n\");\n" +
                "PRINT(dllfunction(\"libc.so.6\", \"strlen\", \"l\", \"t\", DLLStructGetPtr($s, \"name\")), \"\\n\");\n" +
                "$t = dllstructcreate(\"char [c] 2; char [d] 4; wchar [w] 2; wchar [e] 2\"); dllstructsetdata($t, \"c\", \"a\", 0); dllstructsetdata($t, \"c\", \"b\", 1);\n" +
                "dllstructsetdata($t, \"d\", \"xyz\"); dllstructsetdata($t, \"e\", \"y\"); dllstructsetdata($t, \"w\", \"a\", 0); dllstructsetdata($t, \"w\", chrw(44032), 1); PRINT(DLLStructGetData($t, \"c\"), strlen(DLLStructGetData($t, \"w\")));\n";
            // 4000000000 comes back whole from the uint element, and $v["name"][0] and
            // $v["arr"][1] print 16 and 8, the byte counts of those elements. strlen through the
            // "t" argument stops after "hello" at 5. The second structure prints "ab" for c and 2
            // for the wide element w, which holds two characters.
            Assert.Equal("1234 2.5 hello e 7 0.75 4000000000 44\n4 32 16 8 int [a]; double [b]; char [name] 16; int16 [arr] 2*2; float [f]; uint [u]\n5\nab2",
                ScriptRunner.Run(script));
        }

        [Fact]
        public void NamedStructDefinitionsNestAndUnset()
        {
            // The name "Point;" is stored without its semicolon and looked up without regard to
            // case; an unknown name gives 0.
            string script =
                "PRINT(dllstructcreatedef(\"Point;\", \"int [x]; int [y]\"), \" \", dllstructgetdef(\"point\"), \" \", dllstructgetdef(\"none\"), \"\\n\");\n" +
                "$r = dllstructcreate(\"int [id]; point [pos]; uint16 [W]\");\n" +
                "dllstructsetdata($r, \"pos.y\", 77); dllstructsetdata($r, \"W\", 65535);\n" +
                "$v = DLLStructGetVars($r);\n" +
                "PRINT(DLLStructGetData($r, \"posStructy\"), \" \", DLLStructGetData($r, \"W\"), \" \", _DLLStructGetSize($r), \" \", $v[\"pos\"][2], \"\\n\");\n" +
                "PRINT(unset_dllstruct(\"POINT\"), \" \", dllstructgetdef(\"point\"), \"\\n\");\n";
            // The nested point adds 8 bytes, so the size is 4 + 8 + 2 = 14. "pos.y" and
            // "posStructy" reach the same element, and $v["pos"][2] holds the nested type name.
            // Once unset_dllstruct gives 1, the lookup gives 0.
            Assert.Equal("1 int [x]; int [y] 0\n77 65535 14 point\n1 0\n", ScriptRunner.Run(script));
        }

        [Fact]
        public void AllocFreeAndPointerReadWrite()
        {
            // Memory from alloc(16, 1) reads 0 before any write, and each _ptrwrite prints 1.
            string script =
                "$m = alloc(16, 1);\n" +
                "PRINT(_PTRRead($m, \"int\", 0), \" \");\n" +
                "PRINT(_ptrwrite($m, \"int32\", 0, 305419896), _ptrwrite($m, \"short\", 4, -2), _ptrwrite($m, \"double\", 8, 1.25), \" \");\n" +
                "PRINT(_PTRRead($m, \"int\", 0), \" \", _PTRRead($m, \"byte\", 0), \" \", _PTRRead($m, \"short\", 4), \" \", _PTRRead($m, \"ushort\", 4), \" \", _PTRRead($m, \"double\", 8), \"\\n\");\n" +
                "_ptrwrite($m, \"uint32\", 0, 4294967295); _ptrwrite($m, \"ushort\", 4, 65535); _ptrwrite($m, \"single\", 8, 0.5); _ptrwrite($m, \"char\", 12, \"A\");\n" +
                "PRINT(_PTRRead($m, \"uint\", 0), \" \", _PTRRead($m, \"ushort\", 4), \" \", _PTRRead($m, \"float\", 8), \" \", _PTRRead($m, \"char\", 12), \" \");\n" +
                "PRINT(dllfunction(\"libc.so.6\", \"strlen\", \"l\", \"t\", $m + 12), \"\\n\");\n" +
                "dllstructcreatedef(\"pt\", \"int [x]; int [y]\");\n" +
                "$s = _ptr2dllstruct(\"pt\", $m);\n" +
                "dllstructsetdata($s, \"y\", 99);\n" +
                "PRINT(_PTRRead($m, \"int\", 4), \" \", DLLStructGetData($s, \"x\"), \" \", Free($m), \"\\n\");\n";
            // The byte at 0 is 120, the low byte of 305419896, so values are stored low byte
            // first, and -2 written as short reads back as 65534 through ushort. The float 0.5
            // overwrites only the first half of the double, leaving byte 13 zero, so strlen from
            // $m + 12 gives 1. The struct mapped on $m writes y at offset 4 (read back as 99) and
            // reads x as -1 from the 4294967295 stored earlier.
            Assert.Equal("0 111 305419896 120 -2 65534 1.25\n4294967295 65535 0.5 A 1\n99 -1 1\n", ScriptRunner.Run(script));
        }

        [Fact]
        public void StringsAreCopiedToNativeMemory()
        {
            // Pool types 1 and 2 give strings that strlen measures as 11 and 3. With type 0, the
            // int four bytes before the pointer holds 6, the byte count of "xyz" as two-byte
            // characters, and the short at offset 2 is 121, the code of 'y'.
            string script =
                "$p = stringToPtr(1, \"hello world\"); $q = stringToPtr(2, \"abc\"); $r = stringToPtr(0, \"xyz\");\n" +
                "PRINT(dllfunction(\"libc.so.6\", \"strlen\", \"l\", \"t\", $p), _PTRRead($p, \"char\", 4), \" \", dllfunction(\"libc.so.6\", \"strlen\", \"l\", \"t\", $q), \" \", _PTRRead($r, \"int\", -4), \" \", _PTRRead($r, \"short\", 2));\n";
            Assert.Equal("11o 3 6 121", ScriptRunner.Run(script));
        }

        [Fact]
        public void AssemblyIsLoadedAndItsMethodsLookedUp()
        {
            // The assembly holding Uri is loaded by its file path, so the script finds types in it
            // such as StringCollection and Stopwatch.
            string dll = typeof(Uri).Assembly.Location;
            string script =
                "$a = loadassembly(\"" + dll + "\");\n" +
                "$m = gmthd($a, \"System.Collections.Specialized\", \"StringCollection\", \"Add\", \"p\");\n" +
                "PRINT($m, \"\\n\", gmthd($m, \"System.Collections.Specialized\", \"StringCollection\", \"Insert\", \"ip\"), \"\\n\");\n" +
                "PRINT(gmthd($a, \"System.Diagnostics\", \"Stopwatch\", \"Start\", \"\"), \"\\n\");\n" +
                "PRINT(gmthd($a, \"System\", \"NoSuchType\", \"X\", \"\"), \" \", loadassembly(\"missing.dll\"), \"\\n\");\n" +
                "PRINT(call(\"67894\", $a), \" \", $a, \"\\n\");\n";
            // gmthd accepts either the assembly or a method object it returned before, and prints
            // a found method with its full type and name. An unknown type and a missing assembly
            // file both give 0, and the last line prints 1 for the call and 0 for $a afterwards.
            Assert.Equal("[METHOD Object: System.Collections.Specialized.StringCollection.Add]\n" +
                "[METHOD Object: System.Collections.Specialized.StringCollection.Insert]\n" +
                "[METHOD Object: System.Diagnostics.Stopwatch.Start]\n0 0\n1 0\n", ScriptRunner.Run(script));
        }

        [Fact]
        public void SystemFunctionsSqrtSocketSendAndReadMem()
        {
            // sqrt keeps fractions and prints whole results without a decimal part.
            Assert.Equal("1.5 4\n", ScriptRunner.Run("PRINT(sqrt(2.25), \" \", sqrt(16), \"\\n\");"));
            Assert.Equal("OBJECT_NULL: _socketsendERESULTNOTOBJECT", ErrorOf("_socketsend(1, 2);"));
            Assert.Equal("FUNCTION_WRONG_PARAM_COUNT: _socketsendEONLY2PARAMSUPPORTED", ErrorOf("_socketsend(1);"));
            Assert.StartsWith("FUNCTION_WRONG_PARAM_COUNT: readmem", ErrorOf("readmem(1, 2);"));
        }

        [Fact]
        public void DllFunctionReportsBadCalls()
        {
            // The library, function name, return type and argument types must all come before any
            // value.
            Assert.Equal("FUNCTION_WRONG_PARAM_COUNT: dllfunction expected at least 4 Parameters",
                ErrorOf("dllfunction(\"libc.so.6\", \"abs\", \"i\");"));
            // Two argument type codes with only one value given is reported with this message.
            Assert.Equal("FUNCTION_WRONG_PARAM_COUNT: dllfunction (libc.so.6:abs) too many parameters",
                ErrorOf("dllfunction(\"libc.so.6\", \"abs\", \"i\", \"ii\", 1);"));
            Assert.StartsWith("FUNCTION_WRONG_PARAM_TYPE: dllfunction (libc.so.6:abs) expected a string output type",
                ErrorOf("dllfunction(\"libc.so.6\", \"abs\", \"x\", \"i\", 1);"));
            // An unknown argument type code is named in the message after Id=.
            Assert.StartsWith("FUNCTION_WRONG_PARAM_TYPE: dllfunction (libc.so.6:abs) had a techinical error Id=q",
                ErrorOf("dllfunction(\"libc.so.6\", \"abs\", \"i\", \"q\", 1);"));
            // A function or library that cannot be found still lets the call give 0, which PRINT
            // writes before the program prints its report.
            Assert.StartsWith("0\n\nERROR #FUNCTION_EXCEPTION",
                ScriptRunner.Run("PRINT(dllfunction(\"libc.so.6\", \"no_such_function\", \"i\", \"i\", 1), \"\\n\");"));
            Assert.StartsWith("0\n\nERROR #FUNCTION_EXCEPTION",
                ScriptRunner.Run("PRINT(dllfunction(\"libnone.so\", \"abs\", \"i\", \"i\", 1), \"\\n\");"));
        }

        [Fact]
        public void StructAndMemoryFunctionsReportBadArguments()
        {
            // Each layout mistake names its cause: an unknown type, an element without a bracketed
            // name, and a count expression that works out to zero.
            Assert.Contains("BAD_STRUCT_TYPE=bogus", ErrorOf("dllstructcreate(\"int [a]; bogus [b]\");"));
            Assert.Contains("BAD_FORMAT=", ErrorOf("dllstructcreate(\"int a\");"));
            Assert.Contains("Zero_or_Neg_Int", ErrorOf("dllstructcreate(\"char [s] 1-1\");"));
            // Definition names clash without regard to case, so "P" fails after "p".
            Assert.Equal("THROW: dllstructcreatedef cannot initialise structure 'p' because it already exists",
                ErrorOf("dllstructcreatedef(\"p\", \"int [x]\"); dllstructcreatedef(\"P\", \"int [y]\");"));
            Assert.Equal("OBJECT_NULL: DLLStructGetData: ELEMENT_MANIPULATION_FAILED zz ELEMENT_MANIPULATION_NOT_FOUND",
                ErrorOf("$s = dllstructcreate(\"int [a]\"); DLLStructGetData($s, \"zz\");"));
            // char [c] 4 has indexes 0 to 3, so index 4 is rejected, and for the single int a,
            // dllstructsetdata rejects index 0.
            Assert.StartsWith("FUNCTION_WRONG_PARAM_TYPE: DLLStructGetData: element 'c' accessed with index 4",
                ErrorOf("$s = dllstructcreate(\"char [c] 4\"); DLLStructGetData($s, \"c\", 4);"));
            Assert.Equal("FUNCTION_WRONG_PARAM_TYPE: dllstructsetdata: element 'a' index 0 is out of range.",
                ErrorOf("$s = dllstructcreate(\"int [a]\"); dllstructsetdata($s, \"a\", 1, 0);"));
            // A number where a structure is expected is reported as OBJECT_NULL, both here and by
            // _DLLStructGetSize below.
            Assert.Equal("OBJECT_NULL: dllstructsetdata wrong param type for first param.", ErrorOf("dllstructsetdata(5, \"a\", 1);"));
            Assert.Equal("OBJECT_NULL: DLLStructGetPtr: Object does not contain structure itemzzDLLStructGetPtr()",
                ErrorOf("$s = dllstructcreate(\"int [a]\"); DLLStructGetPtr($s, \"zz\");"));
            Assert.Equal("OBJECT_NULL: _DLLStructGetSize function requires a non-null DLLStruct", ErrorOf("_DLLStructGetSize(5);"));
            // An unknown name given to unset_dllstruct is reported in upper case.
            Assert.Equal("DLLSTRUCT_DEF_NOT_FOUND: DLLStruct definition 'NONE'not found.", ErrorOf("unset_dllstruct(\"none\");"));
            Assert.Equal("FUNCTION_WRONG_PARAM_TYPE: _PTRRead function does not support the type 'bogus'",
                ErrorOf("$m = alloc(4); _PTRRead($m, \"bogus\", 0);"));
            Assert.Equal("FUNCTION_WRONG_PARAM_COUNT: alloc recieved wrong number of arguments", ErrorOf("alloc();"));
            Assert.Equal("FUNCTION_WRONG_PARAM_COUNT: gmthd: has the wrong number of parameters", ErrorOf("gmthd(1);"));
            Assert.Equal("OBJECT_NULL: first parameter should be an assembly or method", ErrorOf("gmthd(1, \"a\", \"b\", \"c\", \"\");"));
            // The numbered call checks both the kind and the count of its arguments, reporting
            // each with a numeric detail.
            Assert.Equal("OBJECT_NULL: 20690", ErrorOf("call(\"67894\", 1);"));
            Assert.Equal("FUNCTION_WRONG_PARAM_COUNT: 678943051", ErrorOf("call(\"67894\");"));
            // stringToPtr rejects pool type 7 with a message naming the value.
            Assert.Equal("NONE: stringToPtrInvalid string pool type 7!", ErrorOf("stringToPtr(7, \"x\");"));
            Assert.Equal("FUNCTION_WRONG_PARAM_COUNT: stringToPtrstringToPtr", ErrorOf("stringToPtr(1);"));
        }
    }
}
