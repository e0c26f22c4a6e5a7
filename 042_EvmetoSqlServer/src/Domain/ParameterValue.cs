namespace Evmeto.SqlServer.Domain
{
    using System;
    using System.Data;

    /// <summary>
    /// One input parameter of a command: its name, SQL Server type and value, with size,
    /// precision and scale where they must match the column. It writes itself into command text
    /// as its name.
    /// </summary>
    [Serializable]
    public class ParameterValue
    {
        public ParameterValue(string parameterName, SqlDbType providerType)
        {
            ParameterName = parameterName;
            ProviderType = providerType;
        }

        public string ParameterName { get; }

        public SqlDbType ProviderType { get; }

        public object Value { get; set; }

        public int? Size { get; set; }

        public byte? NumericPrecision { get; set; }

        public byte? NumericScale { get; set; }

        public override string ToString()
        {
            return ParameterName;
        }
    }
}
