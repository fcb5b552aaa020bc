using System.Collections.Generic;
using System;
using System.Linq;

using UnityEngine;
using AnalyticGeometry2D;
using UnityEngine.UI;


/// <summary>
/// Light positions and region center for one room outline, in 2D plan coordinates.
/// </summary>
public class HouseLightsPos
{
    public List<Vector2> pos = new List<Vector2>();
    public Vector2 center = Vector2.zero;

    public HouseLightsPos(List<Vector2> positions, Vector2 cent)
    {
        pos = positions;
        center = cent;
    }
    
}


public class AddLight:Singleton<AddLight>
{
    /// <summary>
    /// Regions are captured when the singleton is built; later changes in DrawHouseUnit show only
    /// if it updates the same list instance.
    /// </summary>
    private List<List<Point>> regions = DrawHouseUnit.Instance.regions;
    private List<List<Point>> outlineRegions = DrawHouseUnit.Instance.outlineRegions;
    private List<List<Edge>> allEdges = new List<List<Edge>>();
    private Vector2 spacing = new Vector2(DHConfig.WallHeight, DHConfig.WallHeight);

   public List<HouseLightsPos> CreatLights()
    {
        List<HouseLightsPos> houseLights = new List<HouseLightsPos>();
        // Lays lights on a grid aligned to each room's longest wall, with the wall height as
        // spacing.
        for (int i = 0; i < outlineRegions.Count; i++)
        {
            List<Vector2> lightPositions = new List<Vector2>();
            List<Point> region = outlineRegions[i];
            List<Edge> edges = new List<Edge>();
            for (int j = 0; j < region.Count; j++)
            {
                // Wraps with modulo so the last point joins back to the first, closing the
                // outline.
                edges.Add(new DHEdge((DHPoint)region[j], (DHPoint)region[(j + 1) % region.Count], DHConfig.wallWidth,
                    DHConfig.WallHeight, EnumList.IsWall.commWall));
            }

            if (edges.Count > 0)
            {
                float maxLen = 0;

                Edge baseEdge = edges[0];
                for (int j = 0; j < edges.Count; j++)
                {
                    if (edges[j].Length > maxLen)
                    {
                        maxLen = edges[j].Length;
                        baseEdge = edges[j];
                    }
                }

                Vector2 baseP1 = new Vector2(baseEdge.p1.x, baseEdge.p1.y);
                Vector2 baseP2 = new Vector2(baseEdge.p2.x, baseEdge.p2.y);

                //求出离基线最远的点
                float maxDis = 0;
                Point farthestP = region[0];
                for (int j = 0; j < region.Count; j++)
                {
                    float distance = baseEdge.DisToPoint(region[j]);
                    if (distance > maxDis)
                    {
                        maxDis = distance;
                        farthestP = region[j];
                    }
                }

                Point footPoint = baseEdge.FootPoint(farthestP);
                // If the foot of the farthest point falls outside the base edge, that end is
                // extended to it so the grid covers the room.
                if (!baseEdge.PointOnEdge(footPoint))
                {
                    Vector2 footPos = new Vector2(footPoint.x, footPoint.y);
                    if (Vector2.Distance(footPos, baseP1) > Vector2.Distance(footPos, baseP2))
                    {
                        baseP2 = footPos;
                        maxLen = Vector2.Distance(baseP1, footPos);
                    }
                    else
                    {
                        baseP1 = footPos;
                        maxLen = Vector2.Distance(baseP2, footPos);
                    }
                }

                Vector2 normal = baseEdge.Normal().normalized; //垂直于这条边基线的法向量

                //判断法向量的起始点是否在region内
                Vector2 checkPos = (baseP1 + baseP2) / 2 + normal * DHConfig.wallWidth;
                // The normal is flipped when a point just off the base edge's midpoint lies
                // outside the room, so the grid grows inward.
                if (!Polygon.Contains(region, new Point(checkPos.x, checkPos.y)))
                {
                    normal = -normal;
                }

                //二维平面坐标系中，X向固定为平台基线作为X向，法向量为Y向

                //最大X,最大Y值
                Vector2 rightTop = baseP2 + normal * maxDis;
                Vector2 leftTop = baseP1 + normal * maxDis;

                //四舍五入，至少为1
                int cellsX = Mathf.Max(1, (int) Mathf.Round(maxLen / (spacing.x / 2)));
                int cellsY = Mathf.Max(1, (int) Mathf.Round(maxDis / (spacing.y / 2)));


                //根据放置照明间距，计算实际排放间距
                float stepX = (maxLen) / cellsX;
                float stepY = (maxDis) / cellsY;

                Vector2 dir = (baseP2 - baseP1).normalized;
                for (int ii = 1; ii < cellsX; ii++)
                {
                    for (int jj = 1; jj < cellsY; jj++)
                    {
                        // Only odd interior grid lines get a light, so lights sit one full spacing
                        // apart with half-spacing from walls; 6 cells give lights at 1 and 3 and 5
                        // cells.
                        if (ii % 2 == 1 && jj % 2 == 1)
                        {
                            lightPositions.Add(baseP1 + normal * stepY * jj + dir * stepX * ii);
                        }
                    }
                }

                var center = Polygon.CalcCenter(region);
                var housePos = new HouseLightsPos(lightPositions, new Vector2(center.x, center.y));
                
                houseLights.Add(housePos);
                
                
            }
        }

        return houseLights;
    }

    /// <summary>
    /// 添加模型查看的平行光    
    /// </summary>
    public void AddRenderSunLight()
    {
        // Guard flag makes the four sun lights be added once.
        if (RenderLights.Instance.addEdSunLights)
        {
            return;
        }
        RenderLights.Instance.addEdSunLights = true;
        AddDirectionLight(new Vector3(0f,0f,0f));
        AddDirectionLight(new Vector3(-180f,0f,0f));
        AddDirectionLight(new Vector3(0f,90f,90f));
        AddDirectionLight(new Vector3(0f,-90f,90f));
        
        
    }

    private void AddDirectionLight(Vector3 eulerAngles)
    {
        // Under OutRoomParent, so EndRendLights removes it with the other render lights.
        GameObject sunLight = new GameObject("sunLightGam");
        Light light = sunLight.AddComponent<Light>();
        light.type = LightType.Directional;
        light.color = RenderSunLightData._color;
        light.shadows = LightShadows.None;
        sunLight.transform.localEulerAngles = eulerAngles;
        sunLight.AddComponent<BOCSSHOT.BocsCyclesLight>().ShiJiaAddFunc();
        sunLight.transform.SetParent(RenderLights.Instance.OutRoomParent);
    }
}
