/*
 * Recenters a model's meshes in x and z around one shared point. ResetCenterPosition collects
 * every mesh vertex from the object and all its descendants into the shared allVertices list. It
 * asks Polygon.CalcCenter for a center from that list, then walks the same hierarchy again and
 * shifts each mesh by that center.
 */
using System.Collections.Generic;
using UnityEngine;
using AnalyticGeometry2D;

public class AxisConversionNew : Singleton<AxisConversionNew>
{
    /// <summary>
    /// Rebuilt at the start of each ResetCenterPosition call, so vertices from an earlier model do
    /// not carry over.
    /// </summary>
    private List<Vector3> allVertices;

    /// <summary>
    /// 重置家具中心点位置
    /// </summary>
    public GameObject ResetCenterPosition(GameObject obj, string layer = null)
    {
        allVertices = new List<Vector3>();
        CalAllVertices(obj);//获取所有顶点
        Vector3 center = Polygon.CalcCenter(allVertices);//计算中心点
        MoveAllVertices(obj, center);//移动所有的顶点
        // The work is done on the meshes themselves; the returned value is null.
        return null;
    }

    /// <summary>
    /// 获取所有顶点
    /// </summary>
    /// <param name="obj"></param>
    private void CalAllVertices(GameObject obj)
    {
        MeshFilter filter = obj.GetComponent<MeshFilter>();
        if (filter)
        {
            allVertices.AddRange(filter.mesh.vertices);
        }

        if (obj.transform.childCount <= 0)
        {//说明不存在子对象
            return;
        }
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            GameObject childObj = obj.transform.GetChild(i).gameObject;
            CalAllVertices(childObj);
        }
    }

    /// <summary>
    /// 移动所有顶点到中心
    /// </summary>
    /// <param name="center"></param>
    private void MoveAllVertices(GameObject obj, Vector3 center)
    {
        MeshFilter filter = obj.GetComponent<MeshFilter>();
        if (filter)
        {
            Vector3[] vertices = filter.mesh.vertices;
            for (int i = 0; i < vertices.Length; i++)
            {
                // Subtracting the full center and then adding back center.y leaves y unchanged:
                // vertex (3, 2, 5) with center (1, 4, 2) becomes (2, 2, 3).
                vertices[i] = vertices[i] - center;
                vertices[i] = new Vector3(vertices[i].x, vertices[i].y + center.y, vertices[i].z);
            }

            filter.mesh.vertices = vertices;
            // Bounds are recomputed because the vertices moved; SaveObjOriginData later reads
            // sizes from mesh.bounds.
            filter.mesh.RecalculateBounds();
        }

        if (obj.transform.childCount <= 0)
        {//说明不存在子对象
            return;
        }
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            GameObject childObj = obj.transform.GetChild(i).gameObject;

            MoveAllVertices(childObj, center);
        }
    }
}
