// The app's own JPEG encoder: a baseline JPEG (YCbCr 4:4:4, the standard tables of the JPEG spec's annex K)
// of a texture, built on BitmapData (pixels), BitString (Huffman codes) and ByteArrayTool (output).
using System;
using UnityEngine;

/// <summary>
/// One encoder per texture: the constructor captures the pixels, doEncoding writes a complete file
/// into a fresh buffer, and GetBytes returns that buffer, encoding first if doEncoding has not run
/// yet.
/// </summary>
public class JPGEncoder
{
    static readonly int[] LumQ =
    {
        16, 11, 10, 16, 24, 40, 51, 61, 12, 12, 14, 19, 26, 58, 60, 55,
        14, 13, 16, 24, 40, 57, 69, 56, 14, 17, 22, 29, 51, 87, 80, 62,
        18, 22, 37, 56, 68, 109, 103, 77, 24, 35, 55, 64, 81, 104, 113, 92,
        49, 64, 78, 87, 103, 121, 120, 101, 72, 92, 95, 98, 112, 100, 103, 99
    };
    static readonly int[] ChromQ =
    {
        17, 18, 24, 47, 99, 99, 99, 99, 18, 21, 26, 66, 99, 99, 99, 99,
        24, 26, 56, 99, 99, 99, 99, 99, 47, 66, 99, 99, 99, 99, 99, 99,
        99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99,
        99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99
    };
    // Huffman tables as sent in DHT: 16 code-length counts, then the symbols.
    const string DcLum = "00010501010101010100000000000000" + "000102030405060708090A0B";
    const string DcChrom = "00030101010101010101010000000000" + "000102030405060708090A0B";
    const string AcLum = "0002010303020403050504040000017D" +
        "01020300041105122131410613516107227114328191A1082342B1C11552D1F0" +
        "2433627282090A161718191A25262728292A3435363738393A434445464748494A" +
        "535455565758595A636465666768696A737475767778797A838485868788898A" +
        "92939495969798999AA2A3A4A5A6A7A8A9AAB2B3B4B5B6B7B8B9BAC2C3C4C5C6" +
        "C7C8C9CAD2D3D4D5D6D7D8D9DAE1E2E3E4E5E6E7E8E9EAF1F2F3F4F5F6F7F8F9FA";
    const string AcChrom = "00020102040403040705040400010277" +
        "000102031104052131061241510761711322328108144291A1B1C109233352F0" +
        "156272D10A162434E125F11718191A262728292A35363738393A434445464748" +
        "494A535455565758595A636465666768696A737475767778797A828384858687" +
        "88898A92939495969798999AA2A3A4A5A6A7A8A9AAB2B3B4B5B6B7B8B9BAC2C3" +
        "C4C5C6C7C8C9CAD2D3D4D5D6D7D8D9DAE2E3E4E5E6E7E8E9EAF2F3F4F5F6F7F8F9FA";

    static readonly int[] ZigZag = MakeZigZag();
    static readonly float[,] Cos = MakeCos();

    private BitmapData image;
    private float quality;
    /// <summary>
    /// Null until doEncoding runs; GetBytes checks this to decide whether it still has to encode.
    /// </summary>
    private ByteArrayTool output;
    /// <summary>
    /// Bits not yet written out: bitBuffer holds bitCount of them (0 to 7 between calls), oldest
    /// bit highest.
    /// </summary>
    private int bitBuffer, bitCount;

    public JPGEncoder(Texture2D texture, float quality)
    {
        // The pixels are read here, on the caller's thread; doEncoding may run on a worker thread.
        image = new BitmapData(texture);
        this.quality = quality;
    }

