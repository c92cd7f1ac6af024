/*
 * Compresses and expands byte arrays in memory with raw Deflate, which has no zlib or gzip header,
 * so UnZipDate expects exactly what ZipDate produces.
 */
using System.IO;
using System.IO.Compression;

/// <summary>
/// 语音数据的压缩 / 解压（Deflate）
/// </summary>
public static class Zip
{
    public static byte[] ZipDate(byte[] data)
    {
        MemoryStream output = new MemoryStream();
        using (DeflateStream zip = new DeflateStream(output, CompressionMode.Compress))
        {
            zip.Write(data, 0, data.Length);
        }
        // ToArray runs after the compressor is disposed, which flushes its last block into output.
        return output.ToArray();
    }

    public static byte[] UnZipDate(byte[] data)
    {
        MemoryStream output = new MemoryStream();
        using (DeflateStream zip = new DeflateStream(new MemoryStream(data), CompressionMode.Decompress))
        {
            zip.CopyTo(output);
        }
        return output.ToArray();
    }
}
