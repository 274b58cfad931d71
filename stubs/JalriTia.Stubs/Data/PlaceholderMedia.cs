/*
 * Part of the backend API stand-in: the art and audio its storage would hold, where the seed has
 * none. A plain one-colour PNG (the colour follows the id, so neighbouring covers and pages differ)
 * and a silent WAV of the asked length.
 */
using System.Buffers.Binary;
using System.IO.Compression;
using System.Text;

namespace JalriTia.Stubs;

public static class PlaceholderMedia
{
    public const string PngMimeType = "image/png";
    public const string WavMimeType = "audio/wav";

    /// <summary>A width x height PNG filled with one soft colour picked from the seed number.</summary>
    public static byte[] Png(int width, int height, long seed)
    {
        var hue = (int)(Math.Abs(seed * 47) % 360);
        var (r, g, b) = SoftColour(hue);
        var row = new byte[1 + width * 3];
        for (var x = 0; x < width; x++)
            (row[1 + x * 3], row[2 + x * 3], row[3 + x * 3]) = (r, g, b);

        var pixels = new MemoryStream();
        using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, leaveOpen: true))
            for (var y = 0; y < height; y++)
                zlib.Write(row);

        var header = new byte[13];
        BinaryPrimitives.WriteInt32BigEndian(header, width);
        BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
        header[8] = 8; // bit depth
        header[9] = 2; // truecolour RGB
        var png = new MemoryStream();
        png.Write([0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A]);
        WriteChunk(png, "IHDR", header);
        WriteChunk(png, "IDAT", pixels.ToArray());
        WriteChunk(png, "IEND", []);
        return png.ToArray();
    }

    /// <summary>A mono 8 kHz 8-bit WAV of silence.</summary>
    public static byte[] SilentWav(int seconds)
    {
        const int sampleRate = 8000;
        var samples = Math.Max(1, seconds) * sampleRate;
        var wav = new byte[44 + samples];
        Encoding.ASCII.GetBytes("RIFF").CopyTo(wav, 0);
        BinaryPrimitives.WriteInt32LittleEndian(wav.AsSpan(4), 36 + samples);
        Encoding.ASCII.GetBytes("WAVEfmt ").CopyTo(wav, 8);
        BinaryPrimitives.WriteInt32LittleEndian(wav.AsSpan(16), 16);
        BinaryPrimitives.WriteInt16LittleEndian(wav.AsSpan(20), 1); // PCM
        BinaryPrimitives.WriteInt16LittleEndian(wav.AsSpan(22), 1); // mono
        BinaryPrimitives.WriteInt32LittleEndian(wav.AsSpan(24), sampleRate);
        BinaryPrimitives.WriteInt32LittleEndian(wav.AsSpan(28), sampleRate);
        BinaryPrimitives.WriteInt16LittleEndian(wav.AsSpan(32), 1);
        BinaryPrimitives.WriteInt16LittleEndian(wav.AsSpan(34), 8);
        Encoding.ASCII.GetBytes("data").CopyTo(wav, 36);
        BinaryPrimitives.WriteInt32LittleEndian(wav.AsSpan(40), samples);
        wav.AsSpan(44).Fill(128); // the 8-bit midpoint is silence
        return wav;
    }

    private static (byte, byte, byte) SoftColour(int hue)
    {
        double Channel(int offset) => 0.55 + 0.35 * Math.Cos((hue - offset) * Math.PI / 180);
        return ((byte)(255 * Channel(0)), (byte)(255 * Channel(120)), (byte)(255 * Channel(240)));
    }

    private static void WriteChunk(Stream png, string type, byte[] data)
    {
        Span<byte> number = stackalloc byte[4];
        BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
        png.Write(number);
        var typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
        png.Write(typed);
        BinaryPrimitives.WriteUInt32BigEndian(number, Crc32(typed));
        png.Write(number);
    }

    private static uint Crc32(byte[] bytes)
    {
        var crc = 0xFFFFFFFFu;
        foreach (var value in bytes)
        {
            crc ^= value;
            for (var bit = 0; bit < 8; bit++)
                crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
        }
        return ~crc;
    }
}
