/*
 * Checks TriLib's image decoding and pixel processing on small RGBA images. Test images are either
 * a fixed 3×2 picture encoded to PNG or JPEG with StbImageWriteSharp and decoded by
 * ImageStreamLoader.LoadRaw, or buffers built pixel by pixel. Texture contexts wrap a material
 * stub that records whether processing handed the texture on. Each ImageDataProcessor call is then
 * checked for size, byte values, which array it leaves in place and how it reacts to an already
 * cancelled token.
 */
using System;
using System.IO;
using System.Threading;
using TriLib.Image;
using TriLibCore;
using TriLibCore.General;
using TriLibCore.Interfaces;
using Xunit;
using W = StbImageWriteSharp;

public class ImageTests
{
    // 3×2: red, green, blue / white, black, half-transparent yellow.
    static readonly byte[] Pixels =
    {
        255, 0, 0, 255,  0, 255, 0, 255,  0, 0, 255, 255,
        255, 255, 255, 255,  0, 0, 0, 255,  255, 255, 0, 128,
    };

    /// <summary>
    /// JPEG is written at quality 100. The stream is rewound to 0 after writing so the loader reads
    /// from the first byte.
    /// </summary>
    static MemoryStream Encode(bool jpeg)
    {
        var ms = new MemoryStream();
        if (jpeg) new W.ImageWriter().WriteJpg(Pixels, 3, 2, W.ColorComponents.RedGreenBlueAlpha, ms, 100);
        else new W.ImageWriter().WritePng(Pixels, 3, 2, W.ColorComponents.RedGreenBlueAlpha, ms);
        ms.Position = 0;
        return ms;
    }

    /// <summary>
    /// Row-major RGBA, with pixel (x, y) at byte (y·w + x)·4. The function must return at least
    /// four bytes per pixel.
    /// </summary>
    static ImageData Image(int w, int h, Func<int, int, byte[]> pixel)
    {
        var data = new byte[w * h * 4];
        for (var y = 0; y < h; y++)
            for (var x = 0; x < w; x++)
                Array.Copy(pixel(x, y), 0, data, (y * w + x) * 4, 4);
        return new ImageData { Width = w, Height = h, Data = data };
    }

    /// <summary>
    /// Stores the context it is given, so a null Got means the processor never passed the texture
    /// to the material.
    /// </summary>
    class Material : IMaterial
    {
        public TextureInstanceContext Got;
        public void PostProcessImageData(TextureInstanceContext c) => Got = c;
    }

    /// <summary>
    /// Builds a texture context around one image. The token defaults to one that is never
    /// cancelled, and FixNormalMaps is the only loader option set.
    /// </summary>
    static TextureInstanceContext Texture(ImageData img, bool fixNormalMaps, TextureType type, CancellationToken token = default) => new TextureInstanceContext
    {
        ProcessingTextureContext = new ProcessingTextureContext { ImageData = img },
        Context = new AssetLoaderContext { CancellationToken = token, Options = new AssetLoaderOptions { FixNormalMaps = fixNormalMaps } },
        MaterialRenderersContext = new MaterialRenderersContext { VirtualMaterial = new VirtualMaterial(), Material = new Material() },
        TextureType = type
    };

    /// <summary>
    /// PNG must round-trip exactly; lossy JPEG may differ by up to 8 per channel.
    /// </summary>
    [Theory]
    [InlineData(false, 0)]
    [InlineData(true, 8)]
    public void LoadRaw_DecodesPngAndJpegToRgba(bool jpeg, int tolerance)
    {
        var img = new ImageData();
        ImageStreamLoader.LoadRaw(Encode(jpeg), new AssetLoaderContext(), img);
        Assert.Equal(ImageData.ImageDataState.Success, img.State);
        Assert.Equal((3, 2, 24), (img.Width, img.Height, img.Data.Length));
        for (var i = 0; i < 24; i++)
        {
            // JPEG carries no alpha, so every fourth byte decodes as an opaque 255, including the
            // yellow pixel's 128.
            var expected = jpeg && i % 4 == 3 ? 255 : Pixels[i];
            Assert.InRange(img.Data[i], expected - tolerance, expected + tolerance);
        }
    }

    /// <summary>
    /// Undecodable bytes set the Error state and leave the size and the data array as they were.
    /// </summary>
    [Fact]
    public void LoadRaw_GarbageGivesErrorAndKeepsFields()
    {
        var old = new byte[] { 1, 2, 3, 4 };
        var img = new ImageData { Width = 1, Height = 1, Data = old };
        ImageStreamLoader.LoadRaw(new MemoryStream(new byte[] { 9, 8, 7, 6, 5, 4, 3, 2, 1, 0, 42, 17 }), new AssetLoaderContext(), img);
        Assert.Equal(ImageData.ImageDataState.Error, img.State);
        Assert.Equal((1, 1), (img.Width, img.Height));
        Assert.Same(old, img.Data);
    }

