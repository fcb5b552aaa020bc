// Stand-in for the netDxf library (DXF writing): a 3D point with value equality.
using System;

namespace netDxf
{
    public struct Vector3 : IEquatable<Vector3>
    {
        public double X;
        public double Y;
        public double Z;

        public Vector3(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public bool Equals(Vector3 other) { return X == other.X && Y == other.Y && Z == other.Z; }
    }
}
