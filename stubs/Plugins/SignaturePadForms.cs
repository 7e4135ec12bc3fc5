// Stands in for Xamarin.Controls.SignaturePad.Forms: a pad whose strokes the phone draws, rendered to a real PNG.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SignaturePad.Forms
{
    /// <summary>
    /// Only Png exists in this stub; the library's enum also offers Jpeg.
    /// </summary>
    public enum SignatureImageFormat
    {
        Png
    }

    public class SignaturePadView : View
    {
        // Phone side: the strokes drawn on the pad, each a list of points in pad units (empty: a blank pad).
        public IEnumerable<IEnumerable<Point>> Strokes { get; set; } = new List<IEnumerable<Point>>();

        public bool IsBlank => !Strokes.Any(s => s.Any());

        public Task<Stream> GetImageStreamAsync(SignatureImageFormat format, bool shouldCrop = true, bool keepAspectRatio = true)
        {
            var points = Strokes.Select(s => s.ToArray()).Where(s => s.Length > 0).ToArray();
            if (points.Length == 0)
                return Task.FromResult<Stream>(null);
            const int pad = 5, pen = 2;
            var all = points.SelectMany(s => s).ToArray();
            double left = shouldCrop ? all.Min(p => p.X) - pad : 0, top = shouldCrop ? all.Min(p => p.Y) - pad : 0;
            int width = (int)Math.Min(2000, all.Max(p => p.X) + pad - left + 1), height = (int)Math.Min(2000, all.Max(p => p.Y) + pad - top + 1);
            var ink = new bool[width, height];
            foreach (var stroke in points)
                for (int i = 0; i < stroke.Length; i++)
                {
                    Point a = stroke[Math.Max(0, i - 1)], b = stroke[i];
                    int steps = (int)Math.Max(1, Math.Max(Math.Abs(b.X - a.X), Math.Abs(b.Y - a.Y)));
                    for (int t = 0; t <= steps; t++)
                    {
                        int cx = (int)Math.Round(a.X + (b.X - a.X) * t / steps - left), cy = (int)Math.Round(a.Y + (b.Y - a.Y) * t / steps - top);
                        for (int x = Math.Max(0, cx - pen); x <= Math.Min(width - 1, cx + pen); x++)
                            for (int y = Math.Max(0, cy - pen); y <= Math.Min(height - 1, cy + pen); y++)
                                ink[x, y] = true;
                    }
                }
            return Task.FromResult<Stream>(new MemoryStream(Png.Encode(width, height, (x, y) => ink[x, y])));
        }
    }

    // A minimal PNG encoder: 8-bit grayscale, black ink on white, one zlib-wrapped deflate IDAT.
    internal static class Png
    {
        static readonly uint[] CrcTable = Enumerable.Range(0, 256).Select(n =>
        {
            uint c = (uint)n;
            for (int k = 0; k < 8; k++)
                c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            return c;
        }).ToArray();

        public static byte[] Encode(int width, int height, Func<int, int, bool> ink)
        {
            var raw = new byte[(width + 1) * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    raw[y * (width + 1) + 1 + x] = ink(x, y) ? (byte)0 : (byte)255;
            var zlib = new MemoryStream();
            zlib.WriteByte(0x78);
            zlib.WriteByte(0x9C);
            using (var deflate = new DeflateStream(zlib, CompressionLevel.Optimal, true))
                deflate.Write(raw, 0, raw.Length);
            uint s1 = 1, s2 = 0;
            foreach (var b in raw)
            {
                s1 = (s1 + b) % 65521;
                s2 = (s2 + s1) % 65521;
            }
            WriteUInt(zlib, (s2 << 16) | s1);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new MemoryStream();
            WriteUInt(header, (uint)width);
            WriteUInt(header, (uint)height);
            header.Write(new byte[] { 8, 0, 0, 0, 0 }, 0, 5);
            Chunk(png, "IHDR", header.ToArray());
            Chunk(png, "IDAT", zlib.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            var body = type.Select(c => (byte)c).Concat(data).ToArray();
            WriteUInt(png, (uint)data.Length);
            png.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFF;
            foreach (var b in body)
                crc = CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            WriteUInt(png, crc ^ 0xFFFFFFFF);
        }

        static void WriteUInt(Stream s, uint v)
        {
            s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4);
        }
    }
}
