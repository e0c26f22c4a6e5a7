// The name helpers (Strings), DataRow readers (DataRowEx) and SQL type rules (SqlDbTypeEx) are
// compiled from the SQL Server module's files.
global using Evmeto.SqlServer.Domain;
