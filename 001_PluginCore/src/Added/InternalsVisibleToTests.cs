// Lets the test project reach the add-in's internal classes.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("CalbedexBIM.Tests")]
