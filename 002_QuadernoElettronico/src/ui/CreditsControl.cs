using System.ComponentModel;
using System.Windows.Forms;

namespace QuadernoElettronico.ui
{
    /// <summary>
    /// Credits of the program and of the outside components it uses, with a way back to the
    /// classes.
    /// </summary>
    public class CreditsControl : UserControl, IQEControl
    {
        private const string CREDITS =
            "Quaderno Elettronico\r\n\r\n" +
            "Componenti utilizzati:\r\n" +
            "Newtonsoft.Json (MIT)\r\n" +
            "Dapper (Apache 2.0)\r\n" +
            "Microsoft.Data.Sqlite e SQLite (MIT, pubblico dominio)\r\n" +
            "LightningDB e LMDB (OpenLDAP)\r\n" +
            "NAudio (MIT)\r\n" +
            "SkiaSharp e Svg.Skia (MIT)\r\n" +
            "PdfPig (Apache 2.0)\r\n" +
            "Open XML SDK (MIT)\r\n" +
            "Font Roboto (Apache 2.0) e Dimbo";

        private AppGlobals _appGlobals;

        private IContainer components = null;

        public CreditsControl(AppGlobals appGlobals)
        {
            InitializeComponent();
            _appGlobals = appGlobals;
        }

        public void InitControl()
        {
            Label title = new Label();
            title.AutoSize = true;
            title.Text = "Crediti";
            title.Font = _appGlobals.DimboLarge;
            this.Controls.Add(title);
            Utils.CenterControlHorizontally(title, 0.05f);

            Label credits = new Label();
            credits.AutoSize = true;
            credits.Text = CREDITS;
            credits.Font = _appGlobals.RobotoLabelFont;
            this.Controls.Add(credits);
            Utils.CenterControlHorizontally(credits, 0.2f);

            Button btnBack = Utils.CreateStandardButton(_appGlobals.AppIcons.BookcaseSmall);
            btnBack.Click += (s, e) => _appGlobals.MainForm.GoToClasses();
            this.Controls.Add(btnBack);
            Utils.PlaceControlAtRelativePosition(btnBack, 0.05f, 0.84f);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
