// Stand-in for the SqliteDatabase helper script (SqliteDatabase, DataTable, DataRow and its
// SqliteException, all in the global namespace), built on the real Mono.Data.Sqlite. The
// database file is <persistentDataPath>/<name>; when it is missing it is made from the script
// <streamingAssetsPath>/<name>.sql (an empty database when there is no script). Every call opens
// its own connection and closes it again, so no file stays open between calls.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Sqlite = Mono.Data.Sqlite;

public class SqliteDatabase
{
    readonly string name;
    readonly string path;

    public SqliteDatabase(string dbName) : this(dbName, false) { }

    /// <summary>
    /// The game passes false as the second argument; its meaning in the original helper is not
    /// visible from the callers, and here it changes nothing.
    /// </summary>
    public SqliteDatabase(string dbName, bool flag)
    {
        name = dbName;
        path = Path.Combine(Application.persistentDataPath, dbName);
    }

    /// <summary>Runs a query and returns its rows.</summary>
    public DataTable ExecuteQuery(string query)
    {
        return ExecuteQuery(query, null);
    }

    /// <summary>Runs a query with values bound, in order, to its ? placeholders (none when args is null).</summary>
    public DataTable ExecuteQuery(string query, params object[] args)
    {
        try
        {
            using (Sqlite.SqliteConnection connection = Open())
            using (Sqlite.SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = query;
                if (args != null)
                    foreach (object arg in args) command.Parameters.Add(new Sqlite.SqliteParameter { Value = arg });
                var table = new DataTable();
                using (Sqlite.SqliteDataReader reader = command.ExecuteReader())
                {
                    var columns = new string[reader.FieldCount];
                    for (int i = 0; i < columns.Length; i++) columns[i] = reader.GetName(i);
                    while (reader.Read())
                    {
                        var row = new DataRow();
                        for (int i = 0; i < columns.Length; i++) row.Set(columns[i], CellValue(reader, i));
                        table.Rows.Add(row);
                    }
                }
                return table;
            }
        }
        catch (Sqlite.SqliteException e) { throw new SqliteException(e); }
    }

    /// <summary>Runs a statement (or several) that returns no rows.</summary>
    public void ExecuteNonQuery(string query)
    {
        try
        {
            using (Sqlite.SqliteConnection connection = Open())
            using (Sqlite.SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = query;
                command.ExecuteNonQuery();
            }
        }
        catch (Sqlite.SqliteException e) { throw new SqliteException(e); }
    }

    Sqlite.SqliteConnection Open()
    {
        // Made on first use, and again if the file was deleted since (a wiped save folder).
        EnsureCreated();
        var connection = new Sqlite.SqliteConnection("Data Source=" + path + ";Version=3;");
        try { connection.Open(); }
        catch { connection.Dispose(); throw; }
        return connection;
    }

    /// <summary>Makes the database file from its shipped script the first time it is needed.</summary>
    void EnsureCreated()
    {
        if (File.Exists(path)) return;
        string dir = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
        string script = Path.Combine(Application.streamingAssetsPath, name + ".sql");
        try
        {
            if (!File.Exists(script))
            {
                Sqlite.SqliteConnection.CreateFile(path);
                return;
            }
            string sql = File.ReadAllText(script);
            using (var connection = new Sqlite.SqliteConnection("Data Source=" + path + ";Version=3;"))
            {
                connection.Open();
                // One transaction makes the many INSERTs quick.
                using (Sqlite.SqliteTransaction transaction = connection.BeginTransaction())
                using (Sqlite.SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    command.Transaction = transaction;
                    command.ExecuteNonQuery();
                    transaction.Commit();
                }
            }
        }
        catch (Sqlite.SqliteException e)
        {
            // Leave no half-made database behind; the next call tries again and fails the same way.
            try { File.Delete(path); } catch (IOException) { }
            throw new SqliteException(e);
        }
    }

    /// <summary>
    /// The value as SQLite stores it: long for INTEGER, double for REAL, string for TEXT, null for
    /// NULL, whatever type the column was declared with (Mono.Data.Sqlite would convert by the
    /// declared type, so the stored class is found by the reader's own type checks).
    /// </summary>
    static object CellValue(Sqlite.SqliteDataReader reader, int i)
    {
        if (reader.IsDBNull(i)) return null;
        object value = reader.GetValue(i);
        if (value is string || value is byte[]) return value;
        if (value is long || value is int || value is short || value is byte || value is bool)
        {
            try { return reader.GetInt64(i); }
            catch (InvalidCastException) { }
        }
        try { return reader.GetDouble(i); }
        catch (InvalidCastException) { }
        try { return reader.GetString(i); }
        catch (InvalidCastException) { }
        return value;
    }
}

/// <summary>The rows a query returned.</summary>
public class DataTable
{
    readonly DataRowList rows = new DataRowList();
    public DataRowList Rows { get { return rows; } }
}

/// <summary>A list of rows; reading past its end throws IndexOutOfRangeException.</summary>
public class DataRowList : List<DataRow>
{
    public new DataRow this[int index]
    {
        get
        {
            if (index < 0 || index >= Count) throw new IndexOutOfRangeException("There is no row at position " + index + ".");
            return base[index];
        }
    }
}

/// <summary>One row: its values by column name (long, double, string, or null for NULL).</summary>
public class DataRow
{
    readonly Dictionary<string, object> cells = new Dictionary<string, object>();

    public object this[string columnName]
    {
        get
        {
            object value;
            if (!cells.TryGetValue(columnName, out value))
                throw new KeyNotFoundException("Column '" + columnName + "' is not in the result.");
            return value;
        }
    }

    // When two result columns share a name, the first one is kept.
    internal void Set(string columnName, object value)
    {
        if (!cells.ContainsKey(columnName)) cells[columnName] = value;
    }
}

/// <summary>What the helper throws when SQLite reports an error (wraps Mono.Data.Sqlite's).</summary>
public class SqliteException : Exception
{
    /// <summary>The message is Mono.Data.Sqlite's on one line, such as "SQLite error: no such table: x".</summary>
    public SqliteException(Mono.Data.Sqlite.SqliteException inner)
        : base(inner.Message.Replace("\r\n", "\n").Trim().Replace("\n", ": "), inner) { }
}
