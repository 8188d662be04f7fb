using System.Drawing;
using System.Drawing.Text;

namespace CalviTo.ui.fonts
{
    public class Utils
    {
        /// <summary>
        /// Uses the first family in the file; a file with no family makes Families[0] throw.
        /// </summary>
        public static System.Drawing.Font GetFontFromFile(string filename, float emSize, FontStyle style, GraphicsUnit units)
        {
            PrivateFontCollection pfc = new PrivateFontCollection();
            pfc.AddFontFile(filename);
            return new Font(pfc.Families[0], emSize, style, units);
        }

        public static Font GetFontFromFile(string filename, float emSize, FontStyle style)
        {
            // Size is in points unless a unit is given.
            return Utils.GetFontFromFile(filename, emSize, style, GraphicsUnit.Point);
        }

        public static Font GetFontFromFile(string filename, float emSize)
        {
            return Utils.GetFontFromFile(filename, emSize, FontStyle.Regular);
        }
    }
}
