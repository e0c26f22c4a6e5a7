// Stand-in for the Oracle Data Provider for .NET, managed driver (Oracle.ManagedDataAccess.Client), which is not
// served for .NET Framework: only the members the parts call. A connection reaches the database that an
// OracleListener registered for its connect descriptor (HOST, PORT, SERVICE_NAME) in this process; with none
// registered, Open fails as the driver does when nothing listens there.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using Oracle.ManagedDataAccess.Types;

namespace Oracle.ManagedDataAccess.Client
{
    public enum OracleDbType
    {
        BFile = 101, Blob, Byte, Char, Clob, Date, Decimal, Double, Long, LongRaw, Int16, Int32, Int64, IntervalDS,
        IntervalYM, NClob, NChar, NVarchar2, Raw, RefCursor, Single, TimeStamp, TimeStampLTZ, TimeStampTZ, Varchar2,
        XmlType, BinaryDouble = 132, BinaryFloat, Boolean
    }

    public class OracleException : DbException
    {
        public OracleException(int number, string message) : base(message) => Number = number;

        public int Number { get; }
    }

    /// <summary>
    /// Factory methods not overridden here, such as CreateDataAdapter, CreateCommandBuilder and
    /// CreateConnectionStringBuilder, return null from the DbProviderFactory base in this stub,
    /// where the driver's factory creates them.
    /// </summary>
    public sealed class OracleClientFactory : DbProviderFactory
    {
        public static readonly OracleClientFactory Instance = new OracleClientFactory();

        public override DbConnection CreateConnection() => new OracleConnection();
        public override DbCommand CreateCommand() => new OracleCommand();
        public override DbParameter CreateParameter() => new OracleParameter();
    }

    /// <summary>The session settings of a connection; only the time zone is kept.</summary>
    public class OracleGlobalization
    {
        public string TimeZone { get; set; }
    }

    /// <summary>
    /// Stands in for the database server: what the listener at a connect descriptor answers. The handler gets each
    /// command as the driver would send it (text, type, parameters) and returns a DataTable for a query (its
    /// columns give the result's metadata, a column's ExtendedProperties["OracleDbType"] its provider type), or
    /// the number of rows affected; it sets the values of output parameters itself.
    /// </summary>
    public static class OracleListener
    {
        private static readonly Dictionary<string, Func<OracleCommand, CommandBehavior, object>> Services =
            new Dictionary<string, Func<OracleCommand, CommandBehavior, object>>(StringComparer.OrdinalIgnoreCase);

        public static IDisposable Register(string host, int port, string serviceName, Func<OracleCommand, CommandBehavior, object> server)
        {
            var key = host + ":" + port + "/" + serviceName;
            lock (Services) Services[key] = server;
            return new Registration(() => { lock (Services) Services.Remove(key); });
        }

        internal static Func<OracleCommand, CommandBehavior, object> Find(string host, string port, string serviceName)
        {
            lock (Services)
                return Services.TryGetValue(host + ":" + port + "/" + serviceName, out var server) ? server : null;
        }

        private sealed class Registration : IDisposable
        {
            private Action _remove;
            public Registration(Action remove) => _remove = remove;
            public void Dispose() { _remove?.Invoke(); _remove = null; }
        }
    }

    public class OracleConnection : DbConnection
    {
        private ConnectionState _state = ConnectionState.Closed;
        private OracleGlobalization _session = new OracleGlobalization();

        public OracleConnection() { }

        public OracleConnection(string connectionString) => ConnectionString = connectionString;

        public override string ConnectionString { get; set; }
        public override string Database => string.Empty;
        public override string DataSource => Setting("Data Source");
        /// <summary>
        /// A fixed version in this stub, where the driver reports the version of the server it is
        /// connected to.
        /// </summary>
        public override string ServerVersion => "19.0.0.0.0";
        public override ConnectionState State => _state;

        internal Func<OracleCommand, CommandBehavior, object> Server { get; private set; }

