/*
 * Turns a file name into a path inside the per-user Personal folder by joining the two with
 * Path.Combine.
 */
using System;
using System.IO;
using Quadarix.Mobile.Core;
using Environment = System.Environment;

namespace Quadarix.Mobile.AndroidApp
{
    public class FolderFinder : IFolderPath
    {
        public string GetFilepath(string filename)
        {
            var path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            return Path.Combine(path, filename);
        }
    }
}
