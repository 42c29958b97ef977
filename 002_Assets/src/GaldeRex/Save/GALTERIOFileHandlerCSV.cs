/*
 * Writes string tables and string-keyed dictionaries as CSV text, with every cell double-quoted
 * and embedded quotes doubled, and parses such text back into row lists or dictionaries. The
 * writers build the whole text in memory and hand it to FileHandler.writeStringToFile; the header
 * variants only prefix one quoted line. The readers take text from FileHandler.readFile or a
 * TextAsset and consume it one field at a time. They use getIndexOfNextRealQuote to find where a
 * quoted field ends, so quoted commas and line breaks stay inside the field. Parse errors are
 * logged and yield an empty collection.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using GaldeRex.Maybe;

namespace GaldeRex.Save
{
    public static class CSVFileHandler
    {
        #region PRINTING
        /// <summary>
        /// Cells are joined by commas and rows by "\n", with no trailing newline. For
        /// [["a","b\"c"],["d"]] the text is "a","b""c", then a line break, then "d". A row with no
        /// cells emits nothing, not even a line break.
        /// </summary>
        public static void printToCSV(this List<List<string>> _data, string _file_name, string _path)
        {
            string to_print = "";
            for (int i = 0; i < _data.Count; i++)
            {
                for (int j = 0; j < _data[i].Count; j++)
                { to_print += "\"" + _data[i][j].Replace("\"", "\"\"") + "\"" + (j == _data[i].Count - 1 ? (i == _data.Count - 1 ? ("") : "\n") : ","); }
            }
            FileHandler.writeStringToFile(to_print, _file_name, _path);
        }


        public static void printToCSV(this Dictionary<string, string> _data, string _file_name, string _path)
        {
            printToCSV(_data, _file_name, _path, "");
        }
        /// <summary>
        /// _to_print carries the header line (or "") so the rows are appended after it; each pair
        /// ends with "\n", so the output keeps a trailing newline.
        /// </summary>
        private static void printToCSV(this Dictionary<string, string> _data, string _file_name, string _path, string _to_print)
        {
            foreach (var pair in _data) { _to_print += ("\"" + pair.Key.Replace("\"", "\"\"") + "\"," + "\"" + pair.Value.Replace("\"", "\"\"") + "\"\n"); }
            FileHandler.writeStringToFile(_to_print, _file_name, _path);
        }


        public static void printToCSV(this Dictionary<string, (string, string)> _data, string _file_name, string _path)
        {
            printToCSV(_data, _file_name, _path, "");
        }
        /// <summary>
        /// Same layout as the string overload, but with three quoted cells per row: key, Item1,
        /// Item2.
        /// </summary>
        private static void printToCSV(this Dictionary<string, (string, string)> _data, string _file_name, string _path, string _to_print)
        {
            foreach (var pair in _data) 
            {
                _to_print += ("\"" + pair.Key.Replace("\"", "\"\"") + "\"," + "\"" + pair.Value.Item1.Replace("\"", "\"\"") + "\"," + "\"" + pair.Value.Item2.Replace("\"", "\"\"") + "\"\n");
            }
            FileHandler.writeStringToFile(_to_print, _file_name, _path);
        }


        public static void printToCSV(this Dictionary<string, List<string>> _data, string _file_name, string _path)
        {
            printToCSV(_data, _file_name, _path, "");
        }
        private static void printToCSV(this Dictionary<string, List<string>> _data, string _file_name, string _path, string _to_print)
        {
            foreach (var pair in _data) 
            {
                // A key with no values ends its line at once; otherwise the values follow on the
                // same line and the last one adds the line break.
                _to_print += ("\"" + pair.Key.Replace("\"", "\"\"") + "\"" + (pair.Value.Count > 0 ? "," : "\n"));
                for(int i = 0; i < pair.Value.Count; i++) { _to_print += "\"" + pair.Value[i].Replace("\"", "\"\"") + "\"" + (i == pair.Value.Count - 1 ? "\n" : ","); }
            }
            // Removes the final line break, and with an empty dictionary also the header's line
            // break.
            _to_print = _to_print.TrimEnd('\n');
            FileHandler.writeStringToFile(_to_print, _file_name, _path);
        }
        #endregion

        #region PRINTING WITH HEADER
        public static void printToCSVWithHeader(this Dictionary<string, string> _data, string _file_name, string _path, params string[] _headers)
        {
            printToCSV(_data, _file_name, _path, getHeaderString(_headers));
        }


        public static void printToCSVWithHeader(this Dictionary<string, (string, string)> _data, string _file_name, string _path, params string[] _headers)
        {
            printToCSV(_data, _file_name, _path, getHeaderString(_headers));
        }


        public static void printToCSVWithHeader(this Dictionary<string, List<string>> _data, string _file_name, string _path, params string[] _headers)
        {
            printToCSV(_data, _file_name, _path, getHeaderString(_headers));
        }


        /// <summary>
        /// Header names are written inside quotes as given, without the quote doubling used for
        /// data cells. An empty list gives "", and a non-empty one ends with "\n".
        /// </summary>
        private static string getHeaderString(params string[] _headers)
        {
            string header = "";
            for (int i = 0; i < _headers.Length; i++)
            { header += "\"" + _headers[i] + "\"" + (i + 1 == _headers.Length ? "\n" : ","); }
            return header;
        }
        #endregion

        #region READ FROM
        /// <summary>
        /// Returns one list per line. A blank line inside the text becomes a row holding one empty
        /// string, and a missing file gives an empty list because readFile returns "".
        /// </summary>
        public static List<List<string>> readFromCSV(string _file_path_and_name)
        {
            try
            {
                // Only commas and "\n" separate fields; a "\r" from CRLF files is stripped from
                // each value instead.
                char[] seperators = { ',', '\n' };
                // Trim drops leading and trailing whitespace, including a final line break that
                // would otherwise start an empty row.
                string to_read = FileHandler.readFile(_file_path_and_name).Trim();

                // first marks that the next field opens a new row; it is set again whenever a
                // field ends at "\n".
                bool first = true;
                int index = -1;
                List<List<string>> result = new List<List<string>>();
                while (to_read.Length > 0)
                {
                    if (first)
                    {
                        first = false;
                        result.Add(new List<string>());
                        index = result.Count - 1;
                    }

                    if (to_read[0] == '\"')
                    {
                        // For a field starting with a quote, the end is the next lone quote. With
                        // no closing quote this is -1, Substring throws, and the catch returns an
                        // empty list.
                        int quote_pos = getIndexOfNextRealQuote(to_read, 1);
                        string to_add = to_read.Substring(1, quote_pos - 1).Replace("\"\"", "\"").TrimEnd('\r');
                        result[index].Add(to_add);

                        // Any characters between the closing quote and the next separator are
                        // skipped.
                        int sep_pos = to_read.IndexOfAny(seperators, quote_pos + 1);
                        if (sep_pos == -1) { return result; }
                        first = to_read[sep_pos] == '\n';
                        // Spaces after a separator are dropped, so a, b reads as the fields a and
                        // b.
                        to_read = to_read.Substring(sep_pos + 1).TrimStart(' ');
                        continue;
                    }

                    int lastIndex = to_read.IndexOfAny(seperators);
                    if (lastIndex == -1)
                    {
                        // The final unquoted field has no separator after it and is taken whole.
                        if (to_read.Length > 0) { result[index].Add(to_read); }
                        return result;
                    }
                    first = to_read[lastIndex] == '\n';
                    string toAdd = to_read.Substring(0, lastIndex).Replace("\"\"", "\"").TrimEnd('\r');
                    result[index].Add(toAdd);
                    to_read = to_read.Substring(lastIndex + 1).TrimStart(' ');
                }
                return result;
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to get data from csv file at {_file_path_and_name}! Error:\n{e}");
                return new List<List<string>>();
            }
        }


        /// <summary>
        /// _start_offset skips that many whole lines first, for example a header. _value_offset
        /// picks which field after the key becomes the value, with 0 being the field right after
        /// it. _add_empty_values stores "" for keys whose line ends before that field.
        /// </summary>
        public static Dictionary<string, string> readFromCSVAsDictionary(string _file_path_and_name, int _value_offset = 0, int _start_offset = 0, bool _add_empty_values = true)
        {
            try
            {
                return convertCSVStringAsDictionary(FileHandler.readFile(_file_path_and_name).Trim(), _value_offset, _start_offset, _add_empty_values);
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to get data from csv file at {_file_path_and_name}! Error:\n{e}");
                return new Dictionary<string, string>();
            }
        }

        public static Dictionary<string, string> readFromCSVAsDictionary(TextAsset _asset, int _value_offset = 0, int _start_offset = 0, bool _add_empty_values = true)
        {
            // No try here; the converter logs its own parse errors and returns an empty
            // dictionary.
            return convertCSVStringAsDictionary(_asset.text.Trim(), _value_offset, _start_offset, _add_empty_values);
        }

        /// <summary>
        /// Consumes one field per loop pass and routes it by state: skipping start lines, skipping
        /// the rest of a line whose value is already taken, counting toward the value field of
        /// current_key, or reading a new key. Example with _value_offset 1 and the line k,a,b: k
        /// becomes the key, a raises line_offset_counter to 1, and b matches and is stored, giving
        /// k -&gt; b.
        /// </summary>
        private static Dictionary<string, string> convertCSVStringAsDictionary(string _csv_data, int _value_offset = 0, int _start_offset = 0, bool _add_empty_values = true)
        {
            try
            {
                char[] seperators = { ',', '\n' };

                string to_read = _csv_data;
                Maybe<string> current_key = new Maybe<string>();
                int line_offset_counter = 0;
                bool add_rest_of_line = false;

                Dictionary<string, string> result = new Dictionary<string, string>();
                while (to_read.Length > 0)
                {
                    bool quote_start = to_read[0] == '\"';
                    int offset = quote_start ? 1 : 0;
                    // valueEndIndex is the closing quote for quoted fields and the separator
                    // otherwise; sepIndex is the separator after the field, and -1 on the last
                    // field.
                    int valueEndIndex = quote_start ? getIndexOfNextRealQuote(to_read, 1) : to_read.IndexOfAny(seperators);
                    int sepIndex = quote_start ? to_read.IndexOfAny(seperators, valueEndIndex + 1) : valueEndIndex;
                    // For a final unquoted field, the value runs to the end of the text while
                    // sepIndex stays -1.
                    if (!quote_start && valueEndIndex == -1) { valueEndIndex = to_read.Length; }

                    if (_start_offset > 0)
                    {
                        // Each line break found while skipping counts one start line off.
                        if (sepIndex == -1) { return result; }
                        else if (to_read[sepIndex] == '\n') { _start_offset--; }
                    }
                    else if (add_rest_of_line)
                    {
                        if (sepIndex == -1) { return result; }
                        else if (to_read[sepIndex] == '\n') { add_rest_of_line = false; }
                    }
                    else if (current_key.is_some)
                    {
                        if (line_offset_counter == _value_offset)
                        {
                            string val = to_read.Substring(offset, valueEndIndex - offset).Replace("\"\"", "\"").TrimEnd('\r');
                            // Indexer assignment means a repeated key keeps the value from its
                            // last line.
                            result[current_key.value] = val;

                            // If more fields follow on this line, they are skipped until its line
                            // break.
                            if (sepIndex == -1) { return result; }
                            else { add_rest_of_line = to_read[sepIndex] != '\n'; }

                            current_key = new Maybe<string>();
                        }
                        else
                        {
                            // Fields before the wanted one only advance the counter.
                            line_offset_counter++;

                            // The line ended before reaching the value field, so the key gets ""
                            // or nothing, and the next line starts fresh.
                            if (sepIndex == -1 || to_read[sepIndex] == '\n')
                            {
                                if (_add_empty_values) { result[current_key.value] = ""; }
                                if (sepIndex == -1) { return result; }

                                current_key = new Maybe<string>();
                                add_rest_of_line = false;
                            }
                        }
                    }
                    else
                    {
                        // With no key pending, this field is the key of a new line.
                        string val = to_read.Substring(offset, valueEndIndex - offset).Replace("\"\"", "\"").TrimEnd('\r');
                        // A line holding only a key never sets current_key; it is stored with ""
                        // when _add_empty_values is true.
                        if (sepIndex == -1 || to_read[sepIndex] == '\n')
                        {
                            if (_add_empty_values) { result[val] = ""; }
                            if (sepIndex == -1) { return result; }
                        }
                        else { current_key = MaybeExtensions.maybe(val); }

                        line_offset_counter = 0;
                    }

                    // Every branch above returns when sepIndex is -1, so sepIndex + 1 here is
                    // always a real position in to_read.
                    to_read = to_read.Substring(sepIndex + 1).TrimStart(' ');
                }

                return result;
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to get data from csv string! Error:\n{e}");
                return new Dictionary<string, string>();
            }
        }


        public static Dictionary<string, List<string>> readFullFromCSVAsDictionary(TextAsset _asset)
        {
            // With a single argument, C# overload resolution picks the one-parameter converter,
            // which returns lists, over the one whose extra parameters would take defaults.
            return convertCSVStringAsDictionary(_asset.text);
        }

        public static Dictionary<string, List<string>> readFullFromCSVAsDictionary(string _file_path_and_name)
        {
            try
            {
                return convertCSVStringAsDictionary(FileHandler.readFile(_file_path_and_name));
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to get data from csv file at {_file_path_and_name}! Error:\n{e}");
                return new Dictionary<string, List<string>>();
            }
        }

        /// <summary>
        /// Each line's first field becomes the key and the remaining fields its list. A repeated
        /// first field replaces the earlier list with a new one, so only the last such line is
        /// kept.
        /// </summary>
        private static Dictionary<string, List<string>> convertCSVStringAsDictionary(string _csv_data)
        {
            try
            {
                char[] seperators = { ',', '\n' };
                string to_read = _csv_data.Trim();
                // add_actual_row is true at the start of each line, so the next field names the
                // row.
                bool add_actual_row = true;
                string row_name = "";

                Dictionary<string, List<string>> result = new Dictionary<string, List<string>>();
                while (to_read.Length > 0)
                {
                    if (to_read[0] == '\"')
                    {
                        int quote_pos = getIndexOfNextRealQuote(to_read, 1);
                        string to_add = to_read.Substring(1, quote_pos - 1).Replace("\"\"", "\"").TrimEnd('\r');

                        if (add_actual_row)
                        {
                            row_name = to_add;
                            result[row_name] = new List<string>();
                        }
                        else
                        { result[row_name].Add(to_add); }

                        int sep_pos = to_read.IndexOfAny(seperators, quote_pos + 1);
                        if (sep_pos == -1) { return result; }
                        add_actual_row = to_read[sep_pos] == '\n';
                        to_read = to_read.Substring(sep_pos + 1).TrimStart(' ');
                        continue;
                    }

                    int lastIndex = to_read.IndexOfAny(seperators);
                    if (lastIndex == -1)
                    {
                        if (to_read.Length > 0) 
                        { 
                            if (add_actual_row) 
                            {
                                row_name = to_read;
                                result[row_name] = new List<string>();
                            }
                            else
                            { result[row_name].Add(to_read); }
                        }
                        return result;
                    }

                    string toAdd = to_read.Substring(0, lastIndex).Replace("\"\"", "\"").TrimEnd('\r');
                    if (add_actual_row)
                    {
                        row_name = toAdd;
                        result[row_name] = new List<string>();
                    }
                    else
                    { result[row_name].Add(toAdd); }
                    add_actual_row = to_read[lastIndex] == '\n';
                    to_read = to_read.Substring(lastIndex + 1).TrimStart(' ');
                }
                return result;
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to read csv data! Error:\n{e}");
                return new Dictionary<string, List<string>>();
            }
        }

        /// <summary>
        /// Returns the index of the first quote at or after _starting_index that is not part of a
        /// doubled pair, or -1 if there is none. For "a""b",x starting at 1: the quote at 2 is
        /// followed by one at 3, so scanning resumes at 4; the quote at 5 is followed by a comma,
        /// so 5 is returned.
        /// </summary>
        private static int getIndexOfNextRealQuote(string _text, int _starting_index)
        {
            while (_starting_index < _text.Length)
            {
                int index = _text.IndexOf('"', _starting_index);
                // A quote as the last character counts as closing, since nothing can follow to
                // double it.
                if (index < 0 || _text.Length <= index + 1 || _text[index + 1] != '"') { return index; }
                _starting_index = index + 2;
            }
            return -1;
        }
        #endregion
    }
}
