/*
 * Loads a font from a font file through a private font collection. The overloads default to
 * regular style and point units.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;

namespace CalviTo.ui.fonts
{
    public class Utils
    {
        /// <summary>
        /// Kept for the life of the program: fonts made from a collection fail once it is freed.
        /// </summary>
        private static readonly List<PrivateFontCollection> _collections = new List<PrivateFontCollection>();

        public static System.Drawing.Font GetFontFromFile(string filename, float emSize, FontStyle style, GraphicsUnit units)
        {
            PrivateFontCollection pfc = new PrivateFontCollection();
            pfc.AddFontFile(filename);
            // Each call adds a new collection, even for a file that is already loaded.
            _collections.Add(pfc);
            // Only the first family in the file is used.
            return new Font(pfc.Families[0], emSize, style, units);
        }

        public static Font GetFontFromFile(string filename, float emSize, FontStyle style)
        {
            return Utils.GetFontFromFile(filename, emSize, style, GraphicsUnit.Point);
        }

        public static Font GetFontFromFile(string filename, float emSize)
        {
            return Utils.GetFontFromFile(filename, emSize, FontStyle.Regular);
        }
    }
}
