/*
 * Builds and holds the application's shared services, the UI resources that depend on size, and
 * the user options. The constructor reads the configuration file and then creates each service in
 * a fixed order; storage has to exist before the licence step and before options are read from it.
 * SVG icons are parsed once into a private holder and rasterised again into AppIcons bitmaps
 * whenever MainControlSize is set. The same setter rebuilds the fonts and then raises
 * MainFormSizeChanged. Options are kept as one serialized string in a storage register under a
 * fixed key.
 */
using CalviTo.config;
using QuadernoElettronico.Common;
using QuadernoElettronico.storage;
using QuadernoElettronico.ui.messages;
using QuadernoElettronico.utils;
using SkiaSharp.Extended.Svg;
using SkiaSharp.Views.Desktop;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Speech.Synthesis;
using System.Windows.Forms;

namespace QuadernoElettronico
{
    /// <summary>
    /// Single holder for configuration, storage, speech, routing, input helpers, icons and fonts;
    /// each property is set by a private _Create step during construction or by a later resize.
    /// </summary>
    public class AppGlobals
    {
        /// <summary>
        /// Parsed SVG sources, kept for the object's lifetime so icons can be rasterised again at
        /// any new size without parsing the resources again.
        /// </summary>
        private VectorIcons _vectorIcons;
        /// <summary>
        /// Backing field for MainControlSize; its width drives every icon and font size.
        /// </summary>
        private Size _mainFormSize;
        /// <summary>
        /// Replaced on every _CreateFonts call, so it holds only the font files loaded for the
        /// latest size.
        /// </summary>
        private PrivateFontCollection _pfc;
        /// <summary>
        /// Base directory for the database and licence files; font files are instead resolved
        /// against the process's current directory.
        /// </summary>
        private string _workingDir;

        /// <summary>
        /// Icon widths as fractions of MainControlSize.Width. At width 400 they give 16, 32, 76,
        /// 100 and 60 pixels for S, M, L, XL and notebook.
        /// </summary>
        private const double S_ICON_WIDTH_RATIO = 0.04;
        private const double M_ICON_WIDTH_RATIO = 0.08;
        private const double L_ICON_WIDTH_RATIO = 0.19;
        private const double XL_ICON_WIDTH_RATIO = 0.25;
        private const double NOTEBOOK_ICON_WIDTH_RATIO = 0.15;

        /// <summary>
        /// Font sizes as fractions of MainControlSize.Width. At width 400 Dimbo is 8, and the
        /// Roboto label, text, large and notebook sizes are 5.6, 4, 10 and 4.8.
        /// </summary>
        private const float FONT_RATIO_DIMBO = 0.02f;
        private const float FONT_RATIO_ROBOTO_LABEL = 0.014f;
        private const float FONT_RATIO_ROBOTO_TEXT = 0.01f;
        private const float FONT_RATIO_ROBOTO_LARGE = 0.025f;
        private const float FONT_RATIO_ROBOTO_NOTEBOOK = 0.012f;

        /// <summary>
        /// Storage register key under which the serialized Options string is saved and looked up.
        /// </summary>
        private const string OPTIONS_KEY = "QuadernoElettronico.Constants.OptionsKey";


        public UserType UserType { get; set; } = UserType.Student;
        /// <summary>
        /// Stays null when no licence file can be read, because _ReadLicence swallows the failure.
        /// </summary>
        public Licence Licence { get; set; } = null;

        /// <summary>
        /// Raised by the MainControlSize setter after icons and fonts have been rebuilt, so
        /// handlers can read the new resources straight away.
        /// </summary>
        public event EventHandler<Size> MainFormSizeChanged;

        /// <summary>
        /// The order matters. Config is read first because most steps take it. AppIcons must exist
        /// before _CreateAppIcons sets MainControlSize, since the resize disposes the old icons
        /// through it. Storage must exist before _ReadOptions queries it. The synthesizer must
        /// exist before ApplyOptions configures it.
        /// </summary>
        public AppGlobals(string workingDir)
        {
            _workingDir = workingDir;
            Config = new Config();
            Config.ReadProperties(Constants.CONFIG_FILENAME);
            _CreateAppConfig(Config);
            _CreateMessageRouter(Config);
            _CreateSynthesizer(Config);
            _CreateAppIcons(Config);
            // Fonts were already built at 400x300 when _CreateAppIcons set MainControlSize; this
            // call builds them again at that same width.
            _CreateFonts(Config);
            _CreateInteractionUtils(Config);
            _CreateStorage(Config);
            _ReadLicenceAndUpdate(Config);
            _ReadOptions();
            ApplyOptions(AppOptions);
        }

