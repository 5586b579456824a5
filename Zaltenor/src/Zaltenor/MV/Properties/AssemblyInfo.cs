using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("Zaltenor")]
[assembly: AssemblyDescription("E-mail viewer for EML, MSG, MHT files and PST, OST, MBOX containers")]
[assembly: AssemblyCompany("Zaltenor")]
[assembly: AssemblyProduct("Zaltenor Mail Viewer")]
[assembly: AssemblyCopyright("Copyright © Zaltenor")]
[assembly: ComVisible(false)]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Zaltenor.Tests")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
