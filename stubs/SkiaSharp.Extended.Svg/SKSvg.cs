// Stand-in for SkiaSharp.Extended.Svg's SKSvg (package not served): parses the SVG through the
// served Svg.Skia and keeps its picture.
using System.IO;

namespace SkiaSharp.Extended.Svg
{
    public class SKSvg
    {
        private readonly global::Svg.Skia.SKSvg _svg = new global::Svg.Skia.SKSvg();

        public SKPicture Picture { get; private set; }

        public SKPicture Load(Stream stream)
        {
            Picture = _svg.Load(stream);
            return Picture;
        }
    }
}