        public Config Config
        {
            get;
            private set;
        }

        public Storage Storage
        {
            get;
            private set;
        }

        public SpeechSynthesizer SpeechSynthesizer
        {
            get;
            private set;
        }

        public MessageRouter MessageRouter
        {
            get;
            private set;
        }

        public AppConfig AppConfig
        {
            get;
            private set;
        }

        public AppIcons AppIcons
        {
            get;
            set;
        }

        public System.Drawing.Font RobotoLabelFont
        {
            get;
            set;
        }

        public System.Drawing.Font RobotoTextFont
        {
            get;
            set;
        }

        public System.Drawing.Font RobotoTextLarge
        {
            get;
            set;
        }

        public System.Drawing.Font RobotoNotebook
        {
            get;
            set;
        }

        public System.Drawing.Font DimboFont
        {
            get;
            set;
        }

        public System.Drawing.Font DimboLarge
        {
            get;
            set;
        }

        /// <summary>
        /// Pixel size that the icon and font sizes derive from. Setting it also disposes and
        /// replaces every AppIcons bitmap, so callers must not cache those bitmaps across a resize.
        /// </summary>
        public Size MainControlSize
        {
            get
            {
                return _mainFormSize;
            }
            set
            {
                // The field is stored first because _ResizeIcons and _CreateFonts read the size,
                // _CreateFonts through this getter.
                _mainFormSize = value;
                _ResizeIcons(_mainFormSize);
                _CreateFonts(null);
                // Raised last, so subscribers never see a mix of old and new icons or fonts.
                MainFormSizeChanged?.Invoke(this, _mainFormSize);
            }
        }

        public MainForm MainForm
        {
            get;
            set;
        }

        public interaction.MouseLocker MouseLocker
        {
            get;
            private set;
        }

        public interaction.KeyboardShortcuts KeyboardShortcuts
        {
            get;
            private set;
        }

        public Options AppOptions
        {
            get;
            set;
        }

        /// <summary>
        /// Only voice, rate and volume are applied here; other option values are left to their
        /// consumers.
        /// </summary>
        public void ApplyOptions(Options options)
        {
            ApplyOptionsToSpeechSynthesizer(options, SpeechSynthesizer);
        }

        /// <summary>
        /// Upsert: the existing options register is reused if found; otherwise a new one is created
        /// and given the fixed key. Either way it receives the current AppOptions serialized and is
        /// written through Storage.Update.
        /// </summary>
        public void SaveOptions()
        {
            Register register = Storage.GetRegisterByKey(OPTIONS_KEY);
            if (register == null)
            {
                register = Storage.GetNewRegister();
                register.Key = OPTIONS_KEY;
            }
            register.Value = AppOptions.Serialize();
            Storage.Update(register);
        }

        /// <summary>
        /// Selecting a voice fails when the named voice is not installed. The empty catch then
        /// keeps whatever voice was active, such as the one chosen by gender hints in
        /// _CreateSynthesizer, and rate and volume are still applied.
        /// </summary>
        public void ApplyOptionsToSpeechSynthesizer(Options options, SpeechSynthesizer speechSynthesizer)
        {
            try
            {
                speechSynthesizer.SelectVoice(options.SelectedVoice);
            }
            catch
            {

            }
            // SpeechSynthesizer accepts Rate from -10 to 10 and Volume from 0 to 100 and throws
            // outside those ranges; unlike voice selection, these setters are not wrapped in a
            // try.
            speechSynthesizer.Rate = options.VoiceRate;
            speechSynthesizer.Volume = options.VoiceVolume;
        }

        /// <summary>
        /// After the tables are repopulated, options are read again from the options register, so
        /// AppOptions matches what storage now holds.
        /// </summary>
        public void PopulateTables()
        {
            Storage.PopulateTables();
            _ReadOptions();
        }

        /// <summary>
        /// Joins the filename to the working directory given to the constructor; an absolute
        /// filename replaces that directory, as Path.Combine does.
        /// </summary>
        public string GetFullPathName(string filename)
        {
            return Path.Combine(_workingDir, filename);
        }

