using System.Reflection;

[assembly: AssemblyTitle("NetVidi")]
[assembly: AssemblyProduct("NetVidi")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
