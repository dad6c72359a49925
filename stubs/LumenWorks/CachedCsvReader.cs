// Stands in for LumenWorks.Framework.IO.Csv: only the members that the CSV function calls, handing
// the parsing on to CsvHelper.
using System;
using System.Globalization;
using System.IO;
using CsvHelper;
using CsvHelper.Configuration;

namespace LumenWorks.Framework.IO.Csv
{
    public enum MissingFieldAction
    {
        ParseError,
        ReplaceByEmpty,
        ReplaceByNull
    }

    [Flags]
    public enum ValueTrimmingOptions
    {
        None = 0,
        UnquotedOnly = 1,
        QuotedOnly = 2,
        All = UnquotedOnly | QuotedOnly
    }

    /// <summary>
    /// Reads records one by one; the number of fields is that of the first record. A shorter record
    /// is filled as MissingFieldAction says, a longer one throws.
    /// </summary>
    public class CachedCsvReader : IDisposable
    {
        /// <summary>
        /// Records are read forward only and none are kept. LumenWorks' CachedCsvReader caches
        /// records so they can be read again.
        /// </summary>
        private readonly CsvParser parser;
        private readonly bool hasHeaders;
        private string[] firstRecord;
        private string[] record;
        private bool initialized;
        private int fieldCount;

        public MissingFieldAction MissingFieldAction { get; set; }

        public CachedCsvReader(TextReader reader, bool hasHeaders, char delimiter, char quote, char escape, char comment, ValueTrimmingOptions trimmingOptions)
        {
            CsvConfiguration config = new CsvConfiguration(CultureInfo.InvariantCulture)
            {
                Delimiter = delimiter.ToString(),
                Quote = quote,
                Escape = escape,
                Comment = comment,
                AllowComments = true,
                IgnoreBlankLines = true,
                HasHeaderRecord = hasHeaders,
                TrimOptions = (trimmingOptions & ValueTrimmingOptions.UnquotedOnly) != 0 ? TrimOptions.Trim : TrimOptions.None,
                BadDataFound = null
            };
            if ((trimmingOptions & ValueTrimmingOptions.QuotedOnly) != 0)
                config.TrimOptions |= TrimOptions.InsideQuotes;
            this.hasHeaders = hasHeaders;
            parser = new CsvParser(reader, config);
            MissingFieldAction = MissingFieldAction.ParseError;
        }

        private void EnsureInitialized()
        {
            if (initialized)
                return;
            initialized = true;
            if (parser.Read())
            {
                firstRecord = parser.Record;
                fieldCount = firstRecord.Length;
                if (hasHeaders)
                    firstRecord = null;
            }
        }

        public int FieldCount
        {
            get { EnsureInitialized(); return fieldCount; }
        }

        public bool ReadNextRecord()
        {
            EnsureInitialized();
            string[] fields;
            if (firstRecord != null)
            {
                fields = firstRecord;
                firstRecord = null;
            }
            else if (fieldCount > 0 && parser.Read())
                fields = parser.Record;
            else
            {
                record = null;
                return false;
            }
            // This stub throws InvalidDataException. LumenWorks throws MalformedCsvException for
            // extra fields and MissingFieldCsvException for missing ones.
            if (fields.Length > fieldCount)
                throw new InvalidDataException("The record has more fields than the first record.");
            if (fields.Length < fieldCount)
            {
                if (MissingFieldAction == MissingFieldAction.ParseError)
                    throw new InvalidDataException("The record has fewer fields than the first record.");
                string[] filled = new string[fieldCount];
                for (int i = 0; i < fieldCount; i++)
                    filled[i] = i < fields.Length ? fields[i] : (MissingFieldAction == MissingFieldAction.ReplaceByEmpty ? "" : null);
                fields = filled;
            }
            record = fields;
            return true;
        }

        public string this[int field]
        {
            get
            {
                if (record == null || field < 0 || field >= fieldCount)
                    throw new ArgumentOutOfRangeException("field");
                return record[field];
            }
        }

        public void Dispose()
        {
            parser.Dispose();
        }
    }
}
