// Stand-in for the netDxf library (DXF writing): a rotated linear DIMENSION with its drawing block (lines, ticks, text).
using System;
using System.Globalization;

namespace netDxf.Entities
{
    public class LinearDimension : EntityObject
    {
        /// <summary>
        /// Text height, end-mark size and the two-decimal label are fixed here. netDxf takes them
        /// from the dimension's style, which this stub lacks.
        /// </summary>
        internal const double TextHeight = 0.15;
        internal const double ArrowSize = 0.05;
        const double Extension = 0.05;

        public Vector2 FirstReferencePoint;
        public Vector2 SecondReferencePoint;
        public double Offset;
        public double Rotation;

        // The dimension line runs at the rotation angle (degrees), offset from the middle of the two points;
        // it measures the distance between the points along that angle.
        public LinearDimension(Vector2 firstPoint, Vector2 secondPoint, double offset, double rotation)
        {
            FirstReferencePoint = firstPoint;
            SecondReferencePoint = secondPoint;
            Offset = offset;
            Rotation = rotation;
        }

        public double Measurement
        {
            get
            {
                double r = Rotation * Math.PI / 180;
                return Math.Abs((SecondReferencePoint.X - FirstReferencePoint.X) * Math.Cos(r) + (SecondReferencePoint.Y - FirstReferencePoint.Y) * Math.Sin(r));
            }
        }

        internal override void Write(DxfWriter w)
        {
            Vector2 p1 = FirstReferencePoint, p2 = SecondReferencePoint;
            double r = Rotation * Math.PI / 180;
            double dx = Math.Cos(r), dy = Math.Sin(r), nx = -dy, ny = dx;
            double side = Offset < 0 ? -1 : 1;
            double bx = (p1.X + p2.X) / 2 + nx * Offset, by = (p1.Y + p2.Y) / 2 + ny * Offset;
            double t1 = (bx - p1.X) * nx + (by - p1.Y) * ny, t2 = (bx - p2.X) * nx + (by - p2.Y) * ny;
            var q1 = new Vector2(p1.X + nx * t1, p1.Y + ny * t1);
            var q2 = new Vector2(p2.X + nx * t2, p2.Y + ny * t2);
            var textAt = new Vector2((q1.X + q2.X) / 2 + nx * side * TextHeight * 0.75, (q1.Y + q2.Y) / 2 + ny * side * TextHeight * 0.75);
            double textAngle = ((Rotation % 360) + 360) % 360;
            if (textAngle > 90 && textAngle <= 270) textAngle -= 180;

            string block = "*D" + (++w.BlockCount).ToString(CultureInfo.InvariantCulture);
            var byBlock = new AciColor(0);
            var entities = w.Out;
            w.Out = w.Blocks;
            w.Pair(0, "BLOCK");
            w.Pair(8, "0");
            w.Pair(2, block);
            w.Pair(70, 1);
            w.Pair(10, 0.0); w.Pair(20, 0.0); w.Pair(30, 0.0);
            w.Pair(3, block);
            w.Line(q1, q2, byBlock);
            foreach (var (p, q) in new[] { (p1, q1), (p2, q2) })
            {
                if (p.X != q.X || p.Y != q.Y)
                    w.Line(p, new Vector2(q.X + nx * side * Extension, q.Y + ny * side * Extension), byBlock);
                double tx = (dx + nx) * ArrowSize / 2, ty = (dy + ny) * ArrowSize / 2;
                w.Line(new Vector2(q.X - tx, q.Y - ty), new Vector2(q.X + tx, q.Y + ty), byBlock);
            }
            w.Text(Measurement.ToString("0.##", CultureInfo.InvariantCulture), textAt, TextHeight, textAngle, true, byBlock);
            w.Pair(0, "ENDBLK");
            w.Pair(8, "0");
            w.Out = entities;

            w.Start("DIMENSION", Color);
            w.Pair(2, block);
            w.Point(10, q2);
            w.Point(11, textAt);
            w.Pair(70, 0);
            w.Pair(3, "STANDARD");
            w.Point(13, p1);
            w.Point(14, p2);
            w.Pair(50, Rotation);
        }
    }
}