        /// <summary>
        /// A missing register gives default Options, so AppOptions is never left unset once this
        /// has run.
        /// </summary>
        private void _ReadOptions()
        {
            Register register = Storage.GetRegisterByKey(OPTIONS_KEY);
            if (register != null)
            {
                AppOptions = Options.Deserialize(register.Value);
            }
            else
            {
                AppOptions = new Options();
            }
        }

        private void _ReadLicenceAndUpdate(Config config)
        {
            _ReadLicence();
            _UpdateLicence();
        }

        /// <summary>
        /// Any failure to locate or parse the licence file is swallowed, and Licence keeps its
        /// previous value, null at startup.
        /// </summary>
        private void _ReadLicence()
        {
            try
            {
                string fullLicenceFileName = GetFullPathName(Licence.LICENCE_FILENAME);
                Licence = Licence.GetLicence(fullLicenceFileName);
            }
            catch
            {

            }
        }

        private void _UpdateLicence()
        {
            // LicUpdater receives this whole object, so it runs after storage and configuration
            // exist.
            LicUpdater lu = new LicUpdater(this);
            lu.TryUpdate();
        }

        private void _CreateInteractionUtils(Config config)
        {
            MouseLocker = new interaction.MouseLocker();
            KeyboardShortcuts = new interaction.KeyboardShortcuts();
        }

        /// <summary>
        /// Gender defaults to female. Only the exact lowercase values "male" and "neutral" change
        /// it, so a missing key or any other spelling keeps female.
        /// </summary>
        private void _CreateSynthesizer(Config config)
        {
            SpeechSynthesizer speechSynthesizer = new SpeechSynthesizer();
            VoiceGender vg = VoiceGender.Female;
            string vgString = config.Get(Constants.VOICE_GENDER);
            switch (vgString)
            {
                case "male":
                    vg = VoiceGender.Male;
                    break;
                case "neutral":
                    vg = VoiceGender.Neutral;
                    break;
            }
            // Picks an installed voice that matches the gender hint; options applied later may
            // override it with a voice chosen by name.
            speechSynthesizer.SelectVoiceByHints(vg);
            SpeechSynthesizer = speechSynthesizer;
        }

        /// <summary>
        /// The local variable shadows the AppConfig property, which is why the final assignment
        /// goes through this.AppConfig.
        /// </summary>
        private void _CreateAppConfig(Config config)
        {
            AppConfig AppConfig = new AppConfig();

            bool? ttsBoolean = config.GetBoolean(Constants.TTS_ACTIVE);
            // A missing or unparsable TTS flag comes back as null and is treated as false.
            AppConfig.TTSActive = ttsBoolean.HasValue ? ttsBoolean.Value : false;

            // The key must be present, because Split is called directly on its value.
            string defaultNotebooksString = config.Get(Constants.DEFAULT_NOTEBOOKS);
            // Split() with no arguments splits on any whitespace and keeps empty entries. For
            // example "1 2  3" yields "1", "2", "", "3", and the empty string survives the Trim
            // below.
            string[] defaultNBparts = defaultNotebooksString.Split();
            AppConfig.DefaultNotebooks = new List<string>();
            foreach (string nbString in defaultNBparts)
            {
                AppConfig.DefaultNotebooks.Add(nbString.Trim());
            }

            AppConfig.ServerUrl = config.Get(Constants.SERVER_URL);

            this.AppConfig = AppConfig;
        }

        private void _CreateMessageRouter(Config config)
        {
            MessageRouter = new MessageRouter();
        }

        private void _CreateStorage(Config config)
        {
            string dbFilename = GetFullPathName(Constants.DB_FILENAME);
            Storage = new Storage(dbFilename, this, config);
        }

