/*
 * Starts the application. It builds AppGlobals from the working directory, then checks the
 * licence. A valid licence fills the tables and runs a splash screen that carries the main form;
 * otherwise DemoForm runs instead.
 */
using QuadernoElettronico.ui;
using QuadernoElettronico.utils;
using System;
using System.IO;
using System.Windows.Forms;

namespace QuadernoElettronico
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            // The working directory, not the executable's folder, is the base for AppGlobals.
            string path = Directory.GetCurrentDirectory();
            AppGlobals appGlobals = new AppGlobals(path);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            string errMessage = "";

            if (_CheckLicenceAndPermissions(appGlobals, ref errMessage))
            {
                appGlobals.PopulateTables();

                MainForm mf = new MainForm(appGlobals);

                var splash = new CalviTo.ui.SplashScreen(Properties.Resources.logo, mf);

                Application.Run(splash);
            }
            else
            {
                DemoForm df = new DemoForm(appGlobals);

                Application.Run(df);
            }
        }

        /// <summary>
        /// Returns false with the message "Licenza assente" when no licence is loaded. Otherwise
        /// the result and message come from LicChecker.
        /// </summary>
        private static bool _CheckLicenceAndPermissions(AppGlobals appGlobals, ref string errMsg)
        {
            bool check = false;

            if (appGlobals.Licence != null)
            {
                check = utils.LicChecker.CheckLicence(appGlobals.Licence, appGlobals, ref errMsg);
            }
            else
            {
                errMsg = "Licenza assente";
            }

            return check;
        }
    }
}
