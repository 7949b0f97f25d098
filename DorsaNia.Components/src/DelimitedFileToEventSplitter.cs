/*
 * Splits a delimited text file into one record event per data line. Initialize reads the settings
 * from the generator context once. SetFile then reads the whole file, keeps the column-name line
 * if one is configured, and collects the data lines between header and footer. The splitter then
 * enumerates itself, and each read of Current parses one line into fields named from the header.
 * The state of the file being split lives in the instance fields, so SetFile must come before
 * enumeration and only one file can be split at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

using DorsaNia.API;

namespace DorsaNia.Components {

    /// <summary>
    /// Acts as its own enumerator: GetEnumerator returns this instance, so every foreach over it
    /// shares the position in index. Only SetFile or Reset moves that position back.
    /// </summary>
    public class DelimitedFileToEventSplitter : IFileToEventSplitter, IEnumerable, IEnumerator {

        #region variables privées
        private string data;
        private string fileName;

        private GeneratorContext context;

        /// <summary>
        /// headerLines counts the lines skipped at the top. headerLineWithColumnsName is a 1-based
        /// line number inside them, with 0 meaning no column names. footerLines counts the lines
        /// skipped at the end.
        /// </summary>
        private int headerLines;
        private int headerLineWithColumnsName;
        private int footerLines;

        /// <summary>
        /// Position of the current data line; it is -1 before the first MoveNext.
        /// </summary>
        private int index;

        private bool ignoreEmptyLine;
        private string ignorePrefixLine;
        private string encodingName;
        private string lineSeparator;
        private string columnSeparator;
        private string columnEnclosure;
        private string escape;

        private Encoding encoding;
        private string header;
        /// <summary>
        /// Column names from the header line, by column position. It is null when there is no
        /// header line, and fields then carry no name.
        /// </summary>
        private List<string> headerRecord;
        /// <summary>
        /// Data lines left after skipping header, footer, empty and prefixed lines. It stays null
        /// when the file has no more lines than header and footer together, so enumeration yields
        /// nothing.
        /// </summary>
        private List<string> dataLines;

        #endregion


        /// <summary>
        /// Starts from defaults (tab between columns, platform line break, no enclosure or escape,
        /// empty lines ignored) and overrides each one with its setting when that setting is
        /// present. A numeric or boolean setting that is missing or empty keeps its default, but a
        /// non-empty value that fails to parse throws ArgumentOutOfRangeException.
        /// </summary>
        public void Initialize(GeneratorContext context) {
            string value;

            this.context = context;

            headerLines = 0;
            headerLineWithColumnsName = 0;
            footerLines = 0;

            ignoreEmptyLine = true;
            ignorePrefixLine = null;

            encodingName = null;
            lineSeparator = Environment.NewLine;
            columnSeparator = "\t";
            columnEnclosure = "";
            escape = "";

            dataLines = null;

            value = this.context.Initialization.GetAttribute("headerLines");
            if (!string.IsNullOrEmpty(value) && !Int32.TryParse(value, out headerLines)) throw new ArgumentOutOfRangeException("headerLines", "Parameter 'headerLines' must have integer value");

            value = this.context.Initialization.GetAttribute("headerLineWithColumnsName");
            if (!string.IsNullOrEmpty(value) && !Int32.TryParse(value, out headerLineWithColumnsName)) throw new ArgumentOutOfRangeException("headerLineWithColumnsName", "Parameter 'headerLineWithColumnsName' must have integer value");

            value = this.context.Initialization.GetAttribute("footerLines");
            if (!string.IsNullOrEmpty(value) && !Int32.TryParse(value, out footerLines)) throw new ArgumentOutOfRangeException("footerLines", "Parameter 'footerLines' must have integer value");
            
            value = this.context.Initialization.GetAttribute("ignoreEmptyLine");
            if (!string.IsNullOrEmpty(value) && !Boolean.TryParse(value, out ignoreEmptyLine)) throw new ArgumentOutOfRangeException("ignoreEmptyLine", "Parameter 'ignoreEmptyLine' must have boolean value");

            value = this.context.Initialization.GetAttribute("ignorePrefixLine");
            if (value != null) ignorePrefixLine = value;

            data = this.context.Initialization.GetAttribute("data");

            // A missing or empty encoding falls back to Encoding.Default; a name
            // Encoding.GetEncoding does not know makes it throw.
            value = this.context.Initialization.GetAttribute("encoding");
            if (value != null) encodingName = value;
            if(!string.IsNullOrEmpty(encodingName)) {
                encoding = Encoding.GetEncoding(encodingName);
            } else {
                encoding = Encoding.Default;
            }

            // Separator, enclosure and escape settings replace their defaults whenever present,
            // even when empty, unlike the numeric settings above, which ignore empty values.
            value = this.context.Initialization.GetAttribute("lineSeparator");
            if(value != null) lineSeparator = value;

            value = this.context.Initialization.GetAttribute("columnSeparator");
            if (value != null) columnSeparator = value;

            value = this.context.Initialization.GetAttribute("columnEnclosure");
            if (value != null) columnEnclosure = value;

            value = this.context.Initialization.GetAttribute("escape");
            if (value != null) escape = value;

            this.context.Logger.Write(LoggerLevel.Information, "DelimitedFileToEventSplitter : headerLines=" + this.headerLines.ToString() +
                " headerLineWithColumnsName=" + this.headerLineWithColumnsName.ToString() +
                " footerLines=" + this.footerLines.ToString() +
                " ignoreEmptyLine=" + this.ignoreEmptyLine.ToString() +
                " ignorePrefixLine=" + this.ignorePrefixLine +
                " data=" + this.data +
                " encoding=" + this.encodingName +
                " lineSeparator=" + this.lineSeparator +
                " columnSeparator=" + this.columnSeparator +
                " columnEnclosure=" + this.columnEnclosure +
                " escape=" + this.escape +
                " ");
        }


        public void SetFile(string fileName, string fileContent) {
            throw new NotSupportedException("DelimitedFileToEventSplitter reads the file itself");
        }

 
        public void SetFile(string fileName) {
            string[] lines;

            // Clearing the lines and setting the position to -1 before loading means a new file
            // always restarts enumeration at its first data line.
            dataLines = null;
            index = -1;

            string[] separator = new string[1];
            separator[0] = lineSeparator;
            

            this.fileName = fileName;
            // The true argument lets a byte order mark in the file override the configured
            // encoding.
            using(StreamReader reader = new StreamReader(fileName, encoding, true)) {
                // StringSplitOptions.None keeps empty entries, so a file that ends with the
                // separator gives a last empty line, which ignoreEmptyLine or footerLines must
                // absorb.
                lines = reader.ReadToEnd().Split(separator, StringSplitOptions.None);
                reader.Close();
            }

            // The column-name line is used only when it lies within both the header lines and the
            // file. With headerLines=2 and headerLineWithColumnsName=2, the names come from
            // lines[1].
            if (this.headerLineWithColumnsName > 0 && this.headerLineWithColumnsName <= this.headerLines && this.headerLineWithColumnsName <= lines.Length) {
                this.header = lines[this.headerLineWithColumnsName - 1];
                List<Field> fields = this.ExtractColumns(this.header);
                this.headerRecord = new List<string>(fields.Count);
                foreach (Field f in fields) this.headerRecord.Add(f.Value);
            }
            else {
                this.header = null;
                this.headerRecord = null;
            }

            // Keeps the lines from index headerLines up to, but not including, Length-footerLines.
            // For example, 10 lines with headerLines=2 and footerLines=1 leave lines[2] to
            // lines[8], seven candidates.
            if (lines.Length > this.headerLines + this.footerLines) {
                this.dataLines = new List<string>(lines.Length - this.headerLines - this.footerLines);
                for (int i = this.headerLines; i < lines.Length - this.footerLines; i++) {
                    // The empty-line test uses the trimmed line, so whitespace-only lines count as
                    // empty. The prefix test below uses the untrimmed line and ignores case.
                    if (this.ignoreEmptyLine && string.IsNullOrEmpty(lines[i].Trim())) continue;

                    if (!string.IsNullOrEmpty(this.ignorePrefixLine) && lines[i].StartsWith(this.ignorePrefixLine, StringComparison.CurrentCultureIgnoreCase)) continue;

                    this.dataLines.Add(lines[i]);
                }
            }
        }


        /// <summary>
        /// Drops the loaded lines and header. Afterwards MoreEvent is false, so the splitter yields
        /// nothing until the next SetFile.
        /// </summary>
        public void Close() {
            this.headerRecord = null;
            this.dataLines = null;
            this.header = null;
        }

        /// <summary>
        /// Always true, so the generator calls SetFile(fileName) and never the two-argument
        /// overload, which throws.
        /// </summary>
        public bool CanReadFile {
            get {
                return true;
            }
        }

        /// <summary>
        /// Tells the generator which event type to build from each Current array.
        /// </summary>
        public Type EventType {
            get {
                return typeof(RecordEvent);
            }
        }

        /// <summary>
        /// True while a line remains after the current position. With 3 data lines, MoveNext
        /// succeeds from index -1, 0 and 1, and stops at 2.
        /// </summary>
        private bool MoreEvent {
            get {
                if (this.dataLines == null || this.index >= this.dataLines.Count - 1) return false;
                return true;
            }
        }
      
        /// <summary>
        /// Cuts a line into fields at columnSeparator, skipping separators that follow the escape
        /// string or fall inside an enclosed column, then strips the enclosure and escapes from
        /// each value. An empty line gives no fields, and a trailing separator gives a last empty
        /// field. Example with a tab separator and " as enclosure: in "a&lt;TAB&gt;b"&lt;TAB&gt;c,
        /// the tab at 2 lies inside the enclosure and the tab at 5 follows the closing quote, so
        /// the fields are a&lt;TAB&gt;b and c.
        /// </summary>
        private List<Field> ExtractColumns(string line) {
            int columnIndex;
            int indexNextColumn;
            int start;
            int searchStart;
            string columnValue;
            Field f;

            List<Field> ret = new List<Field>();
            if (string.IsNullOrEmpty(line)) return ret;

            columnIndex = 0;
            start = 0;


            do {
                searchStart = start;
                do {
                //récupération de la limite de la colonne
                    indexNextColumn = line.IndexOf(this.columnSeparator, searchStart);
                    if (this.CheckEscape(line, indexNextColumn)) searchStart = indexNextColumn + 1;
                    else if (this.CheckInsideEnclosure(line, start, indexNextColumn)) searchStart = indexNextColumn + 1;
                    else break;
                    // A skipped separator that ends the line leaves the search one more turn, which
                    // finds no separator: the column takes the rest of the line.
                } while (searchStart <= line.Length && indexNextColumn != -1);

                // No separator was found, so the column runs to the end of the line and this is
                // the last turn of the outer loop.
                if (indexNextColumn == -1) columnValue = line.Substring(start);
                else columnValue = line.Substring(start, (indexNextColumn - start));

                // The enclosure is stripped first, then every escape string is removed from what
                // is left.
                columnValue = this.ExtractEnclosure(columnValue);
                columnValue = this.ExtractEscape(columnValue);
		
                // A column beyond the number of header columns gets no name.
                if (this.headerRecord != null && columnIndex < this.headerRecord.Count) {
                    f = new Field(columnValue, columnIndex, this.headerRecord[columnIndex]);
                } else {
				    f = new Field(columnValue, columnIndex);
    			}
                ret.Add(f);

                columnIndex++;
                // Moves past the whole separator, which can be longer than one character. When no
                // separator was found, this value goes unused because the loop ends.
                start = indexNextColumn + this.columnSeparator.Length;
            } while (indexNextColumn != -1);

            return ret;
        }

        /// <summary>
        /// True when the escape string ends right before index: with escape \ and the line a\,b,
        /// the comma at 2 is escaped. A negative index, meaning no separator was found, gives
        /// false.
        /// </summary>
        private bool CheckEscape(string line, int index) {
            if(!string.IsNullOrEmpty(this.escape) && 
                index - this.escape.Length >= 0 &&
                string.Compare(this.escape, line.Substring(index - this.escape.Length, this.escape.Length)) == 0
                ) 
                return true;
            return false;
        }

        /// <summary>
        /// Tells whether the separator at end still lies inside an enclosed column. The column from
        /// start must begin with the enclosure, and the text just before end must not be an
        /// unescaped enclosure. A column that does not start with the enclosure is never enclosed,
        /// and an end of -1 gives false, which ends the separator search.
        /// </summary>
        private bool CheckInsideEnclosure(string line, int start, int end) {
            // The column must have room for both an opening and a closing enclosure.
            if(!string.IsNullOrEmpty(this.columnEnclosure) 
                && start + 2 * this.columnEnclosure.Length <= line.Length
                && string.Compare(this.columnEnclosure, line.Substring(start, this.columnEnclosure.Length)) == 0
                ) {
                if(end - this.columnEnclosure.Length < 0) return false;
                if(string.Compare(this.columnEnclosure, line.Substring(end - this.columnEnclosure.Length, this.columnEnclosure.Length)) == 0){
                    if(this.CheckEscape(line, end - this.columnEnclosure.Length)) return true;
                    return false;
                } else return true;
            }
            return false;
        }

        /// <summary>
        /// Strips one enclosure from each end only when both ends have it. A value shorter than two
        /// enclosures, or enclosed on one side only, is returned unchanged.
        /// </summary>
        private string ExtractEnclosure(string value) {
            if(!string.IsNullOrEmpty(this.columnEnclosure)) {
                if(value.Length >= 2 * this.columnEnclosure.Length 
                    && value.StartsWith(this.columnEnclosure) 
                    && value.EndsWith(this.columnEnclosure)
                    ) return value.Substring(this.columnEnclosure.Length, value.Length - 2 * this.columnEnclosure.Length);
            }
            return value;
        }

        /// <summary>
        /// Removes every escape string. The search resumes one character after each removal, so the
        /// character an escape protected is kept even when it is the escape itself: with escape \,
        /// a\\b becomes a\b.
        /// </summary>
        private string ExtractEscape(string value) {
            if(!string.IsNullOrEmpty(this.escape)) {
                string work = value;
                int start = 0;
                int index;
                do {
                    index = work.IndexOf(this.escape, start);
                    if(index != -1) {
                        work = work.Remove(index, this.escape.Length);
                        start = index + 1;
                        if(start >= work.Length) break;
                    }
                } while(index != -1);
                return work;
            }
            return value;
        }

        #region Méthodes IEnumerator / IEnumerable
        public IEnumerator GetEnumerator() {
            return this as IEnumerator;
        }

        /// <summary>
        /// Parses the current line on every read, so repeated reads build new lists. The array
        /// holds the data setting, the file name and a list with one Record, in the order of the
        /// last three parameters of the RecordEvent constructor.
        /// </summary>
        public object Current {
            get {
                List<Field> record = this.ExtractColumns(this.dataLines[this.index]);

                List<Record> records = new List<Record>(1);
                object[] args = new object[3];
                args[0] = this.data;
                args[1] = this.fileName;
                // Without a header, the record gets no column names.
                if(this.headerRecord == null)records.Add(new Record(record));
                else records.Add(new Record(record, this.headerRecord));
                args[2] = records;
                return args;
            }
        }

        public bool MoveNext() {
            if (this.MoreEvent) {
                this.index++;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Moves back to before the first line; the loaded lines are kept.
        /// </summary>
        public void Reset() {
            this.index = -1;
        }
        #endregion
    }
}
