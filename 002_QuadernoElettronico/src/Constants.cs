/*
 * Holds the application's shared settings: file names, option key names, the notebook cover
 * identifiers with their index and colour tables, and the Italian texts shown to the user.
 * Everything is static, so any class reads these values directly without an instance.
 */
using System.Collections.Generic;
using System.Drawing;

namespace QuadernoElettronico
{
    public class Constants
    {
        /// <summary>
        /// MainForm reads this flag, and the window is made TopMost only when it is false.
        /// </summary>
        public static bool DEBUG = true;
        public static string CONFIG_FILENAME = "config.set";
        public static string DB_FILENAME = "quaderno.qel";

        public static string TTS_ACTIVE = "tts-active";
        public static string VOICE_GENDER = "voice-gender";
        public static string DEFAULT_NOTEBOOKS = "default-notebooks";
        public static string DEFAULT_ADMIN_PASSWORD = "default-admin-password";
        public static string SERVER_URL = "server-url";

        /// <summary>
        /// Maps a zero-based position 0–11 to cover identifiers "1"–"12". The constants are
        /// compile-time strings, so this initializer can use them even though they are declared
        /// further down.
        /// </summary>
        public static Dictionary<int, string> INDEX_TO_NOTEBOOK_COVER = new Dictionary<int, string>()
        {
          { 0, NB1 }, { 1, NB2 }, { 2, NB3 }, { 3, NB4 }, { 4, NB5 }, { 5, NB6 },
          { 6, NB7 }, { 7, NB8 }, { 8, NB9 }, { 9, NB10 }, { 10, NB11 }, { 11, NB12 }
        };

        /// <summary>
        /// Keyed by the same cover strings as the index table, so a cover from that table looks up
        /// its colour here. The order of the entries does not matter for lookup. An identifier
        /// outside "1"–"12" makes the indexer throw KeyNotFoundException.
        /// </summary>
        public static Dictionary<string, Color> NB_TO_COLOR = new Dictionary<string, Color>()
        {
          {NB5, Color.FromArgb(255, 153, 85)}, {NB4, Color.FromArgb(188, 211, 95)}, {NB12, Color.FromArgb(255, 221, 85)},
            {NB8, Color.FromArgb(255, 42, 42)}, {NB1, Color.FromArgb(135, 222, 205)}, {NB6, Color.FromArgb(255, 170, 170)},
            {NB7, Color.FromArgb(170, 135, 222)}, {NB2, Color.FromArgb(85, 221, 255)}, {NB9, Color.FromArgb(147, 172, 167)},
            {NB10, Color.FromArgb(222, 135, 170)}, {NB11, Color.FromArgb(128, 128, 255)}, {NB3, Color.FromArgb(222, 205, 135)}
        };

        public const string ASK_FOR_PASSWORD = "Inserisci la password";
        public const string WRONG_PASSWORD = "Password errata";

        public const string DEFAULT_PAGE_TITLE = "Titolo pagina";

        public const string CONTACTS =
          "Contatti JALBENIA:\r\nemail: info@supporto-quaderno.example\r\nTelefono/Whatsapp: +39 3330000000";

        public const string EXIT_QUESTION = "Vuoi uscire?";
        public const string RECORDING_DELETE_QUESTION = "Vuoi eliminare la registrazione?";

        public const string ERR_EXPIRED_DATE =
          "La licenza sembra non essere più valida.\r\nSi ricorda che nella versiona demo di Audioquaderno DSA è necessario avere una connessione internet funzionante per l'utilizzo del programma.";
        public const string ERR_UNAUTHORIZED_MACHINE =
          "Questo dispositivo non è autorizzato";
        public const string ERR_INVALID_SIGNATURE =
          "La licenza è stata manipolata e non è più valida.";

        /// <summary>
        /// Cover identifiers are the numbers 1 to 12 written as strings. Both tables key on these
        /// values.
        /// </summary>
        public const string NB1 = "1";
        public const string NB2 = "2";
        public const string NB3 = "3";
        public const string NB4 = "4";
        public const string NB5 = "5";
        public const string NB6 = "6";
        public const string NB7 = "7";
        public const string NB8 = "8";
        public const string NB9 = "9";
        public const string NB10 = "10";
        public const string NB11 = "11";
        public const string NB12 = "12";

        public const string OPTIONS_KEY = "QuadernoElettronico.Constants.OptionsKey";
    }
}
