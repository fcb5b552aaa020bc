using System.Threading;
using TriLibCore.General;
using TriLibCore;
using TriLibCore.Interfaces;

namespace TriLib.Image
{
    /// <summary>Functions used to process texture data from meshes.</summary>
    public static class ImageDataProcessor
    {
        /// <summary>Scales image data to a target resolution using bilinear interpolation.</summary>
        /// <param name="newWidth">New image width.</param>
        /// <param name="newHeight">New image height.</param>
        /// <param name="imageData">Image data.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        public static void Scale(int newWidth, int newHeight, ImageData imageData, CancellationToken cancellationToken)
        {
            // Returns early when the size already matches, leaving Data as the same array instead
            // of a copy.
            if (imageData.Width == newWidth && imageData.Height == newHeight)
            {
                return;
            }
            // The output is always RGBA: four bytes per pixel, row after row.
            var newData = new byte[newWidth * newHeight * 4];
            // The ratio maps target pixels onto source pixels from 0 to Width - 1, so x_h = x_l +
            // 1 can reach the last column. For example, 256 wide scaled to 128 gives 255 / 128 ≈
            // 1.99, and x = 127 samples columns 252 and 253.
            var textureWidthRatio = (float) (imageData.Width - 1) / newWidth;
            var textureHeightRatio = (float) (imageData.Height - 1) / newHeight;
            for (var y = 0; y < newHeight; y++)
            {
                for (var x = 0; x < newWidth; x++)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    // Truncating gives the left and top neighbour. w and h are the fractional
                    // distances, between 0 and 1, that weight the four samples.
                    int x_l = (int) (textureWidthRatio * x), x_h = x_l + 1;
                    int y_l = (int) (textureHeightRatio * y), y_h = y_l + 1;
                    var w = (textureWidthRatio * x) - x_l;
                    var h = (textureHeightRatio * y) - y_l;
                    PixelUtils.GetPixel(imageData.Data, x_l, y_l, imageData.Width, out var aR, out var aG, out var aB, out var aA);
                    PixelUtils.GetPixel(imageData.Data, x_h, y_l, imageData.Width, out var bR, out var bG, out var bB, out var bA);
                    PixelUtils.GetPixel(imageData.Data, x_l, y_h, imageData.Width, out var cR, out var cG, out var cB, out var cA);
                    PixelUtils.GetPixel(imageData.Data, x_h, y_h, imageData.Width, out var dR, out var dG, out var dB, out var dA);
                    // Blends the four neighbours by area. The weights sum to 1, so the result
                    // stays within 0..255 before the cast.
                    var r = (byte) (aR * (1.0f - w) * (1.0f - h) + bR * w * (1.0f - h) + cR * h * (1.0f - w) + dR * (w * h));
                    var g = (byte) (aG * (1.0f - w) * (1.0f - h) + bG * w * (1.0f - h) + cG * h * (1.0f - w) + dG * (w * h));
                    var b = (byte) (aB * (1.0f - w) * (1.0f - h) + bB * w * (1.0f - h) + cB * h * (1.0f - w) + dB * (w * h));
                    var a = (byte) (aA * (1.0f - w) * (1.0f - h) + bA * w * (1.0f - h) + cA * h * (1.0f - w) + dA * (w * h));
                    PixelUtils.SetPixel(newData, x, y, newWidth, r, g, b, a);
                }
            }
            // The pixels are swapped first and the size after, so Width and Height always describe
            // the new buffer.
            imageData.Data = newData;
            imageData.Width = newWidth;
            imageData.Height = newHeight;
        }

