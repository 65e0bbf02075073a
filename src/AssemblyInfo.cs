using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.

// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version 
//      Build Number
//      Revision
//
[assembly: AssemblyVersion("1.3.0.1")]

[assembly: AssemblyTitle("AIWar")]
[assembly: AssemblyDescription("AIWar Client Application for http://game-site.example")]
[assembly: AssemblyProduct("AIWar")]
[assembly: AssemblyCopyright("Copyright © Example Author")]
[assembly: AssemblyCompany("Example Author")]
// Setting ComVisible to false makes the types in this assembly not visible 
// to COM components.  If you need to access a type in this assembly from 
// COM, set the ComVisible attribute to true on that type.
[assembly: ComVisible(false)]
// The following GUID is for the ID of the typelib if this project is exposed to COM

[assembly: Guid("0750F9EC-35D4-4A1B-A3B9-D26E8015908E")]
