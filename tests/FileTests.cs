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
            string dir = Path.Combine(Path.GetTempPath(), "files-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                if (prepare != null) prepare(dir);
                return ScriptRunner.Run("$d = \"" + dir.Replace("\\", "/") + "\";\n" + script).Replace(dir.Replace("\\", "/"), "<d>");
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void FileWriteSeekReadAndHash()
        {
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
            Assert.Equal("101 200200 111BC", Run(
                "$g = fileopen($d . \"/c.bin\", \"D\");\n" +
                "PRINT(FileAppendBinary($g, binarycreate(2, 200)), FileAppendBinary($g, \"text\"), fileseek($g, 0));\n" +
                "PRINT(\" \", funpack(\"C*\", FileRead($g), 1));\n" +
                "$h = fileopen($d . \"/new.bin\", \"APPEND\");\n" +
                "PRINT(\" \", FileAppendBinary($h, binarycreate(1, 66)), FileAppendBinary($h, binarycreate(1, 67)), fileseek($h, 0), FileRead($h));\n",
                dir => File.WriteAllText(Path.Combine(dir, "c.bin"), "old")));
        }

        [Fact]
        public void CopyDirectoriesAndPaths()
        {
            string output = Run(
                "PRINT(filecopy($d . \"/a.txt\", $d . \"/sub/b.txt\"), filecopy($d . \"/none.txt\", $d . \"/c.txt\"), \" \");\n" +
                "PRINT(direxists($d . \"/sub\"), direxists($d . \"/none\"), \" \");\n" +
                "PRINT(RMDir($d . \"/sub\"), direxists($d . \"/sub\"), RMDir($d . \"/sub\", 1), direxists($d . \"/sub\"), \" \");\n" +
                "PRINT(getDirectoryName($d . \"/sub/b.txt\"), \" \", getpathroot(\"/x/y\"), \"[\", getpathroot(\"x/y\"), \"] \");\n" +
                "PRINT(filename(\"x/../y.txt\"));\n",
                dir => { File.WriteAllText(Path.Combine(dir, "a.txt"), "a"); Directory.CreateDirectory(Path.Combine(dir, "sub")); });
            Assert.Equal("10 10 0110 <d>/sub /[] " + Path.GetFullPath(Path.Combine(Path.GetTempPath(), "y.txt")), output);
        }

        [Fact]
        public void FileTimes()
        {
            string local = "";
            string output = Run(
                "PRINT(FileWriteTime($d . \"/a.txt\", 1), \" \", FileWriteTime($d . \"/a.txt\"), \" \", FileWriteTime($d . \"/none.txt\"), \" \");\n" +
                "PRINT(FileAccessTime($d . \"/a.txt\"), \" \", FileAccessTime($d . \"/none.txt\"));\n",
                dir =>
                {
                    string file = Path.Combine(dir, "a.txt");
                    File.WriteAllText(file, "a");
                    File.SetLastWriteTimeUtc(file, new DateTime(2020, 1, 2, 12, 0, 0, DateTimeKind.Utc));
                    local = File.GetLastWriteTime(file).ToOADate().ToString();
                });
            Assert.Equal("43832.5 " + local + " 0 [CLASS DateTime]] 0", output);
        }

        [Fact]
        public void MistakesInFileCallsAreReported()
        {
            Assert.Contains("ERROR #FILE_NOT_FOUND", Run("fileopen($d . \"/none.txt\", \"R\");"));
            Assert.Contains("ERROR #FUNCTION_WRONG_PARAM_COUNT", Run("filecopy($d);"));
            Assert.Contains("ERROR #OBJECT_NULL", Run("FileRead(\"not a file\");"));
            Assert.Equal("0", Run("PRINT(fileopen($d . \"/none/x.txt\", \"NEW\"));"));
        }
    }
}