        /// <summary>Scales an image to a target resolution using bilinear interpolation and packs the result into a new byte array buffer.</summary>
        /// <param name="oldWidth">The old image width.</param>
        /// <param name="oldHeight">The old image height.</param>
        /// <param name="newWidth">The new image width.</param>
        /// <param name="newHeight">The new image height.</param>
        /// <param name="fullWidth">The destination buffer width.</param>
        /// <param name="fullHeight">The destination buffer height.</param>
        /// <param name="offset">The destination buffer offset.</param>
        /// <param name="src">Source image buffer.</param>
        /// <param name="dest">Destination image buffer.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        public static void ScaleAndPack(int oldWidth, int oldHeight, int newWidth, int newHeight, int fullWidth, int fullHeight, ref int offset, byte[] src, byte[] dest, CancellationToken cancellationToken)
        {
            // With equal sizes the whole source is copied as it stands, and offset moves forward
            // by src.Length.
            if (oldWidth == newWidth && oldHeight == newHeight)
            {
                foreach (var b in src)
                {
                    dest[offset++] = b;
                }
                return;
            }
            // Uses the same interpolation as Scale, but writes in order at offset instead of at x,
            // y. fullWidth and fullHeight are not used to place the rows.
            var textureWidthRatio = (float)(oldWidth - 1) / newWidth;
            var textureHeightRatio = (float)(oldHeight - 1) / newHeight;
            for (var y = 0; y < newHeight; y++)
            {
                for (var x = 0; x < newWidth; x++)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    int x_l = (int) (textureWidthRatio * x), x_h = x_l + 1;
                    int y_l = (int) (textureHeightRatio * y), y_h = y_l + 1;
                    var w = (textureWidthRatio * x) - x_l;
                    var h = (textureHeightRatio * y) - y_l;
                    PixelUtils.GetPixel(src, x_l, y_l, oldWidth, out var aR, out var aG, out var aB, out var aA);
                    PixelUtils.GetPixel(src, x_h, y_l, oldWidth, out var bR, out var bG, out var bB, out var bA);
                    PixelUtils.GetPixel(src, x_l, y_h, oldWidth, out var cR, out var cG, out var cB, out var cA);
                    PixelUtils.GetPixel(src, x_h, y_h, oldWidth, out var dR, out var dG, out var dB, out var dA);
                    var r = (byte) (aR * (1.0f - w) * (1.0f - h) + bR * w * (1.0f - h) + cR * h * (1.0f - w) + dR * (w * h));
                    var g = (byte) (aG * (1.0f - w) * (1.0f - h) + bG * w * (1.0f - h) + cG * h * (1.0f - w) + dG * (w * h));
                    var b = (byte) (aB * (1.0f - w) * (1.0f - h) + bB * w * (1.0f - h) + cB * h * (1.0f - w) + dB * (w * h));
                    var a = (byte) (aA * (1.0f - w) * (1.0f - h) + bA * w * (1.0f - h) + cA * h * (1.0f - w) + dA * (w * h));
                    // offset is shared through ref, so each call appends after the one before it
                    // in the same dest buffer.
                    dest[offset++] = r;
                    dest[offset++] = g;
                    dest[offset++] = b;
                    dest[offset++] = a;
                }
            }
        }

        /// <summary>Fix an image to be used as a normal map.</summary>
        /// <param name="imageData">Image data.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        public static void FixNormalMap(ImageData imageData, CancellationToken cancellationToken)
        {
            // Swaps red and alpha in every pixel, leaving green and blue where they are.
            var newData = new byte[imageData.Data.Length];
            for (var i = 0; i < newData.Length; i += 4)
            {
                cancellationToken.ThrowIfCancellationRequested();
                PixelUtils.GetPixel(imageData.Data, i, imageData.Width, out var r, out var g, out var b, out var a);
                // The source alpha goes into red and the source red into alpha.
                PixelUtils.SetPixel(newData, i, imageData.Width, a, g, b, r);
            }
            imageData.Data = newData;
        }

        /// <summary>Sets all RGB pixels values to the same mono value of a given texture channel</summary>
        /// <param name="channel">The channel (0: R, 1: G, 2: B, 3: A)</param>
        /// <param name="imageData">The source image data.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        public static void ExtractChannelData(int channel, ImageData imageData, CancellationToken cancellationToken)
        {
            // Writes the chosen channel into all four bytes, including alpha. Any channel value
            // other than 0, 1 or 2 falls through to alpha.
            var newData = new byte[imageData.Data.Length];
            for (var i = 0; i < newData.Length; i += 4)
            {
                cancellationToken.ThrowIfCancellationRequested();
                PixelUtils.GetPixel(imageData.Data, i, imageData.Width, out var r, out var g, out var b, out var a);
                switch (channel)
                {
                    case 0:
                    {
                        PixelUtils.SetPixel(newData, i, imageData.Width, r, r, r, r);
                        break;
                    }
                    case 1:
                    {
                        PixelUtils.SetPixel(newData, i, imageData.Width, g, g, g, g);
                        break;
                    }
                    case 2:
                    {
                        PixelUtils.SetPixel(newData, i, imageData.Width, b, b, b, b);
                        break;
                    }
                    default:
                    {
                        PixelUtils.SetPixel(newData, i, imageData.Width, a, a, a, a);
                        break;
                    }
                }
            }
            imageData.Data = newData;
        }

        /// <summary>Sets the channel inverted mono value to all RGB pixels values of a given texture channel</summary>
        /// <param name="channel">The channel (0: R, 1: G, 2: B, 3: A)</param>
        /// <param name="imageData">The source image data.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        public static void InvertChannelData(int channel, ImageData imageData, CancellationToken cancellationToken)
        {
            var newData = new byte[imageData.Data.Length];
            for (var i = 0; i < newData.Length; i += 4)
            {
                cancellationToken.ThrowIfCancellationRequested();
                PixelUtils.GetPixel(imageData.Data, i, imageData.Width, out var r, out var g, out var b, out var a);
                // All four channels are inverted before one is picked, so the chosen channel comes
                // out as 255 minus its value. For example, 200 becomes 55.
                r = (byte) (255 - r);
                g = (byte) (255 - g);
                b = (byte) (255 - b);
                a = (byte) (255 - a);
                switch (channel)
                {
                    case 0:
                    {
                        PixelUtils.SetPixel(newData, i, imageData.Width, r, r, r, r);
                        break;
                    }
                    case 1:
                    {
                        PixelUtils.SetPixel(newData, i, imageData.Width, g, g, g, g);
                        break;
                    }
                    case 2:
                    {
                        PixelUtils.SetPixel(newData, i, imageData.Width, b, b, b, b);
                        break;
                    }
                    default:
                    {
                        PixelUtils.SetPixel(newData, i, imageData.Width, a, a, a, a);
                        break;
                    }
                }
            }
            imageData.Data = newData;
        }

        /// <summary>Builds a Metallic and Smoothness PBR imageData using the Diffuse texture blue channel as the metallic channel and the Specular texture red channel as the smoothness channel.</summary>
        /// <remarks>The specular image data will be scaled to match the diffuse size.</remarks>
        /// <param name="specularImageData">The material specular texture processing context.</param>
        /// <param name="imageData">The material diffuse texture processing context.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        public static void BuildPBRMetallicMap(ImageData specularImageData, ImageData imageData, CancellationToken cancellationToken)
        {
            // The specular data is resized in place to the diffuse size, so the caller's
            // specularImageData changes as a side effect.
            if (specularImageData.Width != imageData.Width || specularImageData.Height != imageData.Height)
            {
                Scale(imageData.Width, imageData.Height, specularImageData, cancellationToken);
            }
            // The same byte index i is used in both buffers, which only holds once their
            // dimensions match.
            var newData = new byte[imageData.Data.Length];
            for (var i = 0; i < newData.Length; i += 4)
            {
                cancellationToken.ThrowIfCancellationRequested();
                PixelUtils.GetPixel(imageData.Data, i, imageData.Width, out _, out _, out var b, out _);
                PixelUtils.GetPixel(specularImageData.Data, i, specularImageData.Width, out var specularRed, out _, out _, out _);
                // Diffuse blue goes into RGB as the metallic value, and specular red goes into
                // alpha as smoothness.
                PixelUtils.SetPixel(newData, i, imageData.Width, b, b, b, specularRed);
            }
            imageData.Data = newData;
        }

        /// <summary>Builds a simple metallic imageData using a monochromatic metallic value and the inverted image data blue channel as smoothness.</summary>
        /// <param name="imageData">The image data context containing the diffuse texture.</param>
        /// <param name="defaultMetallic">The default metallic value.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        public static void BuildSimpleMetallicMap(ImageData imageData, byte defaultMetallic, CancellationToken cancellationToken)
        {
            var newData = new byte[imageData.Data.Length];
            for (var i = 0; i < newData.Length; i += 4)
            {
                cancellationToken.ThrowIfCancellationRequested();
                PixelUtils.GetPixel(imageData.Data, i, imageData.Width, out _, out _, out var b, out _);
                // Alpha holds the inverted blue value. For example, a blue of 30 gives a
                // smoothness of 225.
                b = (byte) (255 - b);
                PixelUtils.SetPixel(newData, i, imageData.Width, defaultMetallic, defaultMetallic, defaultMetallic, b);
            }
            imageData.Data = newData;
        }

        /// <summary>Builds a metallic and smoothness imageData using the image data blue channel as metallic and the inverted green channel as smoothness.</summary>
        /// <param name="imageData">The image data context containing the diffuse texture.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        public static void BuildMetallicMap(ImageData imageData, CancellationToken cancellationToken)
        {
            var newData = new byte[imageData.Data.Length];
            for (var i = 0; i < newData.Length; i += 4)
            {
                cancellationToken.ThrowIfCancellationRequested();
                PixelUtils.GetPixel(imageData.Data, i, imageData.Width, out _, out var g, out var b, out _);
                g = (byte) (255 - g);
                // Blue becomes metallic in RGB, and the inverted green becomes smoothness in
                // alpha.
                PixelUtils.SetPixel(newData, i, imageData.Width, b, b, b, g);
            }
            imageData.Data = newData;
        }

        /// <summary>Processes a material texture.</summary>
        /// <param name="textureInstanceContext">Material texture processing context.</param>
        public static void ProcessMaterialTexture(TextureInstanceContext textureInstanceContext)
        {
            var textureData = textureInstanceContext.ProcessingTextureContext.ImageData;
            if (textureData == null || textureData.Data == null)
            {
                return;
            }
            var assetLoaderContext = textureInstanceContext.Context;
            // Busy-waits, checking only for cancellation, while the state is Processing. The loop
            // ends once decoding has finished (Success or Error).
            while (textureData.State == ImageData.ImageDataState.Processing)
            {
                assetLoaderContext.CancellationToken.ThrowIfCancellationRequested();
            }
            var materialRenderersContext = textureInstanceContext.MaterialRenderersContext;
            var virtualMaterial = materialRenderersContext.VirtualMaterial;
            // Material alpha is only ever switched on here, never off, so one texture with alpha
            // marks the whole material.
            if (!virtualMaterial.HasAlpha && textureData.HasAlpha)
            {
                virtualMaterial.HasAlpha = true;
            }
            // The processed copy shares the same Data array as the source. Processing steps that
            // replace Data leave the source pixels untouched.
            textureInstanceContext.ProcessedImageData = new ImageData
            {
                Width = textureData.Width,
                Height = textureData.Height,
                HasAlpha = virtualMaterial.HasAlpha,
                Data = textureData.Data,
                OriginalWidth = textureData.OriginalWidth,
                OriginalHeight = textureData.OriginalHeight
            };
            // The red and alpha swap runs only when the option is on and the texture is a normal
            // map.
            if (assetLoaderContext.Options.FixNormalMaps && textureInstanceContext.TextureType == TextureType.NormalMap)
            {
                FixNormalMap(textureInstanceContext.ProcessedImageData, assetLoaderContext.CancellationToken);
            }
            materialRenderersContext.Material.PostProcessImageData(textureInstanceContext);
        }

        /// <summary>Fix an image size and scale it to match the maximum texture resolution.</summary>
        /// <param name="imageData">The image data.</param>
        /// <param name="maxTextureResolution">The maximum texture resolution.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        public static void FixImageSize(ImageData imageData, int maxTextureResolution, CancellationToken cancellationToken)
        {
            var newSize = maxTextureResolution;
            // Height is always set to maxTextureResolution, and width keeps the picture's
            // proportion: multiplied before dividing, so a 100×200 image at 512 becomes 256×512.
            Scale(newSize * imageData.Width / imageData.Height,newSize, imageData, cancellationToken);
        }

        /// <summary>Generates the image MIP maps.</summary>
        /// <param name="imageData">Image data.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        public static void GenerateMipMaps(ImageData imageData, CancellationToken cancellationToken)
        {
            var width = imageData.Width;
            var height = imageData.Height;
            // The buffer is twice as wide but the same height, so it holds exactly twice the
            // original pixel count.
            var newWidth = width * 2;
            var newHeight = height;
            var newData = new byte[newWidth * height * 4];
            var offset = 0;
            var scaledWidth = width;
            var scaledHeight = height;
            // Eight levels are packed one after another, each half the size of the last. With
            // integer halving, small images reach 0×0 levels that write nothing.
            for (var i = 1; i <= 8; i++)
            {
                ScaleAndPack(width, height, scaledWidth, scaledHeight, newWidth, newHeight, ref offset, imageData.Data, newData, cancellationToken);
                scaledWidth /= 2;
                scaledHeight /= 2;
            }
            imageData.Data = newData;
            imageData.Width = newWidth;
            imageData.Height = newHeight;
            // Records the base-level size, since Width and Height now describe the packed buffer.
            imageData.OriginalWidth = width;
            imageData.OriginalHeight = height;
        }
    }
}
