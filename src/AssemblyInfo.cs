using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("FeedExpress RSS Feed Aggregator")]
[assembly: AssemblyDescription("RSS Feed Aggregator that allows to group RSS feed postings to threads based in subscription")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("To be added")]
[assembly: AssemblyProduct("To be added")]
[assembly: AssemblyTrademark("To be added")]
[assembly: AssemblyCulture("")]

[assembly: AssemblyVersion("0.0.1.247")]
[assembly: AssemblyFileVersion("0.0.1.$WCREV$")]

[assembly: AssemblyDelaySign(false)]
[assembly: AssemblyKeyFile("")]
