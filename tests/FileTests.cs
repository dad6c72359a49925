/*
 * Tests of the interpreter's file, directory, path, binary and CSV functions, each running a
 * script through ScriptRunner.Run and comparing what it prints. Run gives every test a fresh temp
 * folder, lets an optional prepare callback seed files there, sets the script variable $d to that
 * folder and puts "<d>" in place of the folder path in the output, so expectations don't depend on
 * where the temp folder is. The folder is deleted afterwards, even when the script or the runner
 * throws.
 */
using System;
using System.IO;
using Xunit;

namespace Interpreter.Tests
{
    /// <summary>
    /// File, directory and path functions, each run on files in a fresh temp folder.
    /// </summary>
    public class FileTests
    {
        private static string Run(string script, Action<string> prepare = null)
        {
            // The "N" format gives 32 hex digits without hyphens, so each call gets its own
            // folder.
            string dir = Path.Combine(Path.GetTempPath(), "files-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                if (prepare != null) prepare(dir);
                // The path goes inside a double-quoted script string, where a backslash starts an
                // escape (as "\\n" does below), so it is written with forward slashes; the output
                // is matched in that same form.
                return ScriptRunner.Run("$d = \"" + dir.Replace("\\", "/") + "\";\n" + script).Replace(dir.Replace("\\", "/"), "<d>");
            }
            finally
            {
                // Recursive, so files and folders the script created are removed too.
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void FileWriteSeekReadAndHash()
        {
            // Trace: fwrite prints 11 for "hello\nworld" (5 + 1 + 5 characters); seeking 5 back
            // from "end" lands on "world"; after "!" is written at the end, 3 back from "current"
            // reads "ld!"; a negative offset with no origin prints 0, and hashing a missing file
            // prints nothing.
            Assert.Equal("11[hello]1[world]11[ld!]0 1202b045005e5d7445c5bb7dd010cdf7f1ca575f []", Run(
                "$f = fileopen($d . \"/a.txt\", \"NEW\");\n" +
                "PRINT(fwrite($f, \"hello\\nworld\"), fileseek($f, 0), \"[\", FileRead($f, 5), \"]\");\n" +
                "PRINT(fileseek($f, -5, \"end\"), \"[\", FileRead($f), \"]\");\n" +
                "PRINT(fwrite($f, \"!\"), fileseek($f, -3, \"current\"), \"[\", FileRead($f), \"]\");\n" +
                "PRINT(fileseek($f, -1), \" \", filesha1($d . \"/a.txt\"), \" [\", filesha1($d . \"/none.txt\"), \"]\");\n"));
        }

        [Fact]
        public void BinaryDataIsAppendedToFiles()
        {
            // Binary objects append and print 1, a plain text value is refused with 0; in "APPEND"
            // mode new.bin is created, and the one-byte objects 66 and 67 read back as "BC".
            Assert.Equal("101 200200 111BC", Run(
                "$g = fileopen($d . \"/c.bin\", \"D\");\n" +
                "PRINT(FileAppendBinary($g, binarycreate(2, 200)), FileAppendBinary($g, \"text\"), fileseek($g, 0));\n" +
                "PRINT(\" \", funpack(\"C*\", FileRead($g), 1));\n" +
                "$h = fileopen($d . \"/new.bin\", \"APPEND\");\n" +
                "PRINT(\" \", FileAppendBinary($h, binarycreate(1, 66)), FileAppendBinary($h, binarycreate(1, 67)), fileseek($h, 0), FileRead($h));\n",
                dir => File.WriteAllText(Path.Combine(dir, "c.bin"), "old")));
        }

        [Fact]
        public void BinaryFilesAreWrittenLoadedAndClosed()
        {
            // The text write is refused (the third digit of "110"), so w.bin holds three bytes,
            // printed as "[BINARY Object: 3]" and unpacked as "AAB"; a missing file prints 0.
            Assert.Equal("110 1 AAB [BINARY Object: 3] hello 00 1200200", Run(
                "$f = fileopen($d . \"/w.bin\", \"NEW\");\n" +
                "PRINT(FileWriteBinary($f, binarycreate(2, 65)), FileWriteBinary($f, binarycreate(1, 66)), FileWriteBinary($f, \"text\"), \" \", call(\"67875\", $f), \" \");\n" +
                "$b = call(\"68055\", $d . \"/w.bin\");\n" +
                "PRINT(funpack(\"A*\", $b), \" \", $b, \" \", funpack(\"A*\", call(\"68055\", $d . \"/z.gz\", 1)), \" \");\n" +
                "PRINT(call(\"68055\", $d . \"/w.bin\", 1), call(\"68055\", $d . \"/none.bin\"));\n" +
                "PRINT(\" \", call(\"42348\", $d . \"/s.bin\", binarycreate(2, 200)), funpack(\"C*\", call(\"68055\", $d . \"/s.bin\"), 1));\n",
                dir =>
                {
                    // Compressed input for the load call that passes 1 as its second argument.
                    using (var z = new System.IO.Compression.GZipStream(File.Create(Path.Combine(dir, "z.gz")), System.IO.Compression.CompressionMode.Compress))
                        z.Write(new byte[] { 5, 0, 0, 0, 104, 101, 108, 108, 111 }, 0, 9);
                }));
        }

        [Fact]
        public void CsvTextIsSplitIntoRows()
        {
            // Expected: spaces around fields are trimmed, a quoted field keeps its comma, a
            // doubled quote becomes one, the "#" line is skipped and the short row "3" is padded
            // to the first row's three fields; delimiter, quote and comment characters can be
            // given as the second to fourth arguments.
            Assert.Equal("[a|b|c|][1|2|x,y|][3|||][q\"t|5|6|] [a|b;c|][1|2|] [a|b|][1|2|] 0[] a,b", Run(@"
Function rows($c) { $t = ''; Foreach($c as $r) { $t = $t . '['; Foreach($r as $v) { $t = $t . $v . '|'; } $t = $t . ']'; } Return $t; }
PRINT(rows(CSV(""a,b,c\n1, 2 ,\""x,y\""\n# note\n3\n\""q\""\""t\"",5,6"")), ' ');
PRINT(rows(CSV(""a;'b;c'\n1;2"", ';', ""'"")), ' ', rows(CSV(""a|b\n!x\n1|2"", '|', '""', '!')), ' ');
PRINT(UBound(CSV(""a,b\n1,2,3"")), '[', CSV(''), ']');
PRINT(' ', join(call('42365', 'a;b', ';'), ','));
"));
        }

        [Fact]
        public void CopyDirectoriesAndPaths()
        {
            string output = Run(
                "PRINT(filecopy($d . \"/a.txt\", $d . \"/sub/b.txt\"), filecopy($d . \"/none.txt\", $d . \"/c.txt\"), \" \");\n" +
                "PRINT(direxists($d . \"/sub\"), direxists($d . \"/none\"), \" \");\n" +
                "PRINT(RMDir($d . \"/sub\"), direxists($d . \"/sub\"), RMDir($d . \"/sub\", 1), direxists($d . \"/sub\"), \" \");\n" +
                "PRINT(getDirectoryName($d . \"/sub/b.txt\"), \" \", getpathroot(\"/x/y\"), \"[\", getpathroot(\"x/y\"), \"] \");\n" +
                "PRINT(filename(\"x/../y.txt\"), \" \", GetFullPath(\"/a/./b/../c\"), IsPathRooted(\"/x\"), IsPathRooted(\"x/y\"));\n",
                dir => { File.WriteAllText(Path.Combine(dir, "a.txt"), "a"); Directory.CreateDirectory(Path.Combine(dir, "sub")); });
            // RMDir without the flag leaves the non-empty "sub" ("01"), with 1 it removes it
            // ("10"); a relative path has an empty root.
            Assert.Equal("10 10 0110 <d>/sub /[] " + Path.GetFullPath(Path.Combine(Path.GetTempPath(), "y.txt")) + " /a/c10", output);
        }

        [Fact]
        public void FileTimes()
        {
            string local = "", created = "";
            string output = Run(
                "PRINT(FileWriteTime($d . \"/a.txt\", 1), \" \", FileWriteTime($d . \"/a.txt\"), \" \", FileWriteTime($d . \"/none.txt\"), \" \");\n" +
                "PRINT(FileAccessTime($d . \"/a.txt\"), \" \", FileAccessTime($d . \"/none.txt\"), \" \", FileCreationTime($d . \"/a.txt\"), \" \", FileCreationTime($d . \"/none.txt\"), \" [\", FileCreationTime($d . \"/a.txt\", 40000.5), \"]\");\n",
                dir =>
                {
                    string file = Path.Combine(dir, "a.txt");
                    File.WriteAllText(file, "a");
                    File.SetLastWriteTimeUtc(file, new DateTime(2020, 1, 2, 12, 0, 0, DateTimeKind.Utc));
                    local = File.GetLastWriteTime(file).ToOADate().ToString();
                    created = File.GetCreationTime(file).ToOADate().ToString();
                });
            // Every time function prints 0 for a missing file, and setting a creation time prints
            // nothing.
            Assert.Equal("43832.5 " + local + " 0 43832.5 0 " + created + " 0 []", output);
        }

        [Fact]
        public void MistakesInFileCallsAreReported()
        {
            Assert.Contains("ERROR #FILE_NOT_FOUND", Run("fileopen($d . \"/none.txt\", \"R\");"));
            Assert.Contains("ERROR #FUNCTION_WRONG_PARAM_COUNT", Run("filecopy($d);"));
            Assert.Contains("ERROR #OBJECT_NULL", Run("FileRead(\"not a file\");"));
            // A file that can't be created prints 0 instead of reporting an error.
            Assert.Equal("0", Run("PRINT(fileopen($d . \"/none/x.txt\", \"NEW\"));"));
            // Closing a file that is already closed, or writing to it, is reported with a detail
            // line.
            string closed = "$f = fileopen($d . \"/a\", \"NEW\"); call(\"67875\", $f);";
            Assert.Contains("Detail:\n678754572\n", Run(closed + "call(\"67875\", $f);"));
            Assert.Contains("Detail:\nAttempted to call FileWriteBinary but the file is CLOSED!\n", Run(closed + "FileWriteBinary($f, binarycreate(1, 65));"));
            Assert.Contains("Detail:\n6787549418\n", Run("call(\"67875\", \"x\");"));
            Assert.Contains("ERROR #FUNCTION_WRONG_PARAM_COUNT", Run("CSV();"));
        }
    }
}
