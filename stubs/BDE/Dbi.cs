/*
 * Stand-in for the Borland Database Engine, under the names the export calls. A table is the
 * file <Directory>/<Table>.DB: a text file whose first line names its fields, tab-separated,
 * and whose every further line is one record. A table that has a primary index file
 * (<Table>.PX) refuses a record whose first field repeats an existing one, as a key violation.
 * The password is taken and not checked.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Brarovo.Transfer.BDE
{
    public static class Dbi
    {
        public enum OpenMode { ReadOnly, ReadWrite }

        public enum ShareMode { FullAccess, Exclusive }

        public enum XLTMode { XLTkeepOwnerCritSect }
    }

    public static class BDEHelper
    {
        public static string GetBDEPath()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }
    }

    public class DbiEnvironment : IDisposable
    {
        public DbiEnvironment(string bdePath)
        {
        }

        public void Init()
        {
        }

        public void AddPassword(string password)
        {
        }

        public void Dispose()
        {
        }
    }

    public class DbiDatabase : IDisposable
    {
        public DbiDatabase(Dbi.OpenMode openMode, Dbi.ShareMode shareMode)
        {
        }

        public string Directory { get; set; }

        public void EmptyTable(string tableName)
        {
            var path = TablePath(tableName, ".DB");
            File.WriteAllText(path, File.ReadLines(path).First() + "\n");
        }

        public DbiCursor OpenTable(string tableName, Dbi.OpenMode openMode, Dbi.ShareMode shareMode, Dbi.XLTMode xltMode)
        {
            return new DbiCursor(TablePath(tableName, ".DB"), File.Exists(TablePath(tableName, ".PX")));
        }

        private string TablePath(string tableName, string extension)
        {
            return Path.Combine(Directory, tableName + extension);
        }

        public void Dispose()
        {
        }
    }

    public class DbiCursor : IDisposable
    {
        private readonly string path;
        private readonly string[] fields;
        private readonly HashSet<string> keys;

        public DbiCursor(string path, bool keyed)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("Table does not exist: " + path, path);
            }
            this.path = path;
            var lines = File.ReadAllLines(path);
            fields = lines[0].Split('\t');
            if (keyed)
            {
                keys = new HashSet<string>(lines.Skip(1).Select(line => line.Split('\t')[0]));
            }
        }

        public DbiRecord CreateRecord()
        {
            return new DbiRecord(fields);
        }

        public void AppendRecord(DbiRecord record)
        {
            var values = fields.Select(field => record[field] is DateTime date
                ? date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)
                : Convert.ToString(record[field], CultureInfo.InvariantCulture)).ToArray();
            if (keys != null && !keys.Add(values[0]))
            {
                throw new InvalidOperationException("Key violation: " + fields[0] + " " + values[0] + " in " + path);
            }
            File.AppendAllText(path, string.Join("\t", values) + "\n");
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// One record of a table: a value for each of its fields. An unknown field fails.
    /// </summary>
    public class DbiRecord
    {
        private readonly Dictionary<string, object> values;

        public DbiRecord(IEnumerable<string> fields)
        {
            values = fields.ToDictionary(field => field, field => (object)null);
        }

        public object this[string field]
        {
            get { return values[field]; }
            set
            {
                if (!values.ContainsKey(field))
                {
                    throw new ArgumentException("Unknown field: " + field, nameof(field));
                }
                values[field] = value;
            }
        }

        public void Clear()
        {
            foreach (var field in values.Keys.ToList())
            {
                values[field] = null;
            }
        }
    }
}
