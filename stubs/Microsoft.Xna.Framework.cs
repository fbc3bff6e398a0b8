// Stand-in for the XNA Framework: the source of two empty placeholder assemblies, built by
// localroot.sh as Microsoft.Xna.Framework.dll and Microsoft.Xna.Framework.Game.dll.
// SampleCompiler only hands them to the compiler as references.
