// Stand-in for the netDxf library (DXF writing): writes group code/value pairs of an ASCII DXF (R12, AC1009).
using System;
using System.Globalization;
using System.Text;

namespace netDxf
{
    /// <summary>
    /// netDxf itself writes only AutoCAD 2000 and later DXF versions, in text or binary form, so
    /// the R12 output of this stub differs in format from any file the library saves.
    /// </summary>
    internal class DxfWriter
    {
        public readonly StringBuilder Entities = new StringBuilder();
        public readonly StringBuilder Blocks = new StringBuilder();
        public StringBuilder Out;
        public int BlockCount;
        public double MinX = double.MaxValue, MinY = double.MaxValue, MaxX = double.MinValue, MaxY = double.MinValue;

        public DxfWriter() { Out = Entities; }

        public void Pair(int code, string value)
        {
            Out.Append(code.ToString(CultureInfo.InvariantCulture).PadLeft(3)).Append("\r\n").Append(value).Append("\r\n");
        }

        public void Pair(int code, double value) { Pair(code, Num(value)); }

        public void Pair(int code, int value) { Pair(code, value.ToString(CultureInfo.InvariantCulture).PadLeft(6)); }

        public static string Num(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value)) value = 0;
            return value.ToString("0.0###############", CultureInfo.InvariantCulture);
        }

        // Point with codes 10/20/30, 11/21/31, ...
        public void Point(int code, double x, double y, double z = 0)
        {
            Pair(code, x);
            Pair(code + 10, y);
            Pair(code + 20, z);
            MinX = Math.Min(MinX, x); MinY = Math.Min(MinY, y);
            MaxX = Math.Max(MaxX, x); MaxY = Math.Max(MaxY, y);
        }

        public void Point(int code, Vector2 p) { Point(code, p.X, p.Y); }

        // Entity start: type, layer and colour (no group 62 means BYLAYER).
        public void Start(string type, AciColor color)
        {
            Pair(0, type);
            Pair(8, "0");
            if (color != null && color.Index != 256) Pair(62, (int)color.Index);
        }

        public void Line(Vector2 a, Vector2 b, AciColor color)
        {
            Start("LINE", color);
            Point(10, a);
            Point(11, b);
        }

        public void Text(string text, Vector2 at, double height, double rotation, bool centred, AciColor color)
        {
            Start("TEXT", color);
            Point(10, at);
            Pair(40, height);
            Pair(1, Escape(text));
            if (rotation != 0) Pair(50, rotation);
            Pair(7, "STANDARD");
            if (centred)
            {
                Pair(72, 1);
                Point(11, at);
            }
        }

        // Text values stay ASCII: other characters are written as \U+XXXX, line breaks as spaces.
        public static string Escape(string text)
        {
            var sb = new StringBuilder();
            foreach (char c in text ?? "")
            {
                if (c == '\r' || c == '\n') sb.Append(' ');
                else if (c < 32) continue;
                else if (c < 128) sb.Append(c);
                else sb.Append("\\U+").Append(((int)c).ToString("X4"));
            }
            return sb.ToString();
        }
    }
}
