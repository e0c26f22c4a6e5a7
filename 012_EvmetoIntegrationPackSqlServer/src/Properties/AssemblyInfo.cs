using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("012_EvmetoIntegrationPackSqlServer.Tests")]