        /// <summary>
        /// Each embedded SVG resource is parsed once into _vectorIcons. The first raster set comes
        /// from assigning a 400x300 MainControlSize, after an empty AppIcons is in place for the
        /// resize to dispose.
        /// </summary>
        private void _CreateAppIcons(Config config)
        {
            _vectorIcons = new VectorIcons();
            _vectorIcons.Headphones = _LoadSvgResource(Properties.Resources.cuffie);                
            _vectorIcons.Microphone = _LoadSvgResource(Properties.Resources.microfono);
            _vectorIcons.Stop = _LoadSvgResource(Properties.Resources.stop);
            _vectorIcons.Eraser = _LoadSvgResource(Properties.Resources.gomma);
            _vectorIcons.Backpack = _LoadSvgResource(Properties.Resources.zaino);
            _vectorIcons.Camera = _LoadSvgResource(Properties.Resources.camera);
            _vectorIcons.Gear = _LoadSvgResource(Properties.Resources.settings);
            _vectorIcons.RedLink = _LoadSvgResource(Properties.Resources.redlink);
            _vectorIcons.GreenLink = _LoadSvgResource(Properties.Resources.ImmaginePerImmettereTesti);
            _vectorIcons.Book = _LoadSvgResource(Properties.Resources.book);
            _vectorIcons.Bookcase = _LoadSvgResource(Properties.Resources.libreria_pastello);
            _vectorIcons.VolumeDown = _LoadSvgResource(Properties.Resources.volume_down);
            _vectorIcons.VolumeUp = _LoadSvgResource(Properties.Resources.volume_up);
            _vectorIcons.End = _LoadSvgResource(Properties.Resources.to_end);
            _vectorIcons.Right = _LoadSvgResource(Properties.Resources.previous);
            _vectorIcons.Left = _LoadSvgResource(Properties.Resources.next);
            _vectorIcons.Blackboard = _LoadSvgResource(Properties.Resources.blackboard);

            _vectorIcons.NB1 = _LoadSvgResource(Properties.Resources.nbaquamarine);
            _vectorIcons.NB2 = _LoadSvgResource(Properties.Resources.nbazure);
            _vectorIcons.NB3 = _LoadSvgResource(Properties.Resources.nbdirt);
            _vectorIcons.NB4 = _LoadSvgResource(Properties.Resources.nbgreen);
            _vectorIcons.NB5 = _LoadSvgResource(Properties.Resources.nborange);
            _vectorIcons.NB6 = _LoadSvgResource(Properties.Resources.nbpink);
            _vectorIcons.NB7 = _LoadSvgResource(Properties.Resources.nbpurple);
            _vectorIcons.NB8 = _LoadSvgResource(Properties.Resources.nbred);
            _vectorIcons.NB9 = _LoadSvgResource(Properties.Resources.nbslate);
            _vectorIcons.NB10 = _LoadSvgResource(Properties.Resources.nbsughi);
            _vectorIcons.NB11 = _LoadSvgResource(Properties.Resources.nbviolet);
            _vectorIcons.NB12 = _LoadSvgResource(Properties.Resources.nbyellow);

            _vectorIcons.Play = _LoadSvgResource(Properties.Resources.play);
            _vectorIcons.Pause = _LoadSvgResource(Properties.Resources.pause);
            _vectorIcons.Rewind = _LoadSvgResource(Properties.Resources.rewind);
            _vectorIcons.Exit = _LoadSvgResource(Properties.Resources.exit);
            _vectorIcons.FourHeadphones = _LoadSvgResource(Properties.Resources.four_headphones);
            _vectorIcons.Tick = _LoadSvgResource(Properties.Resources.tick);
            _vectorIcons.Close = _LoadSvgResource(Properties.Resources.close);
            _vectorIcons.Maximize = _LoadSvgResource(Properties.Resources.maximize);
            _vectorIcons.Minimize = _LoadSvgResource(Properties.Resources.minimize);
            _vectorIcons.Plus = _LoadSvgResource(Properties.Resources.plus);
            _vectorIcons.Move = _LoadSvgResource(Properties.Resources.move);
            _vectorIcons.Study = _LoadSvgResource(Properties.Resources.study);
            _vectorIcons.Analytics = _LoadSvgResource(Properties.Resources.analytics);

            AppIcons ai = new AppIcons();
            AppIcons = ai;
            MainControlSize = new Size(400, 300);

        }

