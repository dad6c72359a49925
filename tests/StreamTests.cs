using Xunit;

namespace Interpreter.Tests
{
    /// <summary>
    /// Streams, binary data and unpacking, hashing and encryption.
    /// </summary>
    public class StreamTests
    {
        [Fact]
        public void StreamsWriteSeekReadAndCompare()
        {
            // Writing a string is refused (0). StreamLen of a non-stream is -1. Seeking to -1 from
            // END on 3 bytes gives 2, and -1 from CURRENT then gives 1. StreamReadByte gives -1 at
            // the end of the stream. Compare is 1 only for equal contents, and is 0 with an empty
            // stream or a non-stream.
            Assert.Equal("103-1 0210 200 66-10 1000", ScriptRunner.Run(
                "$s = stream_create();\n" +
                "PRINT(streamwrite($s, binarycreate(3, 66)), streamwrite($s, \"x\"), StreamLen($s), StreamLen(\"x\"), \" \");\n" +
                "PRINT(streamseek($s, 0), streamseek($s, -1, \"END\"), streamseek($s, -1, \"CURRENT\"), streamseek($s, -9), \" \");\n" +
                "$r = streamread($s, 2);\n" +
                "PRINT(BinaryLen($r), BinaryLen(streamread($s, 10)), streamread(\"x\", 1), \" \");\n" +
                "streamseek($s, 2);\n" +
                "PRINT(StreamReadByte($s), StreamReadByte($s), StreamReadByte(\"x\"), \" \");\n" +
                "PRINT(streamcompare($s, stream_creatb(binarycreate(3, 66))), streamcompare($s, stream_creatb(binarycreate(3, 67))), imgcomp($s, stream_create()), imagecompare($s, \"x\"));\n"));
        }

        [Fact]
        public void StreamOverABinaryWritesIntoItAndReadUnpackFindsNoUnpacker()
        {
            // The stream writes into $b itself, so "BB" over "AAAA" gives "BBAA". The unpack
            // yields nothing but still moves POS from 2 to 3.
            Assert.Equal("1BBAA 0 [STREAM Object: LEN=4, POS=3] 0", ScriptRunner.Run(
                "$b = binarycreate(4, 65);\n$s = stream_creatb($b);\n" +
                "PRINT(streamwrite($s, binarycreate(2, 66)), funpack(\"A*\", $b), \" \", cfStreamReadUnpack($s, 1, \"C\"), \" \", $s, \" \", cfStreamReadUnpack(\"x\", 1, \"C\"));\n"));
        }

        [Fact]
        public void BinaryDataAndUnpacking()
        {
            // BinaryLen of a string is -1, and binarymid past the end or on a string gives 0. "S"
            // on "AB" reads 0x42 × 256 + 0x41 = 16961. An offset of 1 makes "C" read 66. "x" skips
            // the "-". "s*" on four 0x01 bytes gives 257 twice.
            Assert.Equal("[BINARY Object: 4] 40-1 2300 6565 16961 66 xyzw 257+257 Array[0]{0}0]", ScriptRunner.Run(
                "$b = binarycreate(4, 0x41);\n" +
                "PRINT($b, \" \", BinaryLen($b), BinaryLen(binarycreate(0)), BinaryLen(\"x\"), \" \");\n" +
                "PRINT(BinaryLen(binarymid($b, 1, 2)), BinaryLen(binarymid($b, 1)), binarymid($b, 3, 5), binarymid(\"abc\", 0), \" \");\n" +
                "$v = funpack(\"A3 x a\", \"xyz-w\");\n" +
                "PRINT(funpack(\"C*\", binarymid($b, 2), 1), \" \", funpack(\"S\", \"AB\"), \" \", funpack(\"C\", \"AB\", 0, 1), \" \", $v[0], $v[1], \" \");\n" +
                "$u = funpack(\"s*\", binarycreate(4, 1));\n" +
                "PRINT($u[0], \"+\", $u[1], \" \", funpack(\"i\", \"AB\"));\n"));
        }

        [Fact]
        public void HashingAndEncryptionRoundTrip()
        {
            // sha1 hashes only binaries; a string gives empty text. An empty string survives
            // encryption and decryption as empty.
            Assert.Equal("7e240de74fb1ed08fa08d38063f6a6a91462a815 [] 10 1 secret text |", ScriptRunner.Run(
                "PRINT(sha1(binarycreate(3, 97)), \" [\", sha1(\"abc\"), \"] \", hash(\"abc\") == hash(\"abc\"), hash(\"abc\") == hash(\"abd\"), \" \");\n" +
                "$e = EncryptString(\"secret text\", \"pw\");\n" +
                "PRINT($e != \"secret text\", \" \", DecryptString($e, \"pw\"), \" \", DecryptString(EncryptString(\"\", \"k\"), \"k\"), \"|\");\n"));
        }

        [Fact]
        public void WrongArgumentCountsAreReported()
        {
            foreach (string call in new[] { "streamread(1);", "StreamLen();", "binarymid(1);", "funpack(\"C\");", "sha1();", "EncryptString(\"a\");", "DecryptString(\"a\");", "stream_creatb();", "stream_create(1);", "cfStreamReadUnpack(1, 2);" })
                Assert.Contains("ERROR #FUNCTION_WRONG_PARAM_COUNT", ScriptRunner.Run(call));
            // stream_creatb takes only a binary.
            Assert.Contains("Detail:\nstream_creatb was passed a binary but it was type [STRING]\n", ScriptRunner.Run("stream_creatb(\"abc\");"));
        }
    }
}