    public void doEncoding()
    {
        output = new ByteArrayTool();
        bitBuffer = 0;
        bitCount = 0;
        // Quality is rounded and clamped to 1..100, so 0 acts as 1. Example: 75 gives scale 50,
        // which halves the base tables; 25 gives 5000 / 25 = 200, which doubles them; 100 gives 0,
        // which ScaleTable turns into all ones.
        int q = Math.Max(1, Math.Min(100, (int)Math.Round(quality)));
        int scale = q < 50 ? 5000 / q : 200 - q * 2;
        int[] yq = ScaleTable(LumQ, scale), cq = ScaleTable(ChromQ, scale);
        byte[] dcL = Hex(DcLum), acL = Hex(AcLum), dcC = Hex(DcChrom), acC = Hex(AcChrom);

        WriteShort(0xFFD8);
        WriteShort(0xFFE0); // APP0 JFIF, version 1.1, no density, no thumbnail
        WriteShort(16);
        WriteBytes(0x4A, 0x46, 0x49, 0x46, 0, 1, 1, 0, 0, 1, 0, 1, 0, 0);
        WriteShort(0xFFDB);
        // The length counts its own two bytes plus two tables of one id byte and 64 entries each.
        WriteShort(2 + 65 * 2);
        WriteTable(0, yq);
        WriteTable(1, cq);
        WriteShort(0xFFC0); // SOF0: 8 bits, three components, no subsampling
        // 17 = 2 length + 1 precision + 2 height + 2 width + 1 component count + 3 bytes for each
        // of the three components.
        WriteShort(17);
        WriteBytes(8);
        WriteShort(image.height);
        WriteShort(image.width);
        // Each component is given as its id, 1x1 sampling and quantization table (0 for Y, 1 for
        // Cb and Cr).
        WriteBytes(3, 1, 0x11, 0, 2, 0x11, 1, 3, 0x11, 1);
        WriteShort(0xFFC4);
        // The 4 covers the class/id byte written before each of the four tables.
        WriteShort(2 + 4 + dcL.Length + acL.Length + dcC.Length + acC.Length);
        WriteHuffman(0x00, dcL);
        WriteHuffman(0x10, acL);
        WriteHuffman(0x01, dcC);
        WriteHuffman(0x11, acC);
        WriteShort(0xFFDA); // SOS: the three components interleaved
        WriteShort(12);
        // Y uses DC and AC tables 0, while Cb and Cr use tables 1; then the full coefficient range
        // 0..63 with no successive approximation.
        WriteBytes(3, 1, 0x00, 2, 0x11, 3, 0x11, 0, 63, 0);

        BitString[] yDc = Codes(dcL), yAc = Codes(acL), cDc = Codes(dcC), cAc = Codes(acC);
        float[] yb = new float[64], cbb = new float[64], crb = new float[64];
        int yPrev = 0, cbPrev = 0, crPrev = 0;
        // Blocks step past the last full one, so a 10-pixel-wide image gives two block columns;
        // the overhang reads repeated edge pixels.
        for (int by = 0; by < image.height; by += 8)
        {
            for (int bx = 0; bx < image.width; bx += 8)
            {
                for (int i = 0; i < 64; i++)
                {
                    // Texture rows run bottom-up, JPEG rows top-down; BitmapData clamps at the edges.
                    Color c = image.getPixelColor(bx + (i & 7), image.height - 1 - (by + (i >> 3)));
                    float r = Channel(c.r), g = Channel(c.g), b = Channel(c.b);
                    // JFIF colour conversion; only Y needs the -128 level shift, since Cb and Cr
                    // formed this way are already centred on zero.
                    yb[i] = 0.299f * r + 0.587f * g + 0.114f * b - 128f;
                    cbb[i] = -0.168736f * r - 0.331264f * g + 0.5f * b;
                    crb[i] = 0.5f * r - 0.418688f * g - 0.081312f * b;
                }
                // Each component keeps its own DC predictor, starting at 0, because each DC value
                // is coded as the difference from the previous block of the same component.
                yPrev = EncodeBlock(yb, yq, yPrev, yDc, yAc);
                cbPrev = EncodeBlock(cbb, cq, cbPrev, cDc, cAc);
                crPrev = EncodeBlock(crb, cq, crPrev, cDc, cAc);
            }
        }
        // Pads the last partial byte with 1 bits: with 3 bits pending, 5 ones are added, and that
        // byte is stuffed like any other if it becomes 0xFF.
        if (bitCount > 0)
        {
            WriteBits(new BitString { len = 8 - bitCount, val = (1 << (8 - bitCount)) - 1 });
        }
        WriteShort(0xFFD9);
    }