        /// <summary>
        /// Widths are truncated to int. At width 400 the small icon is 16 pixels, while any width
        /// under 25 makes it 0. Backpack and Bookcase are rendered twice, at medium and at
        /// extra-large width.
        /// </summary>
        private void _ResizeIcons(Size screenSize)
        {
            int iconWidthSmall = (int)(screenSize.Width * S_ICON_WIDTH_RATIO);
            int iconWidthMedium = (int)(screenSize.Width * M_ICON_WIDTH_RATIO);
            int iconWidthXLarge = (int)(screenSize.Width * XL_ICON_WIDTH_RATIO);
            int iconWidthLarge = (int)(screenSize.Width * L_ICON_WIDTH_RATIO);
            int iconWidthNotebook = (int)(screenSize.Width * NOTEBOOK_ICON_WIDTH_RATIO);

            // Frees the previous bitmaps before each property is overwritten with a new one;
            // references held elsewhere become disposed objects.
            AppIcons.DisposeIcons();
            AppIcons.Headphones = _RenderIcon(_vectorIcons.Headphones, iconWidthMedium);
            AppIcons.Microphone = _RenderIcon(_vectorIcons.Microphone, iconWidthMedium);
            AppIcons.Eraser = _RenderIcon(_vectorIcons.Eraser, iconWidthMedium);
            AppIcons.Stop = _RenderIcon(_vectorIcons.Stop, iconWidthMedium);
            AppIcons.Book = _RenderIcon(_vectorIcons.Book, iconWidthMedium);
            AppIcons.BackpackSmall = _RenderIcon(_vectorIcons.Backpack, iconWidthMedium);
            AppIcons.BackpackLarge = _RenderIcon(_vectorIcons.Backpack, iconWidthXLarge);
            AppIcons.BookcaseSmall = _RenderIcon(_vectorIcons.Bookcase, iconWidthMedium);
            AppIcons.BookcaseLarge = _RenderIcon(_vectorIcons.Bookcase, iconWidthXLarge);
            AppIcons.Camera = _RenderIcon(_vectorIcons.Camera, iconWidthMedium);
            AppIcons.End = _RenderIcon(_vectorIcons.End, iconWidthMedium);
            AppIcons.Gear = _RenderIcon(_vectorIcons.Gear, iconWidthMedium);
            AppIcons.GreenLink = _RenderIcon(_vectorIcons.GreenLink, iconWidthSmall);
            AppIcons.Left = _RenderIcon(_vectorIcons.Left, iconWidthMedium);
            AppIcons.RedLink = _RenderIcon(_vectorIcons.RedLink, iconWidthMedium);
            AppIcons.Right = _RenderIcon(_vectorIcons.Right, iconWidthMedium);
            AppIcons.VolumeDown = _RenderIcon(_vectorIcons.VolumeDown, iconWidthMedium);
            AppIcons.VolumeUp = _RenderIcon(_vectorIcons.VolumeUp, iconWidthMedium);
            AppIcons.Blackboard = _RenderIcon(_vectorIcons.Blackboard, iconWidthLarge);
            AppIcons.Maximize = _RenderIcon(_vectorIcons.Maximize, iconWidthMedium);
            AppIcons.Minimize = _RenderIcon(_vectorIcons.Minimize, iconWidthMedium);
            AppIcons.Analytics = _RenderIcon(_vectorIcons.Analytics, iconWidthMedium);
            AppIcons.Study = _RenderIcon(_vectorIcons.Study, iconWidthMedium);


            AppIcons.Notebook1 = _RenderIcon(_vectorIcons.NB1, iconWidthNotebook);
            AppIcons.Notebook2 = _RenderIcon(_vectorIcons.NB2, iconWidthNotebook);
            AppIcons.Notebook3 = _RenderIcon(_vectorIcons.NB3, iconWidthNotebook);
            AppIcons.Notebook4 = _RenderIcon(_vectorIcons.NB4, iconWidthNotebook);
            AppIcons.Notebook5 = _RenderIcon(_vectorIcons.NB5, iconWidthNotebook);
            AppIcons.Notebook6 = _RenderIcon(_vectorIcons.NB6, iconWidthNotebook);
            AppIcons.Notebook7 = _RenderIcon(_vectorIcons.NB7, iconWidthNotebook);
            AppIcons.Notebook8 = _RenderIcon(_vectorIcons.NB8, iconWidthNotebook);
            AppIcons.Notebook9 = _RenderIcon(_vectorIcons.NB9, iconWidthNotebook);
            AppIcons.Notebook10 = _RenderIcon(_vectorIcons.NB10, iconWidthNotebook);
            AppIcons.Notebook11 = _RenderIcon(_vectorIcons.NB11, iconWidthNotebook);
            AppIcons.Notebook12 = _RenderIcon(_vectorIcons.NB12, iconWidthNotebook);

            AppIcons.Play = _RenderIcon(_vectorIcons.Play, iconWidthSmall);
            AppIcons.Pause = _RenderIcon(_vectorIcons.Pause, iconWidthSmall);
            AppIcons.Rewind = _RenderIcon(_vectorIcons.Rewind, iconWidthSmall);
            AppIcons.Exit = _RenderIcon(_vectorIcons.Exit, iconWidthMedium);
            AppIcons.FourHeadphones = _RenderIcon(_vectorIcons.FourHeadphones, iconWidthMedium);
            AppIcons.Tick = _RenderIcon(_vectorIcons.Tick, iconWidthMedium);
            AppIcons.Close = _RenderIcon(_vectorIcons.Close, iconWidthMedium);
            AppIcons.Plus = _RenderIcon(_vectorIcons.Plus, iconWidthMedium);
            AppIcons.Move = _RenderIcon(_vectorIcons.Move, iconWidthMedium);

        }





