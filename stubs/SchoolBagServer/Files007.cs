// Server replacement, 007's file area: a plain static-file route standing in for the file
// servers the program downloads from (update files, homework attachments, app packages).
// GET /static/<path> returns the bytes of static/<path> beside the server; a missing file is 404.
using System;
using System.IO;

namespace SchoolBagServer
{
    public static partial class Server
    {
        [Route("/static/*")]
        static object StaticFile(Request r)
        {
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "static"));
            string path = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(r.Path.Substring("/static/".Length))));
            if (!path.StartsWith(root + Path.DirectorySeparatorChar) || !File.Exists(path))
                return Response.Text(404, "no such file: " + r.Path);
            return File.ReadAllBytes(path);
        }
    }
}
