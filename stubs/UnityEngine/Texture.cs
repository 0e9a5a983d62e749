// Stands in for Unity's Texture and Texture2D: they know their size and encoded image, not pixels.
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        byte[] png;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // Reads the size from PNG or JPEG data; other data is refused and leaves the texture as it was.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = BE(data, 16); height = BE(data, 20); png = (byte[])data.Clone();
                return true;
            }
            if (data[0] != 0xFF || data[1] != 0xD8) return false;
            for (int i = 2; i + 9 < data.Length && data[i] == 0xFF;)
            {
                int m = data[i + 1], len = data[i + 2] << 8 | data[i + 3];
                if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                {
                    height = data[i + 5] << 8 | data[i + 6]; width = data[i + 7] << 8 | data[i + 8]; png = null;
                    return true;
                }
                i += 2 + len;
            }
            return false;
        }

        // Gives back a loaded PNG as it came; otherwise a PNG of this size with transparent pixels.
        public byte[] EncodeToPNG()
        {
            if (png != null) return (byte[])png.Clone();
            var raw = new MemoryStream();
            using (var z = new DeflateStream(raw, CompressionMode.Compress, true))
            {
                var row = new byte[1 + width * 4];
                for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
            }
            // Adler-32 of all-zero data: the first sum stays 1, the second counts the bytes.
            uint a = 1, b = (uint)((long)height * (1 + width * 4) % 65521);
            var idat = new MemoryStream();
            idat.WriteByte(0x78); idat.WriteByte(0x9C); raw.WriteTo(idat); WriteBE(idat, (int)(b << 16 | a));
            var ihdr = new byte[13];
            PutBE(ihdr, 0, width); PutBE(ihdr, 4, height); ihdr[8] = 8; ihdr[9] = 6;
            var o = new MemoryStream();
            o.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            Chunk(o, "IHDR", ihdr); Chunk(o, "IDAT", idat.ToArray()); Chunk(o, "IEND", new byte[0]);
            return o.ToArray();
        }

        static void Chunk(Stream o, string type, byte[] data)
        {
            var body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
            data.CopyTo(body, 4);
            WriteBE(o, data.Length); o.Write(body, 0, body.Length); WriteBE(o, (int)Crc32.Of(body));
        }
        static int BE(byte[] d, int i) { return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]; }
        static void PutBE(byte[] d, int i, int v) { d[i] = (byte)(v >> 24); d[i + 1] = (byte)(v >> 16); d[i + 2] = (byte)(v >> 8); d[i + 3] = (byte)v; }
        static void WriteBE(Stream s, int v) { var d = new byte[4]; PutBE(d, 0, v); s.Write(d, 0, 4); }
    }
}