        /// <summary>
        /// Sizes come from the current MainControlSize width. For example, width 400 gives Roboto
        /// label 5.6, text 4, large 10 and notebook 4.8, and Dimbo 8 and DimboLarge 10.
        /// </summary>
        private void _CreateFonts(Config config)
        {
            // A fresh collection on each call, so the Families lookups below see only the files
            // added here.
            _pfc = new PrivateFontCollection();
            _pfc.AddFontFile(Path.Combine("data", "Roboto.ttf"));
            // Families[0] is the only family loaded at this point, which is Roboto.
            FontFamily roboto = _UsableFamily(_pfc.Families[0]);
            RobotoLabelFont = new Font(roboto, (float)(this.MainControlSize.Width * FONT_RATIO_ROBOTO_LABEL), FontStyle.Regular);
            RobotoTextFont = new Font(roboto, (float)(this.MainControlSize.Width * FONT_RATIO_ROBOTO_TEXT), FontStyle.Regular);
            RobotoTextLarge = new Font(roboto, (float)(this.MainControlSize.Width * FONT_RATIO_ROBOTO_LARGE), FontStyle.Regular);
            RobotoNotebook = new Font(roboto, (float)(this.MainControlSize.Width * FONT_RATIO_ROBOTO_NOTEBOOK), FontStyle.Regular);
            _pfc.AddFontFile(Path.Combine("data", "Dimbo.ttf"));
            // Families[0] is read again once the collection holds both files, and that family
            // builds DimboFont and DimboLarge.
            FontFamily dimbo = _UsableFamily(_pfc.Families[0]);
            DimboFont = new Font(dimbo, (float)(this.MainControlSize.Width * FONT_RATIO_DIMBO));
            DimboLarge = new Font(dimbo, (float)(this.MainControlSize.Width * FONT_RATIO_ROBOTO_LARGE));



        }

        /// <summary>
        /// libgdiplus (Mono) cannot measure a font made from a private collection's family, so
        /// there the family of the same name installed on the system is used.
        /// </summary>
        private static FontFamily _UsableFamily(FontFamily family)
        {
            // Type.GetType returns null when no Mono.Runtime type exists, and then the private
            // family is used unchanged.
            return Type.GetType("Mono.Runtime") == null ? family : new FontFamily(family.Name);
        }

        /// <summary>
        /// Parses SVG bytes through a memory stream. The parsed Picture lives on in the returned
        /// SKSvg after the stream is closed.
        /// </summary>
        private SKSvg _LoadSvgResource(byte[] data)
        {
            SKSvg svg = new SKSvg();
            using (MemoryStream ms = new MemoryStream(data))
            {
                svg.Load(ms);
            }
            return svg;
        }

        /// <summary>
        /// Scales the SVG's cull rectangle uniformly to the requested width. For example, a 100x50
        /// rectangle at width 32 gives coeff 0.32 and a 32x16 bitmap.
        /// </summary>
        private Bitmap _RenderIcon(SKSvg svg, int rasterWidth)
        {
            SkiaSharp.SKRect bounds = svg.Picture.CullRect;
            // Height follows the SVG's aspect ratio and is truncated to int.
            int rasterHeight = (int)(rasterWidth * (bounds.Height / bounds.Width));
            float coeff = rasterWidth / bounds.Width;
            SkiaSharp.SKMatrix matrix = SkiaSharp.SKMatrix.MakeScale(coeff, coeff);
            using (SkiaSharp.SKBitmap imgForNotebooks = new SkiaSharp.SKBitmap(
                rasterWidth, rasterHeight, false))
            {
                using (SkiaSharp.SKCanvas canvasForNotebooks = new
                    SkiaSharp.SKCanvas(imgForNotebooks))
                {
                    // Clears to transparent first so that areas the picture does not paint stay
                    // see-through in the icon.
                    imgForNotebooks.Erase(SkiaSharp.SKColors.Transparent);
                    canvasForNotebooks.DrawPicture(svg.Picture, ref matrix);
                    // Converts to a System.Drawing bitmap for WinForms. The using blocks still
                    // dispose the Skia canvas and bitmap after this value is produced.
                    return imgForNotebooks.ToBitmap();
                }
            }
        }