    /// <summary>
    /// Byte 20 is pixel (2, 1), the yellow 255, 255, 0, 128. Fixing the normal map swaps its red
    /// and alpha, giving 128, 255, 0, 255.
    /// </summary>
    [Fact]
    public void ProcessMaterialTexture_DecodedNormalMapIsSwappedAndHandedOn()
    {
        var img = new ImageData();
        ImageStreamLoader.LoadRaw(Encode(false), new AssetLoaderContext(), img);
        img.HasAlpha = true;
        var ctx = Texture(img, true, TextureType.NormalMap);
        ImageDataProcessor.ProcessMaterialTexture(ctx);
        var material = (Material) ctx.MaterialRenderersContext.Material;
        Assert.Same(ctx, material.Got);
        // The image's HasAlpha is carried onto the virtual material.
        Assert.True(ctx.MaterialRenderersContext.VirtualMaterial.HasAlpha);
        var p = ctx.ProcessedImageData;
        Assert.Equal((3, 2, true), (p.Width, p.Height, p.HasAlpha));
        Assert.Equal(new byte[] { 128, 255, 0, 255 }, new ArraySegment<byte>(p.Data, 20, 4));
        Assert.Equal(255, img.Data[20]); // the decoded source keeps its pixels
    }

    /// <summary>
    /// With the option off, or on for a texture that is not a normal map, the processed image
    /// reuses the source array untouched. An image without HasAlpha leaves the material opaque.
    /// </summary>
    [Theory]
    [InlineData(false, TextureType.NormalMap)]
    [InlineData(true, TextureType.Diffuse)]
    public void ProcessMaterialTexture_SwapsOnlyForNormalMapsWithOptionOn(bool fixNormalMaps, TextureType type)
    {
        var img = Image(1, 1, (x, y) => new byte[] { 10, 20, 30, 40 });
        var ctx = Texture(img, fixNormalMaps, type);
        ImageDataProcessor.ProcessMaterialTexture(ctx);
        Assert.Same(img.Data, ctx.ProcessedImageData.Data);
        Assert.False(ctx.MaterialRenderersContext.VirtualMaterial.HasAlpha);
        Assert.Same(ctx, ((Material) ctx.MaterialRenderersContext.Material).Got);
    }

    /// <summary>
    /// An image with no data gives no processed image and no call to the material.
    /// </summary>
    [Fact]
    public void ProcessMaterialTexture_WithoutDataDoesNothing()
    {
        var ctx = Texture(new ImageData(), true, TextureType.NormalMap);
        ImageDataProcessor.ProcessMaterialTexture(ctx);
        Assert.Null(ctx.ProcessedImageData);
        Assert.Null(((Material) ctx.MaterialRenderersContext.Material).Got);
    }

    /// <summary>
    /// An image still marked Processing, with an already cancelled token, makes the call throw
    /// instead of going on.
    /// </summary>
    [Fact]
    public void ProcessMaterialTexture_CancelledWhileDecodingThrows()
    {
        var img = Image(1, 1, (x, y) => new byte[4]);
        img.State = ImageData.ImageDataState.Processing;
        var ctx = Texture(img, false, TextureType.Diffuse, new CancellationToken(true));
        Assert.Throws<OperationCanceledException>(() => ImageDataProcessor.ProcessMaterialTexture(ctx));
        Assert.Null(ctx.ProcessedImageData);
    }

    /// <summary>
    /// Each operation checks the token before replacing the data or the size.
    /// </summary>
    [Theory]
    [InlineData("scale")]
    [InlineData("normal")]
    [InlineData("mip")]
    [InlineData("metallic")]
    public void Processors_CancelledThrowAndKeepData(string op)
    {
        var img = Image(4, 4, (x, y) => new byte[] { 1, 2, 3, 4 });
        var data = img.Data;
        var token = new CancellationToken(true);
        Action run = op switch
        {
            "scale" => () => ImageDataProcessor.Scale(2, 2, img, token),
            "normal" => () => ImageDataProcessor.FixNormalMap(img, token),
            "mip" => () => ImageDataProcessor.GenerateMipMaps(img, token),
            _ => () => ImageDataProcessor.BuildMetallicMap(img, token),
        };
        Assert.Throws<OperationCanceledException>(run);
        Assert.Same(data, img.Data);
        Assert.Equal((4, 4), (img.Width, img.Height));
    }

