// The name helpers (Strings) and DataRow readers (DataRowEx) are compiled from the SQL Server
// module's files.
global using Evmeto.SqlServer.Domain;
