using System.Runtime.CompilerServices;

namespace TriLib.Image
{
    /// <summary>Image processing utilities.</summary>
    public static class PixelUtils
    {
        /// <summary>Sets the color of a pixel using X and Y coordinates.</summary>
        /// <param name="data">Image byte data.</param>
        /// <param name="x">Pixel horizontal coordinate.</param>
        /// <param name="y">Pixel vertical coordinate.</param>
        /// <param name="width">Image width.</param>
        /// <param name="r">The Red channel.</param>
        /// <param name="g">The Green channel.</param>
        /// <param name="b">The Blue channel.</param>
        /// <param name="a">The Alpha channel.</param>
        public static void SetPixel(byte[] data, int x, int y, int width, byte r, byte g, byte b, byte a)
        {
            // Converts the coordinates to a byte index: a row-major pixel number times four bytes.
            // For example, x = 3, y = 2 and width = 10 give (2 * 10 + 3) * 4 = 92.
            SetPixel(data, (y * width + x) * 4, width, r, g, b, a);
        }

        /// <summary>Sets the color of a pixel.</summary>
        /// <param name="data">Image byte data.</param>
        /// <param name="index">Pixel byte data index.</param>
        /// <param name="width">Image width.</param>
        /// <param name="r">The Red channel.</param>
        /// <param name="g">The Green channel.</param>
        /// <param name="b">The Blue channel.</param>
        /// <param name="a">The Alpha channel.</param>
        public static void SetPixel(byte[] data, int index, int width, byte r, byte g, byte b, byte a)
        {
            // Here the index is already a byte offset pointing at the red byte, and width is not
            // used. Callers that step by 4 stay on pixel boundaries.
            var realIndex = index;
            // Writes in RGBA order. There is no bounds check, so an index past the end throws
            // IndexOutOfRangeException.
            data[realIndex] = r;
            data[realIndex + 1] = g;
            data[realIndex + 2] = b;
            data[realIndex + 3] = a;
        }

        /// <summary>Gets the color of a pixel.</summary>
        /// <param name="data">Image byte data.</param>
        /// <param name="x">Pixel horizontal coordinate.</param>
        /// <param name="y">Pixel vertical coordinate.</param>
        /// <param name="width">Image width.</param>
        /// <param name="r">The Red channel.</param>
        /// <param name="g">The Green channel.</param>
        /// <param name="b">The Blue channel.</param>
        /// <param name="a">The Alpha channel.</param>
        public static void GetPixel(byte[] data, int x, int y, int width, out byte r, out byte g, out byte b, out byte a)
        {
            // Uses the same row-major byte offset as SetPixel. A coordinate outside the image
            // reads a neighbouring row's pixel or throws at the end of the array; it is never
            // clamped.
            GetPixel(data, (y * width + x) * 4, width, out r, out g, out b, out a);
        }

        /// <summary>Gets the color of a pixel.</summary>
        /// <param name="data">Image byte data.</param>
        /// <param name="index">Pixel byte data index.</param>
        /// <param name="width">Image width.</param>
        /// <param name="r">The Red channel.</param>
        /// <param name="g">The Green channel.</param>
        /// <param name="b">The Blue channel.</param>
        /// <param name="a">The Alpha channel.</param>
        public static void GetPixel(byte[] data, int index, int width, out byte r, out byte g, out byte b, out byte a)
        {
            // Expects the index to point at the red byte of a four-byte RGBA pixel, with width not
            // used.
            var realIndex = index;
            r = data[realIndex];
            g = data[realIndex + 1];
            b = data[realIndex + 2];
            a = data[realIndex + 3];
        }
    }
}
