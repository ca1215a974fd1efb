/*
 * Reports gzip data whose internal structure cannot be read, passing the message and, when known,
 * the file on to GZipException.
 */
using Xceed.FileSystem;

namespace Xceed.GZip
{
  public class InvalidGZipStructureException : GZipException
  {
    /// <summary>
    /// Falls back to the default corruption message.
    /// </summary>
    public InvalidGZipStructureException( AbstractFile gzipFile )
      : this( DefaultMessage, gzipFile )
    {
    }

    public InvalidGZipStructureException( string message, AbstractFile gzipFile )
      : base( message, gzipFile )
    {
    }


    /// <summary>
    /// Omits the file for callers without one.
    /// </summary>
    internal InvalidGZipStructureException( string message )
      : base( message )
    {
    }


    private const string DefaultMessage = "The internal structure of the gzip file is invalid. The file may be corrupted, or it may not be a gzip file.";
  }
}
