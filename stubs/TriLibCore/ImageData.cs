// Stand-in for the TriLibCore model-loading library: decoded picture data handed between the loader and the image processors.
namespace TriLibCore
{
    public class ImageData
    {
        // Success comes first, so image data built in code (not decoded) counts as ready.
        public enum ImageDataState
        {
            Success,
            Processing,
            Error
        }

        public ImageDataState State;
        public int Width;
        public int Height;
        // RGBA, four bytes a pixel, row after row.
        public byte[] Data;
        public bool HasAlpha;
        public int OriginalWidth;
        public int OriginalHeight;
    }
}