        public override void Open()
        {
            // Only a full connect descriptor in Data Source is read here, so an easy connect
            // string (host:port/service) or a TNS alias finds no listener and Open fails, where
            // the driver resolves both.
            string Part(string name) => Regex.Match(DataSource ?? string.Empty, @"\(" + name + @"=([^)]*)\)", RegexOptions.IgnoreCase).Groups[1].Value;
            Server = OracleListener.Find(Part("HOST"), Part("PORT"), Part("SERVICE_NAME"));
            if (Server == null)
                throw new OracleException(12541, "ORA-12541: TNS:no listener");
            _state = ConnectionState.Open;
        }

        public override void Close() => _state = ConnectionState.Closed;

        public OracleGlobalization GetSessionInfo() => new OracleGlobalization { TimeZone = _session.TimeZone };

        public void SetSessionInfo(OracleGlobalization session) => _session = session;

        public new OracleCommand CreateCommand() => new OracleCommand { Connection = this };

        protected override DbCommand CreateDbCommand() => CreateCommand();
        /// <summary>
        /// Transactions throw NotSupportedException in this stub, where the driver begins a real
        /// transaction on the session.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => throw new NotSupportedException();
        public override void ChangeDatabase(string databaseName) => throw new NotSupportedException();

        private string Setting(string name)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = ConnectionString ?? string.Empty };
            return builder.TryGetValue(name, out var value) ? Convert.ToString(value) : null;
        }
    }

    public class OracleCommand : DbCommand
    {
        private readonly OracleParameterCollection _parameters = new OracleParameterCollection();

        public bool BindByName { get; set; }
        /// <summary>How much of a LONG or LONG RAW column a query fetches at first; -1 for all of it (rows here are always whole).</summary>
        public int InitialLONGFetchSize { get; set; }
        public override string CommandText { get; set; }
        /// <summary>
        /// Stored but never applied in this stub, where the driver ends a command that runs past
        /// the timeout.
        /// </summary>
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        public new OracleConnection Connection { get; set; }
        public new OracleParameterCollection Parameters => _parameters;

        protected override DbConnection DbConnection { get => Connection; set => Connection = (OracleConnection)value; }
        protected override DbParameterCollection DbParameterCollection => _parameters;
        protected override DbTransaction DbTransaction { get; set; }

        public new OracleParameter CreateParameter() => new OracleParameter();
        protected override DbParameter CreateDbParameter() => CreateParameter();

        public new OracleDataReader ExecuteReader() => ExecuteReader(CommandBehavior.Default);

        public new OracleDataReader ExecuteReader(CommandBehavior behavior) =>
            new OracleDataReader(Send(behavior) as DataTable ?? new DataTable(), behavior);

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => ExecuteReader(behavior);

        public override int ExecuteNonQuery() => Send(CommandBehavior.Default) is int rows ? rows : -1;

        public override object ExecuteScalar() =>
            Send(CommandBehavior.SingleRow) is DataTable table && table.Rows.Count > 0 && table.Columns.Count > 0 ? table.Rows[0][0] : null;

        /// <summary>
        /// Does nothing in this stub, where the driver asks the server to stop the running command.
        /// </summary>
        public override void Cancel() { }
        public override void Prepare() { }

        private object Send(CommandBehavior behavior)
        {
            if (Connection == null || Connection.State != ConnectionState.Open)
                throw new InvalidOperationException("Connection must be open for this operation");
            return Connection.Server(this, behavior);
        }
    }

    public class OracleParameter : DbParameter
    {
        public OracleDbType OracleDbType { get; set; } = OracleDbType.Varchar2;
        public override DbType DbType { get; set; } = DbType.String;
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override object Value { get; set; }
        public override void ResetDbType() => DbType = DbType.String;
    }

    public class OracleParameterCollection : DbParameterCollection
    {
        private readonly List<OracleParameter> _items = new List<OracleParameter>();

        public override int Count => _items.Count;
        public override object SyncRoot => _items;

        public OracleParameter Add(OracleParameter value) { _items.Add(value); return value; }
        public override int Add(object value) { _items.Add((OracleParameter)value); return _items.Count - 1; }
        public override void AddRange(Array values) { foreach (var value in values) Add(value); }
        public override void Clear() => _items.Clear();
        public override bool Contains(object value) => _items.Contains(value as OracleParameter);
        public override bool Contains(string value) => IndexOf(value) >= 0;
        public override void CopyTo(Array array, int index) => ((ICollection)_items).CopyTo(array, index);
        public override IEnumerator GetEnumerator() => _items.GetEnumerator();
        public override int IndexOf(object value) => _items.IndexOf(value as OracleParameter);
        public override int IndexOf(string parameterName) => _items.FindIndex(p => string.Equals(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase));
        public override void Insert(int index, object value) => _items.Insert(index, (OracleParameter)value);
        public override void Remove(object value) => _items.Remove(value as OracleParameter);
        public override void RemoveAt(int index) => _items.RemoveAt(index);
        public override void RemoveAt(string parameterName) => _items.RemoveAt(IndexOf(parameterName));
        protected override DbParameter GetParameter(int index) => _items[index];
        protected override DbParameter GetParameter(string parameterName) => _items[IndexOf(parameterName)];
        protected override void SetParameter(int index, DbParameter value) => _items[index] = (OracleParameter)value;
        protected override void SetParameter(string parameterName, DbParameter value) => _items[IndexOf(parameterName)] = (OracleParameter)value;
    }

    /// <summary>Reads the rows of the table the server answered; with SchemaOnly, only its metadata.</summary>
    public class OracleDataReader : DbDataReader
    {
        private readonly DataTable _table;
        private readonly DataTableReader _reader;

        internal OracleDataReader(DataTable table, CommandBehavior behavior)
        {
            _table = table;
            _reader = (behavior & CommandBehavior.SchemaOnly) != 0 ? table.Clone().CreateDataReader() : table.CreateDataReader();
        }

        public static OracleDbType ProviderTypeOf(DataColumn column)
        {
            if (column.ExtendedProperties["OracleDbType"] is OracleDbType declared)
                return declared;
            switch (Type.GetTypeCode(column.DataType))
            {
                case TypeCode.String: return OracleDbType.Varchar2;
                case TypeCode.DateTime: return OracleDbType.Date;
                case TypeCode.Int16: return OracleDbType.Int16;
                case TypeCode.Int32: return OracleDbType.Int32;
                case TypeCode.Int64: return OracleDbType.Int64;
                case TypeCode.Double: return OracleDbType.Double;
                case TypeCode.Single: return OracleDbType.Single;
                case TypeCode.Byte: return OracleDbType.Byte;
                case TypeCode.Boolean: return OracleDbType.Boolean;
            }
            if (column.DataType == typeof(DateTimeOffset)) return OracleDbType.TimeStampTZ;
            if (column.DataType == typeof(TimeSpan)) return OracleDbType.IntervalDS;
            if (column.DataType == typeof(byte[])) return OracleDbType.Raw;
            return OracleDbType.Decimal;
        }

        /// <summary>
        /// Only these columns are given in this stub, where the driver's schema table also has
        /// ColumnSize, NumericPrecision, NumericScale and the base table and column names.
        /// </summary>
        public override DataTable GetSchemaTable()
        {
            var schema = new DataTable("SchemaTable");
            schema.Columns.Add("ColumnName", typeof(string));
            schema.Columns.Add("ColumnOrdinal", typeof(int));
            schema.Columns.Add("ProviderType", typeof(int));
            schema.Columns.Add("DataType", typeof(Type));
            schema.Columns.Add("AllowDBNull", typeof(bool));
            schema.Columns.Add("IsReadOnly", typeof(bool));
            schema.Columns.Add("IsExpression", typeof(bool));
            schema.Columns.Add("IsIdentity", typeof(bool));
            schema.Columns.Add("IsHidden", typeof(bool));
            foreach (DataColumn column in _table.Columns)
                schema.Rows.Add(column.ColumnName, column.Ordinal, (int)ProviderTypeOf(column), column.DataType, column.AllowDBNull,
                    column.ReadOnly, !string.IsNullOrEmpty(column.Expression), column.AutoIncrement, column.ColumnMapping == MappingType.Hidden);
            return schema;
        }

        /// <summary>
        /// Only the two time stamp types map to Oracle types in this stub, where the driver gives
        /// an Oracle type such as OracleString or OracleDecimal for every column.
        /// </summary>
        public override Type GetProviderSpecificFieldType(int ordinal)
        {
            switch (ProviderTypeOf(_table.Columns[ordinal]))
            {
                case OracleDbType.TimeStampTZ: return typeof(OracleTimeStampTZ);
                case OracleDbType.TimeStampLTZ: return typeof(OracleTimeStampLTZ);
                default: return GetFieldType(ordinal);
            }
        }

        public OracleTimeStampTZ GetOracleTimeStampTZ(int ordinal)
        {
            var value = GetValue(ordinal);
            if (value == DBNull.Value) return OracleTimeStampTZ.Null;
            var stamp = value is DateTimeOffset offset ? offset : new DateTimeOffset(Convert.ToDateTime(value), TimeSpan.Zero);
            return new OracleTimeStampTZ(stamp.DateTime, stamp.Offset.ToString());
        }

        public OracleTimeStampLTZ GetOracleTimeStampLTZ(int ordinal)
        {
            var value = GetValue(ordinal);
            return value == DBNull.Value ? OracleTimeStampLTZ.Null : new OracleTimeStampLTZ(Convert.ToDateTime(value));
        }

        public override object this[int ordinal] => _reader[ordinal];
        public override object this[string name] => _reader[name];
        public override int Depth => 0;
        public override int FieldCount => _reader.FieldCount;
        public override bool HasRows => _reader.HasRows;
        public override bool IsClosed => _reader.IsClosed;
        public override int RecordsAffected => -1;
        public override bool GetBoolean(int ordinal) => _reader.GetBoolean(ordinal);
        public override byte GetByte(int ordinal) => _reader.GetByte(ordinal);
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) => _reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        public override char GetChar(int ordinal) => _reader.GetChar(ordinal);
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) => _reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        public override string GetDataTypeName(int ordinal) => ProviderTypeOf(_table.Columns[ordinal]).ToString();
        public override DateTime GetDateTime(int ordinal) => _reader.GetDateTime(ordinal);
        public override decimal GetDecimal(int ordinal) => _reader.GetDecimal(ordinal);
        public override double GetDouble(int ordinal) => _reader.GetDouble(ordinal);
        public override IEnumerator GetEnumerator() => new DbEnumerator(this);
        public override Type GetFieldType(int ordinal) => _reader.GetFieldType(ordinal);
        public override float GetFloat(int ordinal) => _reader.GetFloat(ordinal);
        public override Guid GetGuid(int ordinal) => _reader.GetGuid(ordinal);
        public override short GetInt16(int ordinal) => _reader.GetInt16(ordinal);
        public override int GetInt32(int ordinal) => _reader.GetInt32(ordinal);
        public override long GetInt64(int ordinal) => _reader.GetInt64(ordinal);
        public override string GetName(int ordinal) => _reader.GetName(ordinal);
        public override int GetOrdinal(string name) => _reader.GetOrdinal(name);
        public override string GetString(int ordinal) => _reader.GetString(ordinal);
        public override object GetValue(int ordinal) => _reader.GetValue(ordinal);
        public override int GetValues(object[] values) => _reader.GetValues(values);
        public override bool IsDBNull(int ordinal) => _reader.IsDBNull(ordinal);
        public override bool NextResult() => _reader.NextResult();
        public override bool Read() => _reader.Read();
        public override void Close() => _reader.Close();
    }
}
