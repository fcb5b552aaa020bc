using System.Collections.Generic;
using AnalyticGeometry2D;
using UnityEngine;

/// <summary>
/// The drawn house in plan (x = world X, y = world Z): wall points, closed rooms and their outer
/// outlines, and the dimension labels. The lists are filled by the drawing and must stay the same
/// instances (AddLight keeps them).
/// </summary>
public class DrawHouseUnit : Singleton<DrawHouseUnit>
{
    public List<DHPoint> allPoints = new List<DHPoint>();// 墙体所有点
    public List<List<Point>> regions = new List<List<Point>>();// 房间内轮廓
    public List<List<Point>> outlineRegions = new List<List<Point>>();// 房间外轮廓 (DHPoint)
    /// <summary>
    /// 尺寸标注UI: label -&gt; the world point it stands for (Cam.UpdateUiPos projects it).
    /// </summary>
    public static Dictionary<GameObject, Vector3> sizeLineUi = new Dictionary<GameObject, Vector3>();

    /// <summary>
    /// Wipes the drawing and the 3D house built from it.
    /// </summary>
    public void Clear()
    {
        allPoints.Clear();
        regions.Clear();
        outlineRegions.Clear();
        CreateHouse.roomsInfos.Clear();
        HouseMng.Clear();
    }

    /// <summary>
    /// 绘制尺寸线: for every outline edge a line parallel to it, slOffset outside the room, with
    /// ticks back to the wall ends. Called from the camera's post-render (UFrame).
    /// </summary>
    public void DrawSizeLine()
    {
        float h = DHConfig.WallHeight + 0.01f;
        GL.PushMatrix();
        GL.Begin(GL.LINES);
        GL.Color(Color.black);
        for (int i = 0; i < outlineRegions.Count; i++)
        {
            List<Point> region = outlineRegions[i];
            float area = 0;
            for (int j = 0; j < region.Count; j++)
            {
                Point a = region[j];
                Point b = region[(j + 1) % region.Count];
                area += a.x * b.y - b.x * a.y;
            }
            // The outside is on the right of each edge for a counter-clockwise outline.
            float side = area >= 0 ? 1f : -1f;
            for (int j = 0; j < region.Count; j++)
            {
                Point a = region[j];
                Point b = region[(j + 1) % region.Count];
                Vector2 n = new Edge(b, a).Normal();
                float len = Mathf.Sqrt(n.x * n.x + n.y * n.y);
                if (len == 0) continue;
                n = n * (side * DHConfig.slOffset / len);
                Vector3 a0 = new Vector3(a.x, h, a.y);
                Vector3 b0 = new Vector3(b.x, h, b.y);
                Vector3 a1 = new Vector3(a.x + n.x, h, a.y + n.y);
                Vector3 b1 = new Vector3(b.x + n.x, h, b.y + n.y);
                GL.Vertex(a1); GL.Vertex(b1);
                GL.Vertex(a0); GL.Vertex(a1);
                GL.Vertex(b0); GL.Vertex(b1);
            }
        }
        GL.End();
        GL.PopMatrix();
    }

    /// <summary>
    /// Plan bounds of everything drawn: x is world X, y is world Z.
    /// </summary>
    public UnityEngine.Rect Rect()
    {
        List<Point> all = new List<Point>(allPoints);
        foreach (var region in regions) all.AddRange(region);
        foreach (var region in outlineRegions) all.AddRange(region);
        if (all.Count == 0) return new UnityEngine.Rect(0, 0, 0, 0);
        Polygon bounds = new Polygon(all);
        return new UnityEngine.Rect(bounds.XMin, bounds.YMin, bounds.XMaxWidth, bounds.YMaxWidth);
    }

    /// <summary>
    /// Index of the room (regions) containing the world position, or -1 outside every room.
    /// </summary>
    public int CheckIndex(Vector3 worldPos)
    {
        Point p = new Point(worldPos.x, worldPos.z);
        for (int i = 0; i < regions.Count; i++)
        {
            if (Polygon.Contains(regions[i], p)) return i;
        }
        return -1;
    }
}
