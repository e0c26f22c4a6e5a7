using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("042_EvmetoSqlServer.Tests")]
