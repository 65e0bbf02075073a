using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace AIWar
{
    /// <summary>
    /// GZip of UTF-8 text, as Base64: the result has no '|' or line breaks, so it can travel inside
    /// '|'-separated network messages and line-based save and settings files.
    /// </summary>
    public static class Compressor
    {
        public static string CompressStringGZip(string Text)
        {
            return CompressStringBig(Text, 9);
        }

        public static string DecompressStringGZip(string Compressed)
        {
            return DecompressStringBig(Compressed);
        }

        /// <summary>Level as in zlib: 0 stores, 1-5 favour speed, 6-9 favour size.</summary>
        public static string CompressStringBig(string Text, int Level)
        {
            CompressionLevel level = Level <= 0 ? CompressionLevel.NoCompression : (Level <= 5 ? CompressionLevel.Fastest : CompressionLevel.Optimal);
            byte[] bytes = Encoding.UTF8.GetBytes(Text);
            using (MemoryStream output = new MemoryStream())
            {
                using (GZipStream zip = new GZipStream(output, level))
                {
                    zip.Write(bytes, 0, bytes.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }

        public static string DecompressStringBig(string Compressed)
        {
            using (GZipStream zip = new GZipStream(new MemoryStream(Convert.FromBase64String(Compressed)), CompressionMode.Decompress))
            using (StreamReader reader = new StreamReader(zip, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