    /// <summary>
    /// Encodes only when nothing has been encoded yet; later calls return the same bytes without
    /// encoding again.
    /// </summary>
    public byte[] GetBytes()
    {
        if (output == null)
        {
            doEncoding();
        }
        return output.GetAllBytes();
    }

    static float Channel(float v)
    {
        return Math.Max(0f, Math.Min(255f, v * 255f));
    }

    /// <summary>
    /// Transforms, quantizes and Huffman-codes one level-shifted 8x8 block in row-major order, and
    /// returns its quantized DC value for the next block's prediction.
    /// </summary>
    int EncodeBlock(float[] block, int[] table, int prevDc, BitString[] dc, BitString[] ac)
    {
        // 2-D DCT as two passes of the 1-D one: rows, then columns.
        float[] tmp = new float[64];
        int[] coef = new int[64];
        for (int y = 0; y < 8; y++)
        {
            for (int u = 0; u < 8; u++)
            {
                float s = 0;
                for (int x = 0; x < 8; x++)
                {
                    s += Cos[u, x] * block[y * 8 + x];
                }
                tmp[y * 8 + u] = s;
            }
        }
        for (int v = 0; v < 8; v++)
        {
            for (int u = 0; u < 8; u++)
            {
                float s = 0;
                for (int y = 0; y < 8; y++)
                {
                    s += Cos[v, y] * tmp[y * 8 + u];
                }
                int k = v * 8 + u;
                // Quantizes with rounding to nearest; coef and table are both row-major here, and
                // the zigzag reordering happens only while coding.
                coef[k] = (int)Math.Round(s / table[k]);
            }
        }

        // Example: prevDc 5 and a DC of 3 give diff -2, which is category 2, so dc[2]'s code is
        // followed by two value bits.
        int diff = coef[0] - prevDc;
        WriteBits(dc[Category(diff)]);
        WriteValue(diff);
        int run = 0;
        for (int i = 1; i < 64; i++)
        {
            int value = coef[ZigZag[i]];
            if (value == 0)
            {
                run++;
                continue;
            }
            // A run longer than 15 needs ZRL symbols of 16 zeros each: 20 zeros before a value
            // emit one 0xF0, then run 4 with that value.
            for (; run > 15; run -= 16)
            {
                WriteBits(ac[0xF0]);
            }
            // The symbol puts the zero run in the high nibble and the size in the low one: run 2
            // before -3 gives 0x22.
            WriteBits(ac[(run << 4) | Category(value)]);
            WriteValue(value);
            run = 0;
        }
        // End of block is sent only when zeros trail; a nonzero last coefficient ends the block by
        // itself.
        if (run > 0)
        {
            WriteBits(ac[0x00]);
        }
        return coef[0];
    }

    /// <summary>
    /// Counts the bits needed for the magnitude: 0 gives 0, 5 gives 3 and -1 gives 1.
    /// </summary>
    static int Category(int value)
    {
        int n = 0;
        for (value = Math.Abs(value); value > 0; value >>= 1)
        {
            n++;
        }
        return n;
    }

    void WriteValue(int value)
    {
        int n = Category(value);
        if (n > 0)
        {
            // Negative values are sent as value + 2^n - 1: -3 (n = 2) becomes 00, while 3 is sent
            // as 11.
            WriteBits(new BitString { len = n, val = value < 0 ? value + (1 << n) - 1 : value });
        }
    }

    /// <summary>
    /// Sends the code most significant bit first and writes each byte as soon as it is full.
    /// </summary>
    void WriteBits(BitString bits)
    {
        for (int i = bits.len - 1; i >= 0; i--)
        {
            bitBuffer = (bitBuffer << 1) | ((bits.val >> i) & 1);
            if (++bitCount == 8)
            {
                output.writeByte((byte)bitBuffer);
                if (bitBuffer == 0xFF)
                {
                    output.writeByte(0); // byte stuffing in the entropy-coded data
                }
                bitBuffer = 0;
                bitCount = 0;
            }
        }
    }

