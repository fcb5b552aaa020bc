using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Turns the mouse ray into a push/pull height: the height is where the line through the
    /// picked point along the face normal comes closest to the ray.
    /// </summary>
    public class HeightHelper
    {
        public PlaneEx plane = null;
        public Vector3 pivot = Vector3.zero;

        public void Init()
        {
            plane = null;
            pivot = Vector3.zero;
        }

        public void Init(Vector3 normal, Vector3 hitPos)
        {
            plane = new PlaneEx(normal, hitPos);
            pivot = hitPos;
        }

        public float CalculateHeight(Ray ray)
        {
            if (plane == null)
            {
                return 0f;
            }
            Vector3 n = plane.Normal;
            Vector3 d = ray.direction;
            Vector3 w = pivot - ray.origin;
            float b = Vector3.Dot(n, d), c = Vector3.Dot(d, d);
            float denom = Vector3.Dot(n, n) * c - b * b;
            // A ray along the normal gives no height.
            if (Mathf.Abs(denom) < 1e-8f)
            {
                return 0f;
            }
            return (b * Vector3.Dot(d, w) - c * Vector3.Dot(n, w)) / denom;
        }
    }
}
