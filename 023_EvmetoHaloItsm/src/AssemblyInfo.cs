using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyCompany("Evmeto")]
[assembly: AssemblyProduct("Halo PowerShell Module")]
[assembly: AssemblyTitle("Halo PowerShell Module")]

[assembly: ComVisible(false)]
[assembly: Guid("51aa9b19-2094-41fd-a467-a13af574117e")]
[assembly: InternalsVisibleTo("Evmeto.HaloTest")]

[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
