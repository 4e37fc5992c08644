// Point3D, as parts 003, 005 and 008 call the model-space point, is 002's Vector32 under another
// name: the same double X, Y, Z with Zero, Parse, Format, Length, Dot and IsNonFinite.
global using Point3D = Plugin.Interopability.Vector32;
