using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

[assembly: AssemblyCompany("Example Assistive Lab")]
[assembly: AssemblyCopyright("Copyright (C) 2015")]
[assembly: AssemblyTitle("Camera Mouse 2015")]
[assembly: AssemblyDescription("Camera Mouse console application.")]
[assembly: AssemblyProduct("Camera Mouse 2015")]
[assembly: AssemblyVersion("1.2")]
[assembly: InternalsVisibleTo("CameraMouse.Tests")]
