// Stand-in for Android: the Android.Graphics types that the app uses. Nothing is rasterised: a
// Canvas records the texts and bitmaps drawn on it, a Bitmap has a size and the name of the
// resource it was decoded from.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using Android.Content.Res;
using Android.Runtime;

namespace Android.Graphics
{
    public sealed class Bitmap : Java.Lang.Object
    {
        internal Bitmap(int width, int height, string name)
        {
            if (width <= 0 || height <= 0)
                throw new Java.Lang.IllegalArgumentException("width and height must be > 0");
            Width = width;
            Height = height;
            Name = name;
        }

        public int Width { get; }

        public int Height { get; }

        /// <summary>The resource (or file) it was decoded from; null for a bitmap made in code.</summary>
        internal string Name { get; }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => new Bitmap(dstWidth, dstHeight, src.Name);

        public static Bitmap CreateBitmap(Bitmap src) => new Bitmap(src.Width, src.Height, src.Name);

        /// <summary>Writes a blank (white) PNG of the bitmap's size.</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            // Format and quality are ignored, so the output is always an all-white 8-bit greyscale
            // PNG of Width by Height. Android instead encodes the bitmap's real pixels in the
            // requested format.
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            BigEndian(header, 0, Width);
            BigEndian(header, 4, Height);
            header[8] = 8;
            header[9] = 0;
            Chunk(png, "IHDR", header);
            var pixels = new MemoryStream();
            using (var z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                var row = new byte[Width + 1];
                Array.Fill(row, (byte)255, 1, Width);
                for (int y = 0; y < Height; y++)
                    z.Write(row);
            }
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            png.Position = 0;
            png.CopyTo(stream);
            return true;
        }

