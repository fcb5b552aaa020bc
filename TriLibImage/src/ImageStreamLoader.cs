/*
 * Decodes an image stream into RGBA bytes with StbImageSharp and records the size, pixels and a
 * state on the given ImageData; the state stays Processing while decoding, which is what
 * ProcessMaterialTexture waits on.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using TriLibCore;
using TriLibCore.General;
using StbImageSharp;

namespace TriLib.Image
{
    public static class ImageStreamLoader
    {
        public static void LoadRaw(Stream stream, AssetLoaderContext assetLoaderContext, ImageData imageData)
        {
            imageData.State = ImageData.ImageDataState.Processing;
            try
            {
                // Requesting RedGreenBlueAlpha gives four bytes per pixel, the layout PixelUtils
                // expects.
                var imageResult = ImageResult.FromStream(stream, ColorComponents.RedGreenBlueAlpha);
                imageData.Width = imageResult.Width;
                imageData.Height = imageResult.Height;
                imageData.Data = imageResult.Data;
                imageData.State = ImageData.ImageDataState.Success;
            }
            catch (Exception)
            {
                // Decoding failures are not rethrown; the Error state is the only report.
                imageData.State = ImageData.ImageDataState.Error;
            }
        }
    }
}
