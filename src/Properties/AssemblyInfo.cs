using System.Runtime.CompilerServices;

// The tests and the start point root.URl at the stand-in server.
[assembly: InternalsVisibleTo("Fentevex.Tests")]
[assembly: InternalsVisibleTo("Launcher")]