    void WriteBytes(params int[] values)
    {
        foreach (int v in values)
        {
            // Only the low byte of each value is written.
            output.writeByte((byte)v);
        }
    }

    void WriteShort(int value)
    {
        // High byte first, since JPEG lengths and markers are big-endian.
        WriteBytes(value >> 8, value & 0xFF);
    }

    void WriteTable(int id, int[] table)
    {
        // The table id goes in the low nibble and the high nibble stays 0 for 8-bit entries; the
        // entries themselves go out in zigzag order.
        WriteBytes(id);
        for (int i = 0; i < 64; i++)
        {
            WriteBytes(table[ZigZag[i]]);
        }
    }

    void WriteHuffman(int classAndId, byte[] spec)
    {
        // The high nibble is the table class (0 for DC, 1 for AC) and the low nibble is the table
        // id.
        WriteBytes(classAndId);
        foreach (byte b in spec)
        {
            WriteBytes(b);
        }
    }

    static int[] ScaleTable(int[] baseTable, int scale)
    {
        int[] t = new int[64];
        for (int i = 0; i < 64; i++)
        {
            // Example: a base entry of 16 at scale 50 gives (800 + 50) / 100 = 8. Results are kept
            // in 1..255, so they fit 8-bit entries and EncodeBlock never divides by zero.
            t[i] = Math.Max(1, Math.Min(255, (baseTable[i] * scale + 50) / 100));
        }
        return t;
    }

    // Canonical codes: within each length the symbols take consecutive values; the next length doubles.
    static BitString[] Codes(byte[] spec)
    {
        BitString[] codes = new BitString[256];
        // The array is indexed by symbol, and symbols absent from spec keep a zero-length entry. k
        // starts past the 16 counts. Example: two codes of length 2 are 00 and 01, and the next
        // length then starts at 100.
        int code = 0, k = 16;
        for (int len = 1; len <= 16; len++)
        {
            for (int n = 0; n < spec[len - 1]; n++)
            {
                codes[spec[k++]] = new BitString { len = len, val = code++ };
            }
            code <<= 1;
        }
        return codes;
    }

    static byte[] Hex(string s)
    {
        // Two hex digits make each byte.
        byte[] b = new byte[s.Length / 2];
        for (int i = 0; i < b.Length; i++)
        {
            b[i] = Convert.ToByte(s.Substring(i * 2, 2), 16);
        }
        return b;
    }

    // ZigZag[i] is the row-major index of the i-th coefficient along the anti-diagonals.
    static int[] MakeZigZag()
    {
        int[] z = new int[64];
        int i = 0;
        for (int d = 0; d < 15; d++)
        {
            for (int j = 0; j <= d; j++)
            {
                // Diagonal d holds the cells with row + col = d; even diagonals run upward (row
                // falling) and odd ones downward, and cells past 7 are skipped once d exceeds 7.
                // The first entries come out 0, 1, 8, 16, 9, 2.
                int row = d % 2 == 0 ? d - j : j, col = d - row;
                if (row < 8 && col < 8)
                {
                    z[i++] = row * 8 + col;
                }
            }
        }
        return z;
    }

    static float[,] MakeCos()
    {
        float[,] c = new float[8, 8];
        for (int u = 0; u < 8; u++)
        {
            for (int x = 0; x < 8; x++)
            {
                // Orthonormal DCT-II rows, with sqrt(1/8) for u = 0 and 1/2 otherwise, so the two
                // passes in EncodeBlock give the usual JPEG scaling of one quarter times C(u)C(v).
                double a = u == 0 ? Math.Sqrt(0.125) : 0.5;
                c[u, x] = (float)(a * Math.Cos((2 * x + 1) * u * Math.PI / 16));
            }
        }
        return c;
    }
}
