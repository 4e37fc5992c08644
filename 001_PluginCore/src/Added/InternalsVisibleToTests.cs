// Lets the test project reach the add-in's internal classes (attribute allows repeats across parts).
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("CalbedexBIM.Tests")]
