using System.Reflection;

[assembly: AssemblyTitle("Zaltenor.Core")]
[assembly: AssemblyCompany("Zaltenor")]
[assembly: AssemblyProduct("Zaltenor")]
[assembly: AssemblyVersion("1.0.0.0")]
