/*
 * Splits a fixed-width text file into grouped record events. Initialize reads the layout settings:
 * each record kind is named in allRecord and described by its own attribute as name, kind and
 * field widths, and masterRecord lists the kinds that start a new group. SetFile reads the file,
 * drops header, footer, empty and prefixed lines, and keeps the rest in dataLines. The splitter is
 * its own enumerator: MoveNext advances index, and reading Current consumes lines up to the next
 * master record. Current returns data, the file name and the record list as arguments for a
 * RecordEvent, and Close drops the lines so enumeration ends.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;


using DorsaNia.API;

namespace DorsaNia.Components
{
    internal class FixedFileToEventSplitter : IFileToEventSplitter
    {
        #region ATTRIBUTES
        /// <summary>
        /// Value of the 'data' setting, passed unchanged as the first item of every event's
        /// argument array.
        /// </summary>
        private string data;
        private string fileName;
        private GeneratorContext context;
        private Int32 headerLines;
        private Int32 footerLines;
        /// <summary>
        /// Position in dataLines of the line last read; -1 before the first MoveNext.
        /// </summary>
        private Int32 index;
        private Boolean ignoreEmptyLine;
        /// <summary>
        /// Lines starting with this text, compared case-insensitively, are skipped; a null or empty
        /// value disables the check.
        /// </summary>
        private string ignorePrefixLine;
        private string encodingName;
        private string lineSeparator;
        private Encoding encoding;
        /// <summary>
        /// Layouts tried in order against each line; they are sorted once at the end of Initialize.
        /// </summary>
        private List<RecordStructure> recordStructures;
        /// <summary>
        /// Data lines of the current file after filtering; null before SetFile, after Close, or
        /// when the file has no lines beyond the header and footer.
        /// </summary>
        private List<string> dataLines;
        #endregion

        #region METHODS

        public void Initialize(GeneratorContext context)
        {
            this.context = context;
            // These defaults apply when a setting is absent or empty; a numeric or boolean value
            // that is present but unparsable throws instead.
            this.headerLines = 0;
            this.footerLines = 0;
            this.ignoreEmptyLine = true;
            this.ignorePrefixLine = null;
            this.encodingName = null;
            this.lineSeparator = Environment.NewLine;

            string headerLinesString = this.context.Initialization.GetAttribute("headerLines");
            if (!String.IsNullOrEmpty(headerLinesString))
                if (Int32.TryParse(headerLinesString, out this.headerLines) == false)
                    throw new ArgumentOutOfRangeException("headerLines", "Parameter 'headerLines' must have integer value");

            string footerLinesString = this.context.Initialization.GetAttribute("footerLines");
            if (!String.IsNullOrEmpty(footerLinesString))
                if (Int32.TryParse(footerLinesString, out this.footerLines) == false)
                    throw new ArgumentOutOfRangeException("footerLines", "Parameter 'footerLines' must have integer value");

            string ignoreEmptyLineString = this.context.Initialization.GetAttribute("ignoreEmptyLine");
            if (!String.IsNullOrEmpty(ignoreEmptyLineString))
                if (Boolean.TryParse(ignoreEmptyLineString, out this.ignoreEmptyLine) == false)
                    throw new ArgumentOutOfRangeException("ignoreEmptyLine", "Parameter 'ignoreEmptyLine' must have boolean value");

            // Unlike the numeric settings, an empty prefix is stored as given, and SetFile then
            // ignores it.
            string ignorePrefixLineString = this.context.Initialization.GetAttribute("ignorePrefixLine");
            if (ignorePrefixLineString != null)
                this.ignorePrefixLine = ignorePrefixLineString;
            
            this.data = this.context.Initialization.GetAttribute("data");
            string encodingNameString = this.context.Initialization.GetAttribute("encoding");
            if (encodingNameString != null)
                this.encodingName = encodingNameString;
            // Without an encoding name the platform default encoding is used; an unknown name
            // makes GetEncoding throw.
            if (!String.IsNullOrEmpty(this.encodingName))
                this.encoding = System.Text.Encoding.GetEncoding(this.encodingName);
            else
                this.encoding = System.Text.Encoding.Default;

            string lineSeparatorString = this.context.Initialization.GetAttribute("lineSeparator");
            if (!String.IsNullOrEmpty(lineSeparatorString))
                this.lineSeparator = lineSeparatorString;

            this.recordStructures = new List<RecordStructure>();
            List<string> allRecords = new List<string>();
            List<string> masterRecords = new List<string>();

            string masterRecordString = this.context.Initialization.GetAttribute("masterRecord");
            if(string.IsNullOrEmpty(masterRecordString))
                throw new ArgumentOutOfRangeException("masterRecord", "Parameter 'masterRecord' must have a value");
            // Names are split on commas without trimming, so "A, B" yields " B", which does not
            // match an allRecord entry "B".
            masterRecords.AddRange(masterRecordString.Split(','));

            string allRecordString = this.context.Initialization.GetAttribute("allRecord");
            if(string.IsNullOrEmpty(allRecordString))
                throw new ArgumentOutOfRangeException("allRecord", "Parameter 'allRecord' must have a value");
            allRecords.AddRange(allRecordString.Split(','));

            // Each name in allRecord is also the name of the attribute that holds that record's
            // layout. For example, "H,PHD,2,10,8" describes a record named H that is recognized by
            // the prefix "HD" and has fields of 2, 10 and 8 characters.
            foreach(string record in allRecords)
            {
                RecordStructure rs = new RecordStructure();
                string recordString = this.context.Initialization.GetAttribute(record);
                if (string.IsNullOrEmpty(recordString))
                    throw new ArgumentOutOfRangeException(record, "Parameter '" + record + "' must have a value");
                List<string> decomposedRecord = new List<string>();
                decomposedRecord.AddRange(recordString.Split(','));
                if (decomposedRecord.Count < 3)
                    throw new ArgumentOutOfRangeException(record, "Parameter '" + record + "' is incorect, must have <name>,<kind>,<field length>");
                rs.Name = decomposedRecord[0];
                // Membership is tested on the attribute name taken from allRecord, not on the
                // layout's own name field.
                if(masterRecords.Contains(record))
                    rs.MasterRecord = true;
                else
                    rs.MasterRecord = false;
                // A kind starting with 'P' marks a record recognized by the text that follows the
                // P. Any other kind, including an empty one, means the record is recognized by its
                // exact line length.
                if ((!string.IsNullOrEmpty(decomposedRecord[1])) && (decomposedRecord[1][0] == 'P'))
                {
                    rs.Prefixed = true;
                    rs.PrefixIdentification = decomposedRecord[1].Substring(1);
                }
                else
                {
                    rs.Prefixed = false;
                }
                // Every item from the third on is a field width; a non-numeric width makes
                // Convert.ToInt32 throw.
                for (Int32 i = 2; i < decomposedRecord.Count; i++)
                    rs.FieldsLength.Add(Convert.ToInt32(decomposedRecord[i]));
                this.recordStructures.Add(rs);
            }
            // The sort decides which layout wins when several could match a line, because Current
            // takes the first match.
            this.recordStructures.Sort(RecordStructure.RecordStructureComparison);
        }

        public void SetFile(string fileName, string fileContent)
        {
            // Content passed in memory is rejected; only the path overload reads data.
            throw new NotSupportedException("FixedFileToEventSplitter can only read from a file");
        }

        public void SetFile(string fileName)
        {
            string[] splittedFile;

            // State is reset before reading, so a failed read leaves no lines from a previous
            // file.
            this.index = -1;
            this.dataLines = null;
            
            String[] _separator = { this.lineSeparator };
            this.fileName = fileName;
            // The true argument lets a byte order mark in the file override the configured
            // encoding.
            using (System.IO.StreamReader sr = new System.IO.StreamReader(fileName, this.encoding, true))
            {
                // StringSplitOptions.None keeps empty pieces, so text ending with the separator
                // yields a final empty piece. For A, then B, then a separator, the pieces are A, B
                // and "", and footerLines = 1 removes the "" rather than B.
                splittedFile = sr.ReadToEnd().Split(_separator, StringSplitOptions.None);
                sr.Close();
            }

            // A file with no more pieces than header plus footer lines leaves dataLines null, so
            // MoreEvent is false and no events are produced.
            if (splittedFile.Length > this.headerLines + this.footerLines)
            {
                this.dataLines = new List<string>(splittedFile.Length - this.headerLines - this.footerLines);
                for (int i = this.headerLines; i < splittedFile.Length - this.footerLines; i++)
                {
                    // Lines holding only whitespace count as empty here; the check runs only when
                    // ignoreEmptyLine is true.
                    if (this.ignoreEmptyLine && (string.IsNullOrEmpty(splittedFile[i].Trim())))
                        continue;
                    if ((!string.IsNullOrEmpty(this.ignorePrefixLine)) && (splittedFile[i].StartsWith(this.ignorePrefixLine, StringComparison.CurrentCultureIgnoreCase)))
                        continue;
                    this.dataLines.Add(splittedFile[i]);
                }
            }
        }

        public void Close()
        {
            this.dataLines = null;
        }

        private Boolean MoreEvent
        {
            get
            {
                // True while at least one line remains after index: with 3 lines, index -1, 0 and
                // 1 allow another MoveNext, but index 2 does not.
                if ((this.dataLines == null) || (this.index >= (this.dataLines.Count) - 1))
                    return false;
                else
                    return true;
            }
        }

        public bool CanReadFile
        {
            get { return true; }
        }

        public Type EventType
        {
            get { return typeof(RecordEvent); }
        }

        /// <summary>
        /// Cuts the line into consecutive fixed-width slices numbered from 0. A short line gives a
        /// partial last slice and empty strings after it: "ABCDE" with widths 2, 2, 3, 3 gives AB,
        /// CD, E and "".
        /// </summary>
        private List<Field> ExtractColumns(string line, RecordStructure rs)
        {
            int i;
            string value;
            List<Field> columns = new List<Field>();

            // An empty line yields no fields at all, rather than one empty field per width.
            if (String.IsNullOrEmpty(line))
                return columns;
            
            i = 0;
            int currentField = 0;
            columns = new List<Field>();
            foreach (int fieldLength in rs.FieldsLength)
            {
                if (line.Length >= (i + fieldLength))
                    value = line.Substring(i, fieldLength);
                else if (line.Length > i)
                    value = line.Substring(i);
                else
                    value = "";
                columns.Add(new Field(value, currentField));
                i = i + fieldLength;
                currentField++;
            }
            
            return columns;
        }

        #region IEnumerable Members

        /// <summary>
        /// Returns the splitter itself, so every enumeration shares the same index.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            return this;
        }

        #endregion

        #region IEnumerator Members

        /// <summary>
        /// Reading Current has side effects: it moves index forward through MoveNext and returns
        /// one group, so it should be read once per successful MoveNext.
        /// </summary>
        public object Current
        {
            get
            {
                bool goodRecordStructure;
                string line;
                List<Field> fields;
                List<Record> records = new List<Record>();
                
                // Starts at the line MoveNext just selected and keeps consuming lines; each line
                // is matched against the layouts in sorted order, and the first fit wins.
                do
                {
                    line = this.dataLines[this.index];
                    goodRecordStructure = false;
                    foreach (RecordStructure rs in this.recordStructures)
                    {
                        if (rs.Prefixed)
                        {
                            // String.Compare here is case-sensitive and uses the current culture.
                            if ((line.Length < rs.PrefixIdentification.Length) || (string.Compare(rs.PrefixIdentification, line.Substring(0, rs.PrefixIdentification.Length)) != 0))
                                continue;
                            // A master record found after other records have been collected closes
                            // the group. Stepping index back makes the caller's next MoveNext land
                            // on this master line, so that line opens the following group.
                            if ((rs.MasterRecord) && (records.Count > 0))
                            {
                                this.index --;
                                return new object[] { this.data, this.fileName, records};
                            }
                            fields = ExtractColumns(line, rs);
                            records.Add(new Record(fields));
                            goodRecordStructure = true;
                            break;
                        }
                        else
                        {
                            // A non-prefixed layout matches only lines whose length equals
                            // RecordLength exactly.
                            if (line.Length == rs.RecordLength)
                            {
                                if ((rs.MasterRecord) && (records.Count > 0))
                                {
                                    this.index--;
                                    return new object[] { this.data, this.fileName, records };
                                }
                                fields = ExtractColumns(line, rs);
                                records.Add(new Record(fields));
                                goodRecordStructure = true;
                                break;
                            }
                        }
                    }
                    // A line that fits no layout is logged and skipped without ending the group.
                    if (!goodRecordStructure)
                        this.context.Logger.Write(LoggerLevel.Error, "Unable to analyse line in file " + this.fileName + " : " + line);
                } while (this.MoveNext());

                // Reaching the end of the lines returns the last group; null is returned only when
                // no line in the remaining range matched.
                if (records.Count > 0)
                    return new object[] { this.data, this.fileName, records };
                else
                    return null;
            }
        }

        /// <summary>
        /// Current also calls this to advance, so once Current has consumed every line, the
        /// caller's next MoveNext returns false and its loop ends.
        /// </summary>
        public bool MoveNext()
        {
            if (this.MoreEvent)
            {
                this.index++;
                return true;
            }
            else
            {
                return false;
            }
        }

        public void Reset()
        {
            // Moves back to before the first line; dataLines is kept, so the same file can be
            // enumerated again.
            this.index = -1;
        }

        #endregion

        #endregion
    }
}
