// Stand-in for Unity's Texture, Texture2D, RenderTexture and their format enums: sizes and pixels are
// kept in memory; nothing is uploaded or drawn. Texture2D.EncodeToPNG writes a real PNG file.
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Default = 7,
    }

    public class Texture : Object
    {
        protected Texture()
        {
        }

        public virtual int width { get { return 0; } }

        public virtual int height { get { return 0; } }
    }

    public class Texture2D : Texture
    {
        [SerializeField] private int m_Width;
        [SerializeField] private int m_Height;
        [SerializeField] private TextureFormat m_Format;
        [SerializeField] private Color[] m_Pixels;

        /// <summary>Placeholder texture: blank 2x2.</summary>
        internal Texture2D() : this(2, 2)
        {
        }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width;
            m_Height = height;
            m_Format = textureFormat;
            m_Pixels = new Color[width * height];
        }

        public override int width { get { return m_Width; } }

        public override int height { get { return m_Height; } }

        public TextureFormat format { get { return m_Format; } }

        public Color[] GetPixels()
        {
            return (Color[])m_Pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != m_Pixels.Length)
            {
                throw new System.ArgumentException("SetPixels: " + colors.Length + " colours for a " + m_Width + "x" + m_Height + " texture");
            }
            colors.CopyTo(m_Pixels, 0);
        }

        /// <summary>Uploads to the GPU in Unity; the pixels here are already current.</summary>
        public void Apply()
        {
        }

        /// <summary>Copies a block of the active RenderTexture (blank when none is active) into this texture at (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            int sourceX = (int)source.x;
            int sourceY = (int)source.y;
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int toX = destX + x;
                    int toY = destY + y;
                    if (toX < 0 || toY < 0 || toX >= m_Width || toY >= m_Height)
                    {
                        continue;
                    }
                    m_Pixels[toY * m_Width + toX] = from != null ? from.GetPixel(sourceX + x, sourceY + y) : new Color(0f, 0f, 0f, 0f);
                }
            }
        }

        /// <summary>The pixels as a PNG file (RGB for RGB24, else RGBA; 8 bits a channel; top row first).</summary>
        public byte[] EncodeToPNG()
        {
            bool alpha = m_Format != TextureFormat.RGB24;
            int channels = alpha ? 4 : 3;
            MemoryStream raw = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + m_Width * channels];
                for (int y = m_Height - 1; y >= 0; y--)
                {
                    for (int x = 0; x < m_Width; x++)
                    {
                        Color32 c = m_Pixels[y * m_Width + x];
                        int at = 1 + x * channels;
                        row[at] = c.r;
                        row[at + 1] = c.g;
                        row[at + 2] = c.b;
                        if (alpha)
                        {
                            row[at + 3] = c.a;
                        }
                    }
                    zlib.Write(row, 0, row.Length);
                }
            }

            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            WriteBigEndian(header, 0, (uint)m_Width);
            WriteBigEndian(header, 4, (uint)m_Height);
            header[8] = 8;
            header[9] = (byte)(alpha ? 6 : 2);
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", raw.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static void WriteChunk(Stream png, string type, byte[] data)
        {
            byte[] chunk = new byte[12 + data.Length];
            WriteBigEndian(chunk, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++)
            {
                chunk[4 + i] = (byte)type[i];
            }
            data.CopyTo(chunk, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= chunk[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            WriteBigEndian(chunk, 8 + data.Length, crc ^ 0xFFFFFFFF);
            png.Write(chunk, 0, chunk.Length);
        }
    }

    public class RenderTexture : Texture
    {
        private readonly int m_Width;
        private readonly int m_Height;

        /// <summary>The pixels a camera would draw into; blank, since nothing is drawn.</summary>
        internal readonly Color[] m_Pixels;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            m_Width = width;
            m_Height = height;
            this.format = format;
            m_Pixels = new Color[width * height];
        }

        /// <summary>The render texture that ReadPixels reads from (null: the screen).</summary>
        public static RenderTexture active { get; set; }

        public override int width { get { return m_Width; } }

        public override int height { get { return m_Height; } }

        public RenderTextureFormat format { get; set; }

        public void Release()
        {
        }

        internal Color GetPixel(int x, int y)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height)
            {
                return new Color(0f, 0f, 0f, 0f);
            }
            return m_Pixels[y * m_Width + x];
        }
    }
}
