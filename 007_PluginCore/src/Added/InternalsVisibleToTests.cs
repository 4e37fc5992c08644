using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("CalbedexBIM.Tests")]
