/*
 * Looks for a licence file on the user's Desktop, in Documents and in Downloads, in that order. A
 * readable licence is adopted into AppGlobals and copied over the application's own licence file
 * when none is loaded or when its date is later. Because each folder is compared with whatever was
 * adopted before it, the latest date wins, and on equal dates the earlier folder wins.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Syroot.Windows.IO;

namespace QuadernoElettronico.utils
{
    class LicUpdater
    {
        AppGlobals _appGlobals;

        public LicUpdater(AppGlobals appGlobals)
        {
            _appGlobals = appGlobals;
        }

        public void TryUpdate()
        {
            // Desktop
            string desktopDir = KnownFolders.Desktop.ExpandedPath;

            // Documents
            string documentsDir = KnownFolders.Documents.ExpandedPath;

            // Downloads
            string downloadsDir = KnownFolders.Downloads.ExpandedPath;


            _ProcessDirectory(desktopDir);
            _ProcessDirectory(documentsDir);
            _ProcessDirectory(downloadsDir);
        }

        private void _ProcessDirectory(string path)
        {
            // The licence file name is used as the search pattern, and only the top level of the
            // folder is searched. If several files match, the first returned is used.
            string[] files = Directory.GetFiles(path, Common.Licence.LICENCE_FILENAME);

            if (files.Length > 0)
            {
                string sourceLicencePath = files[0];
                
                Common.Licence storedLic = Common.Licence.GetLicence(sourceLicencePath);

                if (storedLic != null)
                {
                    if (_appGlobals.Licence == null)
                    {
                        _appGlobals.Licence = storedLic;

                       File.Copy(sourceLicencePath, _appGlobals.GetFullPathName(Common.Licence.LICENCE_FILENAME), true);
                    }
                    else
                    {
                        // A negative result means the loaded licence is dated before the one
                        // found, so the found one replaces it.
                        int k = DateTime.Compare(_appGlobals.Licence.Date, storedLic.Date);
                        
                        if (k < 0)
                        {
                            _appGlobals.Licence = storedLic;

                        File.Copy(sourceLicencePath, _appGlobals.GetFullPathName(Common.Licence.LICENCE_FILENAME), true);
                        }
                    }
                }

            }
        }
    }
}
