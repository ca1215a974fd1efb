// Stand-in for Xceed's commercial zip library, which no registry serves: only the two types
// that Xceed.GZip names, with only the members it calls.
using System;

namespace Xceed.FileSystem
{
    /// <summary>A file of Xceed's file system; 009 only passes it on.</summary>
    public abstract class AbstractFile
    {
    }
}

namespace Xceed.GZip
{
    /// <summary>Base of the gzip exceptions.</summary>
    public class GZipException : Exception
    {
        public GZipException(string message) : base(message) { }

        public GZipException(string message, Xceed.FileSystem.AbstractFile file) : base(message) { }
    }
}