        /// <summary>
        /// Parsed SVG sources that feed _ResizeIcons; one source can back several AppIcons sizes,
        /// as Backpack and Bookcase do.
        /// </summary>
        private class VectorIcons
        {
            public SKSvg Headphones { get; set; }
            public SKSvg Microphone { get; set; }
            public SKSvg Eraser { get; set; }
            public SKSvg Stop { get; set; }
            public SKSvg Backpack { get; set; }
            public SKSvg Camera { get; set; }
            public SKSvg Gear { get; set; }
            public SKSvg RedLink { get; set; }
            public SKSvg GreenLink { get; set; }
            public SKSvg Book { get; set; }
            public SKSvg Bookcase { get; set; }
            public SKSvg VolumeUp { get; set; }
            public SKSvg VolumeDown { get; set; }
            public SKSvg End { get; set; }
            public SKSvg Right { get; set; }
            public SKSvg Left { get; set; }
            public SKSvg Blackboard { get; set; }

            public SKSvg NB1 { get; set; }
            public SKSvg NB2 { get; set; }
            public SKSvg NB3 { get; set; }
            public SKSvg NB4 { get; set; }
            public SKSvg NB5 { get; set; }
            public SKSvg NB6 { get; set; }
            public SKSvg NB7 { get; set; }
            public SKSvg NB8 { get; set; }
            public SKSvg NB9 { get; set; }
            public SKSvg NB10 { get; set; }
            public SKSvg NB11 { get; set; }
            public SKSvg NB12 { get; set; }

            public SKSvg Play { get; set; }
            public SKSvg Pause { get; set; }
            public SKSvg Rewind { get; set; }
            public SKSvg Exit { get; set; }
            public SKSvg FourHeadphones { get; set; }
            public SKSvg Tick { get; set; }
            public SKSvg Close { get; set; }
            public SKSvg Maximize { get; set; }
            public SKSvg Minimize { get; set; }
            public SKSvg Plus { get; set; }
            public SKSvg Move { get; set; }
            public SKSvg Study { get; set; }
            public SKSvg Analytics { get; set; }
        }
    }

    /// <summary>
    /// Startup settings taken from the configuration file: the speech flag, the default notebook
    /// names split from one whitespace-separated value, and the server URL.
    /// </summary>
    public class AppConfig
    {
        public bool TTSActive
        {
            get;
            set;
        }

        public List<string> DefaultNotebooks
        {
            get;
            set;
        }

        public string ServerUrl
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Raster icons for the current MainControlSize, replaced as a set on each resize; a bitmap
    /// taken from here is valid only until the next resize.
    /// </summary>
    public class AppIcons
    {
        public Bitmap Headphones
        {
            get;
            set;
        }

        public Bitmap Microphone
        {
            get;
            set;
        }

        public Bitmap Eraser
        {
            get;
            set;
        }

        public Bitmap Stop
        {
            get;
            set;
        }

        public Bitmap Book
        {
            get;
            set;
        }

        public Bitmap BackpackSmall
        {
            get;
            set;
        }

        public Bitmap BackpackLarge
        {
            get;
            set;
        }

        public Bitmap BookcaseSmall
        {
            get;
            set;
        }

        public Bitmap BookcaseLarge
        {
            get;
            set;
        }

        public Bitmap Camera
        {
            get;
            set;
        }

        public Bitmap End
        {
            get;
            set;
        }

        public Bitmap Gear
        {
            get;
            set;
        }

        public Bitmap GreenLink
        {
            get;
            set;
        }

        public Bitmap Left
        {
            get;
            set;
        }

        public Bitmap RedLink
        {
            get;
            set;
        }

        public Bitmap Right
        {
            get;
            set;
        }

        public Bitmap VolumeDown
        {
            get;
            set;
        }

        public Bitmap VolumeUp
        {
            get;
            set;
        }

        public Bitmap Blackboard
        {
            get;
            set;
        }



        public Bitmap Notebook1
        {
            get;
            set;
        }