        static void BigEndian(byte[] buffer, int at, int value)
        {
            for (int i = 0; i < 4; i++)
                buffer[at + i] = (byte)(value >> (24 - 8 * i));
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            var len = new byte[4];
            BigEndian(len, 0, data.Length);
            png.Write(len);
            var body = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
            data.CopyTo(body, 4);
            png.Write(body);
            uint crc = 0xffffffff;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
            }
            BigEndian(len, 0, (int)~crc);
            png.Write(len);
        }

        public sealed class CompressFormat : Java.Lang.Object
        {
            CompressFormat()
            {
            }

            public static CompressFormat Png { get; } = new CompressFormat();
        }
    }

    public static class BitmapFactory
    {
        /// <summary>The drawable or mipmap resource's PNG, scaled from its folder's density to the screen's, as Android does.</summary>
        public static Bitmap DecodeResource(Resources res, int id)
        {
            var (path, density) = Host.Drawable(id);
            if (path == null)
                return null;
            var size = PngSize(path);
            if (size == null)
                return null;
            float scale = density == 0 ? 1 : res.DisplayMetrics.DensityDpi / (float)density;
            return new Bitmap((int)(size.Value.Width * scale + 0.5f), (int)(size.Value.Height * scale + 0.5f), Host.ResourceName(id));
        }

        internal static Bitmap DecodeFile(string path)
        {
            var size = File.Exists(path) ? PngSize(path) : null;
            return size == null ? null : new Bitmap(size.Value.Width, size.Value.Height, System.IO.Path.GetFileName(path));
        }

        static (int Width, int Height)? PngSize(string path)
        {
            // Only the PNG header is read, so a file without the PNG signature gives null, while
            // Android's decoder also reads JPEG, WebP and GIF.
            var head = new byte[24];
            using (var f = File.OpenRead(path))
                if (f.Read(head, 0, 24) < 24 || head[1] != 'P' || head[2] != 'N' || head[3] != 'G')
                    return null;
            int Int(int at) => head[at] << 24 | head[at + 1] << 16 | head[at + 2] << 8 | head[at + 3];
            return (Int(16), Int(20));
        }
    }

    /// <summary>Records what is drawn on it: the texts and the bitmaps (by resource name).</summary>
    public class Canvas : Java.Lang.Object
    {
        internal readonly List<string> Texts = new List<string>(), Bitmaps = new List<string>();

        public void DrawText(string text, float x, float y, Paint paint) => Texts.Add(text);

        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) => Bitmaps.Add(bitmap.Name ?? "?");

        public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint)
        {
        }

        public void DrawCircle(float cx, float cy, float radius, Paint paint)
        {
        }

        public void DrawArc(RectF oval, float startAngle, float sweepAngle, bool useCenter, Paint paint)
        {
        }

        public void DrawPath(Path path, Paint paint)
        {
        }
    }

    public struct Color
    {
        readonly int argb;

        Color(uint argb)
        {
            this.argb = (int)argb;
        }

        public override string ToString() => "#" + ((uint)argb).ToString("X8");

        /// <summary>#RRGGBB or #AARRGGBB, as Android's Color.parseColor.</summary>
        public static Color ParseColor(string colorString)
        {
            // Colour names such as "red" throw here, while Android's parseColor also accepts a
            // fixed set of names.
            if (colorString == null || colorString.Length is not (7 or 9) || colorString[0] != '#' ||
                !uint.TryParse(colorString.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v))
                throw new Java.Lang.IllegalArgumentException("Unknown color");
            return new Color(colorString.Length == 7 ? v | 0xff000000 : v);
        }

        public static Color Aqua => new Color(0xff00ffffu);
        public static Color Beige => new Color(0xfff5f5dcu);
        public static Color Bisque => new Color(0xffffe4c4u);
        public static Color Black => new Color(0xff000000u);
        public static Color Blue => new Color(0xff0000ffu);
        public static Color DarkGray => new Color(0xffa9a9a9u);
        public static Color DarkOrange => new Color(0xffff8c00u);
        public static Color DeepPink => new Color(0xffff1493u);
        public static Color Gray => new Color(0xff808080u);
        public static Color Green => new Color(0xff008000u);
        public static Color LightBlue => new Color(0xffadd8e6u);
        public static Color LightCyan => new Color(0xffe0ffffu);
        public static Color LightGray => new Color(0xffd3d3d3u);
        public static Color LightYellow => new Color(0xffffffe0u);
        public static Color Orange => new Color(0xffffa500u);
        public static Color PaleGoldenrod => new Color(0xffeee8aau);
        public static Color Purple => new Color(0xff800080u);
        public static Color Red => new Color(0xffff0000u);
        public static Color Thistle => new Color(0xffd8bfd8u);
        public static Color White => new Color(0xffffffffu);
        public static Color Yellow => new Color(0xffffff00u);
    }

    public class Paint : Java.Lang.Object
    {
        public Paint()
        {
        }

        public Paint([GeneratedEnum] PaintFlags flags)
        {
        }

        public float StrokeWidth { get; set; }

        public Color Color { get; set; } = Color.Black;

        public float TextSize { get; set; } = 12;

        public void SetStyle(Style style)
        {
        }

        public PathEffect SetPathEffect(PathEffect effect) => effect;

        public void Set(Paint src)
        {
            StrokeWidth = src.StrokeWidth;
            Color = src.Color;
            TextSize = src.TextSize;
        }

        public sealed class Style : Java.Lang.Object
        {
            Style()
            {
            }

            public static Style Fill { get; } = new Style();

            public static Style Stroke { get; } = new Style();
        }
    }

    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1
    }

    public class PathEffect : Java.Lang.Object
    {
    }

    public class DashPathEffect : PathEffect
    {
        public DashPathEffect(float[] intervals, float phase)
        {
        }
    }

    public class Path : Java.Lang.Object
    {
        public void MoveTo(float x, float y)
        {
        }

        public void LineTo(float x, float y)
        {
        }
    }

    public class RectF : Java.Lang.Object
    {
        public RectF(float left, float top, float right, float bottom)
        {
        }
    }
}
