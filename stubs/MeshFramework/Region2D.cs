// Stand-in for the mesh-editing framework the Zenrovik/EditPloy tools were ported from: 2D work on polygon outlines in plane coordinates.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    internal static class Region2D
    {
        const float Eps = Comparer.Epsilon;
        // How far beside an edge a point is taken to tell which side lies inside.
        const float Probe = 0.001f;

        public static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }
        public static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }
        public static float Length(Vector2 a) { return (float)Math.Sqrt(Dot(a, a)); }
        static bool Near(Vector2 a, Vector2 b) { return Length(a - b) < Eps; }

        // Even-odd rule; points on the outline may fall either way.
        public static bool Inside(List<Vector2> loop, Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = loop.Count - 1; i < loop.Count; j = i++)
            {
                Vector2 a = loop[i], b = loop[j];
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
                    inside = !inside;
            }
            return inside;
        }

        // Parameter along a0-a1 where it crosses b0-b1, if the crossing lies strictly inside both.
        static bool ProperCross(Vector2 a0, Vector2 a1, Vector2 b0, Vector2 b1, out float t)
        {
            Vector2 r = a1 - a0, s = b1 - b0, q = b0 - a0;
            float d = Cross(r, s);
            t = 0;
            if (Mathf.Abs(d) <= 1e-7f * Length(r) * Length(s))
                return false;
            t = Cross(q, s) / d;
            float u = Cross(q, r) / d;
            float et = Eps / Length(r), eu = Eps / Length(s);
            return t > et && t < 1 - et && u > eu && u < 1 - eu;
        }

        // Parameter of p along a0-a1 when p lies on the segment strictly between its ends.
        static bool OnSegment(Vector2 a0, Vector2 a1, Vector2 p, out float t)
        {
            Vector2 r = a1 - a0;
            float rr = Dot(r, r);
            t = rr > 0 ? Dot(p - a0, r) / rr : 0;
            float e = Eps / (float)Math.Sqrt(Math.Max(rr, 1e-12f));
            return t > e && t < 1 - e && Length(a0 + r * t - p) < Eps;
        }

        // A point just inside the loop beside each edge.
        static IEnumerable<Vector2> InnerProbes(List<Vector2> loop)
        {
            for (int i = 0; i < loop.Count; i++)
            {
                Vector2 a = loop[i], b = loop[(i + 1) % loop.Count];
                float len = Length(b - a);
                if (len < Eps) continue;
                Vector2 m = (a + b) * 0.5f, n = new Vector2(-(b.y - a.y) / len, (b.x - a.x) / len) * Probe;
                if (Inside(loop, m + n)) yield return m + n;
                else if (Inside(loop, m - n)) yield return m - n;
            }
        }

        // The two areas share more than a line.
        public static bool Overlap(List<Vector2> a, List<Vector2> b)
        {
            for (int i = 0; i < a.Count; i++)
                for (int j = 0; j < b.Count; j++)
                    if (ProperCross(a[i], a[(i + 1) % a.Count], b[j], b[(j + 1) % b.Count], out _))
                        return true;
            foreach (Vector2 p in InnerProbes(a))
                if (Inside(b, p)) return true;
            foreach (Vector2 p in InnerProbes(b))
                if (Inside(a, p)) return true;
            return false;
        }

        // The outlines share a piece of line longer than the tolerance.
        public static bool ShareSegment(List<Vector2> a, List<Vector2> b)
        {
            for (int i = 0; i < a.Count; i++)
            {
                Vector2 a0 = a[i], a1 = a[(i + 1) % a.Count], r = a1 - a0;
                float len = Length(r);
                if (len < Eps) continue;
                for (int j = 0; j < b.Count; j++)
                {
                    Vector2 b0 = b[j], b1 = b[(j + 1) % b.Count];
                    if (Mathf.Abs(Cross(r, b0 - a0)) / len > Eps || Mathf.Abs(Cross(r, b1 - a0)) / len > Eps)
                        continue;
                    float t0 = Dot(b0 - a0, r) / len, t1 = Dot(b1 - a0, r) / len;
                    if (Math.Min(Math.Max(t0, t1), len) - Math.Max(Math.Min(t0, t1), 0f) > Eps)
                        return true;
                }
            }
            return false;
        }

        // The outline of the area where inside() holds, traced from the given outlines cut at
        // every crossing and shared vertex. Each loop runs counter-clockwise around its area.
        public static List<List<Vector2>> Trace(List<List<Vector2>> loops, Func<Vector2, bool> inside)
        {
            var segments = new List<Vector2[]>();
            var points = new List<Vector2>();
            foreach (var loop in loops)
                for (int i = 0; i < loop.Count; i++)
                {
                    segments.Add(new[] { loop[i], loop[(i + 1) % loop.Count] });
                    points.Add(loop[i]);
                }

            var pieces = new List<Vector2[]>();
            foreach (var s in segments)
            {
                var ts = new List<float> { 0f, 1f };
                foreach (var p in points)
                    if (OnSegment(s[0], s[1], p, out float t)) ts.Add(t);
                foreach (var o in segments)
                    if (ProperCross(s[0], s[1], o[0], o[1], out float t)) ts.Add(t);
                ts.Sort();
                for (int i = 0; i + 1 < ts.Count; i++)
                {
                    Vector2 a = s[0] + (s[1] - s[0]) * ts[i], b = s[0] + (s[1] - s[0]) * ts[i + 1];
                    if (Near(a, b)) continue;
                    bool seen = false;
                    foreach (var q in pieces)
                        if ((Near(q[0], a) && Near(q[1], b)) || (Near(q[0], b) && Near(q[1], a))) { seen = true; break; }
                    if (!seen) pieces.Add(new[] { a, b });
                }
            }

            // Keep the pieces with the area on one side only, running with the area on their left.
            var edges = new List<Vector2[]>();
            foreach (var q in pieces)
            {
                Vector2 d = q[1] - q[0], m = (q[0] + q[1]) * 0.5f;
                float len = Length(d);
                Vector2 n = new Vector2(-d.y / len, d.x / len) * Probe;
                bool left = inside(m + n), right = inside(m - n);
                if (left != right)
                    edges.Add(left ? q : new[] { q[1], q[0] });
            }

            var result = new List<List<Vector2>>();
            var used = new bool[edges.Count];
            for (int k = 0; k < edges.Count; k++)
            {
                if (used[k]) continue;
                used[k] = true;
                var loop = new List<Vector2> { edges[k][0] };
                Vector2 cur = edges[k][1];
                bool closed = false;
                while (true)
                {
                    if (Near(cur, loop[0])) { closed = true; break; }
                    loop.Add(cur);
                    int next = -1;
                    for (int j = 0; j < edges.Count; j++)
                        if (!used[j] && Near(edges[j][0], cur)) { next = j; break; }
                    if (next < 0) break;
                    used[next] = true;
                    cur = edges[next][1];
                }
                if (closed)
                {
                    RemoveCollinear(loop);
                    if (loop.Count >= 3) result.Add(loop);
                }
            }
            return result;
        }

        public static void RemoveCollinear(List<Vector2> loop)
        {
            bool changed = true;
            while (changed && loop.Count >= 3)
            {
                changed = false;
                for (int i = 0; i < loop.Count; i++)
                {
                    Vector2 a = loop[(i + loop.Count - 1) % loop.Count], b = loop[i], c = loop[(i + 1) % loop.Count];
                    float len = Length(c - a);
                    if (Near(a, b) || (len > 0 && Mathf.Abs(Cross(b - a, c - a)) / len < Eps && Dot(b - a, c - b) >= 0))
                    {
                        loop.RemoveAt(i);
                        changed = true;
                        break;
                    }
                }
            }
        }
    }
}