    [Fact]
    public void Scale_IsBilinear()
    {
        var img = Image(2, 2, (x, y) => new byte[] { (byte) (x * 200), (byte) (y * 100), 0, 255 });
        ImageDataProcessor.Scale(4, 2, img, default);
        Assert.Equal((4, 2), (img.Width, img.Height));
        // The expected bytes fit sampling destination x at source x·(2 − 1)/4, so red reads 200 ×
        // 0, 0.25, 0.5, 0.75 = 0, 50, 100, 150.
        Assert.Equal(new byte[] { 0, 50, 100, 150 }, new[] { img.Data[0], img.Data[4], img.Data[8], img.Data[12] });
        Assert.Equal(new byte[] { 0, 50 }, new[] { img.Data[1], img.Data[17] }); // rows 0 and 0.5
    }

    [Fact]
    public void GenerateMipMaps_PacksHalvedLevels()
    {
        var img = Image(4, 4, (x, y) => new byte[] { (byte) (10 * x), (byte) (10 * y), 0, 255 });
        var level0 = img.Data;
        ImageDataProcessor.GenerateMipMaps(img, default);
        // Levels are packed side by side in a buffer twice the width, 8×4×4 = 128 bytes, and the
        // original 4×4 size is kept.
        Assert.Equal((8, 4, 4, 4, 128), (img.Width, img.Height, img.OriginalWidth, img.OriginalHeight, img.Data.Length));
        Assert.Equal(level0, new ArraySegment<byte>(img.Data, 0, 64));
        // Level 1 is 2×2 and level 2 is 1×1, taking 16 + 4 bytes after level 0's 64. With red at
        // 10 per x, sampling at x 0 and 1.5 gives 0 and 15, and green does the same along y.
        Assert.Equal(new byte[] { 0, 0, 0, 255, 15, 0, 0, 255, 0, 15, 0, 255, 15, 15, 0, 255, 0, 0, 0, 255 },
            new ArraySegment<byte>(img.Data, 64, 20));
        // The 44 bytes after the last level stay zero.
        Assert.All(new ArraySegment<byte>(img.Data, 84, 44), b => Assert.Equal(0, b));
    }

    // A portrait keeps its proportion.
    [Fact]
    public void FixImageSize_HeightToMaxWidthInProportion()
    {
        var img = Image(4, 8, (x, y) => new byte[] { 7, 7, 7, 7 });
        ImageDataProcessor.FixImageSize(img, 4, default);
        // Height 8 is over the limit of 4, so both sides halve: 4×8 becomes 2×4, which is 32
        // bytes.
        Assert.Equal((2, 4, 2 * 4 * 4), (img.Width, img.Height, img.Data.Length));
    }

    [Theory]
    [InlineData(false, 0, 10)]
    [InlineData(false, 1, 20)]
    [InlineData(false, 2, 30)]
    [InlineData(false, 3, 40)]
    [InlineData(true, 0, 245)]
    [InlineData(true, 1, 235)]
    [InlineData(true, 2, 225)]
    [InlineData(true, 3, 215)]
    public void ChannelData_CopiesOrInvertsOneChannelIntoAll(bool invert, int channel, byte expected)
    {
        var img = Image(1, 1, (x, y) => new byte[] { 10, 20, 30, 40 });
        // Extract copies the chosen channel into all four; invert writes 255 minus it, so channel
        // 0's value of 10 becomes 245.
        if (invert) ImageDataProcessor.InvertChannelData(channel, img, default);
        else ImageDataProcessor.ExtractChannelData(channel, img, default);
        Assert.Equal(new[] { expected, expected, expected, expected }, img.Data);
    }

    [Theory]
    [InlineData("pbr", new byte[] { 30, 30, 30, 200 })]
    [InlineData("simple", new byte[] { 77, 77, 77, 225 })]
    [InlineData("metallic", new byte[] { 30, 30, 30, 235 })]
    public void MetallicMaps_PackMetallicAndSmoothness(string op, byte[] expected)
    {
        // Every diffuse pixel is 10, 20, 30, 40. The PBR map takes 30 into RGB and the specular's
        // 200 as alpha. The simple map writes the given 77 into RGB with alpha 225, which is 255 −
        // 30. The plain metallic map gives RGB 30 and alpha 235, which is 255 − 20.
        var img = Image(2, 2, (x, y) => new byte[] { 10, 20, 30, 40 });
        var specular = Image(4, 4, (x, y) => new byte[] { 200, 1, 2, 3 });
        if (op == "pbr") ImageDataProcessor.BuildPBRMetallicMap(specular, img, default);
        else if (op == "simple") ImageDataProcessor.BuildSimpleMetallicMap(img, 77, default);
        else ImageDataProcessor.BuildMetallicMap(img, default);
        for (var i = 0; i < 16; i += 4)
            Assert.Equal(expected, new ArraySegment<byte>(img.Data, i, 4));
        if (op == "pbr") Assert.Equal((2, 2), (specular.Width, specular.Height)); // specular scaled to the diffuse size
    }
}
