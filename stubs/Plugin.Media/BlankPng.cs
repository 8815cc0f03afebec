// Stand-in for Xam.Plugin.Media 4.x: builds the white PNG image the camera and picker stand-ins return.
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Plugin.Media
{
    /// <summary>
    /// The media plugin has no such class: its camera and picker return the photo actually taken or
    /// chosen. Here they get this fixed all-white image instead, whatever the options ask for.
    /// </summary>
    internal static class BlankPng
    {
        private static readonly byte[] Signature = { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A };
        private static readonly uint[] CrcTable = BuildCrcTable();

        /// <summary>
        /// A width x height, 8-bit RGB, all-white PNG.
        /// </summary>
        public static byte[] Create(int width, int height)
        {
            var header = new MemoryStream();
            WriteUInt32(header, (uint)width);
            WriteUInt32(header, (uint)height);
            header.WriteByte(8);    // bits per channel
            header.WriteByte(2);    // colour type: RGB
            header.WriteByte(0);    // compression: deflate
            header.WriteByte(0);    // filter method
            header.WriteByte(0);    // no interlace

            // Each row: filter type 0 (none), then three white bytes per pixel.
            var pixels = new MemoryStream();
            for (int y = 0; y < height; y++)
            {
                pixels.WriteByte(0);
                for (int x = 0; x < width * 3; x++)
                {
                    pixels.WriteByte(0xFF);
                }
            }

            var compressed = new MemoryStream();
            using (var zlib = new ZLibStream(compressed, CompressionLevel.Optimal, leaveOpen: true))
            {
                pixels.Position = 0;
                pixels.CopyTo(zlib);
            }

            var png = new MemoryStream();
            png.Write(Signature, 0, Signature.Length);
            WriteChunk(png, "IHDR", header.ToArray());
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteChunk(Stream png, string type, byte[] data)
        {
            byte[] typeBytes = Encoding.ASCII.GetBytes(type);
            WriteUInt32(png, (uint)data.Length);
            png.Write(typeBytes, 0, typeBytes.Length);
            png.Write(data, 0, data.Length);

            // The checksum covers the chunk's type and data.
            uint crc = 0xFFFFFFFF;
            crc = Update(crc, typeBytes);
            crc = Update(crc, data);
            WriteUInt32(png, crc ^ 0xFFFFFFFF);
        }

        private static uint Update(uint crc, byte[] bytes)
        {
            foreach (byte b in bytes)
            {
                crc = CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }

            return crc;
        }

        private static uint[] BuildCrcTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }

                table[n] = c;
            }

            return table;
        }

        // PNG stores numbers big-endian.
        private static void WriteUInt32(Stream stream, uint value)
        {
            stream.WriteByte((byte)(value >> 24));
            stream.WriteByte((byte)(value >> 16));
            stream.WriteByte((byte)(value >> 8));
            stream.WriteByte((byte)value);
        }
    }
}
