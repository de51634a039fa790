// Stand-in for the Jet OLE DB provider of System.Data.OleDb, which Mono does not implement.
// Compiled into the library where the OS is not Windows: it opens the connection string's
// Data Source as a SQLite database through Mono.Data.Sqlite and runs each statement there.
using System;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbException : DbException
    {
        public OleDbException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Only a SqliteException is rewrapped as an OleDbException; any other exception from the
        /// wrapped call passes through unchanged.
        /// </summary>
        internal static T Run<T>(Func<T> action)
        {
            try
            {
                return action();
            }
            catch (SqliteException ex)
            {
                throw new OleDbException(ex.Message, ex);
            }
        }
    }

    public sealed class OleDbConnection : IDisposable
    {
        internal readonly SqliteConnection Connection;

        public OleDbConnection(string connectionString)
        {
            // Only the Data Source key is used, and it is opened as an existing SQLite file. The
            // real OleDbConnection passes the whole string, Provider included, to an OLE DB
            // provider.
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            Connection = new SqliteConnection(new SqliteConnectionStringBuilder
            {
                DataSource = (string)builder["Data Source"],
                FailIfMissing = true
            }.ToString());
        }

        public void Open()
        {
            OleDbException.Run(() => { Connection.Open(); return true; });
        }

        public void Dispose()
        {
            Connection.Dispose();
        }
    }

    public sealed class OleDbCommand
    {
        private readonly SqliteCommand _command;

        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            // The command text goes to SQLite unchanged, so Jet-specific SQL is not translated.
            _command = new SqliteCommand(commandText, connection.Connection);
        }

        public OleDbDataReader ExecuteReader()
        {
            return new OleDbDataReader(OleDbException.Run(() => _command.ExecuteReader()));
        }

        public int ExecuteNonQuery()
        {
            return OleDbException.Run(() => _command.ExecuteNonQuery());
        }
    }

    public sealed class OleDbDataReader : IDataRecord, IDisposable
    {
        private readonly SqliteDataReader _reader;

        internal OleDbDataReader(SqliteDataReader reader)
        {
            _reader = reader;
        }

        public bool HasRows
        {
            get { return _reader.HasRows; }
        }

        public bool Read()
        {
            return OleDbException.Run(() => _reader.Read());
        }

        public void Dispose()
        {
            _reader.Dispose();
        }

        public int FieldCount { get { return _reader.FieldCount; } }
        public object this[int i] { get { return _reader[i]; } }
        public object this[string name] { get { return _reader[name]; } }
        public bool GetBoolean(int i) { return _reader.GetBoolean(i); }
        public byte GetByte(int i) { return _reader.GetByte(i); }
        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) { return _reader.GetBytes(i, fieldOffset, buffer, bufferoffset, length); }
        public char GetChar(int i) { return _reader.GetChar(i); }
        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) { return _reader.GetChars(i, fieldoffset, buffer, bufferoffset, length); }
        public IDataReader GetData(int i) { return _reader.GetData(i); }
        public string GetDataTypeName(int i) { return _reader.GetDataTypeName(i); }
        public DateTime GetDateTime(int i) { return _reader.GetDateTime(i); }
        public decimal GetDecimal(int i) { return _reader.GetDecimal(i); }
        public double GetDouble(int i) { return _reader.GetDouble(i); }
        public Type GetFieldType(int i) { return _reader.GetFieldType(i); }
        public float GetFloat(int i) { return _reader.GetFloat(i); }
        public Guid GetGuid(int i) { return _reader.GetGuid(i); }
        public short GetInt16(int i) { return _reader.GetInt16(i); }
        public int GetInt32(int i) { return _reader.GetInt32(i); }
        public long GetInt64(int i) { return _reader.GetInt64(i); }
        public string GetName(int i) { return _reader.GetName(i); }
        public int GetOrdinal(string name) { return _reader.GetOrdinal(name); }
        public string GetString(int i) { return _reader.GetString(i); }
        public object GetValue(int i) { return _reader.GetValue(i); }
        public int GetValues(object[] values) { return _reader.GetValues(values); }
        public bool IsDBNull(int i) { return _reader.IsDBNull(i); }
    }
}