        public Bitmap Notebook2
        {
            get;
            set;
        }

        public Bitmap Notebook3
        {
            get;
            set;
        }

        public Bitmap Notebook4
        {
            get;
            set;
        }

        public Bitmap Notebook5
        {
            get;
            set;
        }

        public Bitmap Notebook6
        {
            get;
            set;
        }

        public Bitmap Notebook7
        {
            get;
            set;
        }

        public Bitmap Notebook8
        {
            get;
            set;
        }

        public Bitmap Notebook9
        {
            get;
            set;
        }

        public Bitmap Notebook10
        {
            get;
            set;
        }

        public Bitmap Notebook11
        {
            get;
            set;
        }

        public Bitmap Notebook12
        {
            get;
            set;
        }

        public Bitmap Play
        {
            get;
            set;
        }

        public Bitmap Pause
        {
            get;
            set;
        }

        public Bitmap Rewind
        {
            get;
            set;
        }

        public Bitmap Exit
        {
            get;
            set;
        }

        public Bitmap FourHeadphones
        {
            get;
            set;
        }

        public Bitmap Tick
        {
            get;
            set;
        }

        public Bitmap Close
        {
            get;
            set;
        }

        public Bitmap Maximize
        {
            get;
            set;
        }

        public Bitmap Minimize
        {
            get;
            set;
        }

        public Bitmap Plus
        {
            get;
            set;
        }

        public Bitmap Move
        {
            get;
            set;
        }

        public Bitmap Study
        {
            get;
            set;
        }

        public Bitmap Analytics
        {
            get;
            set;
        }

        /// <summary>
        /// Maps the exact strings "1" to "12" to the matching notebook bitmap; any other name,
        /// including null or "01", returns null.
        /// </summary>
        public Bitmap IconFromNotebookName(string name)
        {
            Bitmap bmp = null;
            switch(name)
            {
                case "1":
                    bmp = Notebook1;
                    break;
                case "2":
                    bmp= Notebook2;
                    break;
                case "3":
                    bmp= Notebook3;
                    break;
                case "4":
                    bmp = Notebook4;
                    break;
                case "5":
                    bmp = Notebook5;
                    break;
                case "6":
                    bmp = Notebook6;
                    break;
                case "7":
                    bmp = Notebook7;
                    break;
                case "8":
                    bmp = Notebook8;
                    break;
                case "9":
                    bmp = Notebook9;
                    break;
                case "10":
                    bmp = Notebook10;
                    break;
                case "11":
                    bmp = Notebook11;
                    break;
                case "12":
                    bmp = Notebook12;
                    break;
            }
            return bmp;
        }

        /// <summary>
        /// The null-conditional calls let this run on the first resize, when no bitmap exists yet.
        /// It disposes but does not clear the properties, so they must be reassigned, as
        /// _ResizeIcons does.
        /// </summary>
        internal void DisposeIcons()
        {
            Headphones?.Dispose();
            Microphone?.Dispose();
            Eraser?.Dispose();
            Stop?.Dispose();
            Book?.Dispose();
            BookcaseSmall?.Dispose();
            BookcaseLarge?.Dispose();
            BackpackSmall?.Dispose();
            BackpackLarge?.Dispose();
            Camera?.Dispose();
            End?.Dispose();
            Gear?.Dispose();
            GreenLink?.Dispose();
            Left?.Dispose();
            RedLink?.Dispose();
            Right?.Dispose();
            VolumeDown?.Dispose();
            VolumeUp?.Dispose();
            Blackboard?.Dispose();
            Notebook1?.Dispose();
            Notebook2?.Dispose();
            Notebook3?.Dispose();
            Notebook4?.Dispose();
            Notebook5?.Dispose();
            Notebook6?.Dispose();
            Notebook7?.Dispose();
            Notebook8?.Dispose();
            Notebook9?.Dispose();
            Notebook10?.Dispose();
            Notebook11?.Dispose();
            Notebook12?.Dispose();
            Play?.Dispose();
            Pause?.Dispose();
            Rewind?.Dispose();
            Exit?.Dispose();
            FourHeadphones?.Dispose();
            Tick?.Dispose();
            Close?.Dispose();
            Maximize?.Dispose();
            Minimize?.Dispose();
            Plus?.Dispose();
            Move?.Dispose();
            Study?.Dispose();
            Analytics?.Dispose();
        }

    }

}
