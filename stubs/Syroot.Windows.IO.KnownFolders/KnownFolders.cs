// Stand-in for Syroot.Windows.IO.KnownFolders (package not served): Desktop, Documents and
// Downloads of the current user. On Windows they are the profile's folders; elsewhere the XDG
// user folders (~/.config/user-dirs.dirs, else ~/Desktop, ~/Documents, ~/Downloads). A missing
// folder is created, as these always exist on Windows.
using System;
using System.IO;
using System.Linq;

namespace Syroot.Windows.IO
{
    public class KnownFolder
    {
        private readonly string _xdgName;
        private readonly string _defaultName;

        internal KnownFolder(string xdgName, string defaultName)
        {
            _xdgName = xdgName;
            _defaultName = defaultName;
        }

        public string ExpandedPath
        {
            get
            {
                string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                string path = Path.Combine(home, _defaultName);
                string userDirs = Path.Combine(home, ".config", "user-dirs.dirs");
                if (Environment.OSVersion.Platform != PlatformID.Win32NT && File.Exists(userDirs))
                {
                    string line = File.ReadAllLines(userDirs)
                        .FirstOrDefault(l => l.StartsWith("XDG_" + _xdgName + "_DIR="));
                    if (line != null)
                        path = line.Substring(line.IndexOf('=') + 1).Trim('"').Replace("$HOME", home);
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    public static class KnownFolders
    {
        public static KnownFolder Desktop { get; } = new KnownFolder("DESKTOP", "Desktop");
        public static KnownFolder Documents { get; } = new KnownFolder("DOCUMENTS", "Documents");
        public static KnownFolder Downloads { get; } = new KnownFolder("DOWNLOAD", "Downloads");
    }
}
