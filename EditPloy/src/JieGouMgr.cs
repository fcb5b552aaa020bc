/*
 * Builds simple box-shaped structure elements for the house entirely in code. CreateJieGou picks a
 * size and a centre height for each element type and places a new object under House3D at the
 * cursor's x and z. It gives the object a mesh from BoxMesh and a collider of the same size. The
 * new object is stored in JieGouDrag.lastEelecObj for the operations that follow.
 */
using UnityEngine;

/// <summary>
/// Structure elements (结构构件) of the house.
/// </summary>
public class JieGouMgr
{
    public enum JieGouType
    {
        zhuzi,// 柱子
        hengliang,// 横梁
        ditai,// 地台
        hole// 孔洞
    }

    /// <summary>
    /// Creates the element under the cursor, under House3D on the JieGou layer, with a box mesh
    /// and a BoxCollider of its size, and makes it the element the resize handles act on.
    /// </summary>
    public static GameObject CreateJieGou(JieGouType type)
    {
        Vector3 size;
        float y;// 中心高度
        // Each y is the height of the element's centre. A column spans the full wall height, so
        // its centre is at half of it. A 0.4-high beam has its top at wall height, so its centre
        // is WallHeight - 0.2. A 0.2-high platform rests on the floor with its centre at 0.1. A
        // hole, or any other type, gets a 1 x 1 box centred at 1.2.
        switch (type)
        {
            case JieGouType.zhuzi:
                size = new Vector3(0.4f, DHConfig.WallHeight, 0.4f);
                y = DHConfig.WallHeight / 2;
                break;
            case JieGouType.hengliang:
                size = new Vector3(2f, 0.4f, DHConfig.wallWidth);
                y = DHConfig.WallHeight - 0.2f;
                break;
            case JieGouType.ditai:
                size = new Vector3(1.2f, 0.2f, 1.2f);
                y = 0.1f;
                break;
            default:
                size = new Vector3(1f, 1f, DHConfig.wallWidth);
                y = 1.2f;
                break;
        }
        GameObject obj = new GameObject(type.ToString());
        obj.transform.SetParent(HouseMng.House3D);
        obj.layer = LyMgr.L_JieGou;
        // Only x and z of the cursor's world point are kept, because y comes from the type.
        // Without a main camera, the element is placed at the origin's x and z.
        Vector3 pos = Camera.main != null ? Camera.main.ScreenToWorldPoint(Input.mousePosition) : Vector3.zero;
        obj.transform.position = new Vector3(pos.x, y, pos.z);
        obj.AddComponent<MeshFilter>().mesh = BoxMesh(size);
        obj.AddComponent<MeshRenderer>();
        obj.AddComponent<BoxCollider>().size = size;
        JieGouDrag.lastEelecObj = obj;
        return obj;
    }

    static Mesh BoxMesh(Vector3 size)
    {
        Vector3 h = size / 2;
        Mesh mesh = new Mesh();
        mesh.vertices = new Vector3[]
        {
            new Vector3(-h.x, -h.y, -h.z), new Vector3(h.x, -h.y, -h.z), new Vector3(h.x, -h.y, h.z), new Vector3(-h.x, -h.y, h.z),
            new Vector3(-h.x, h.y, -h.z), new Vector3(h.x, h.y, -h.z), new Vector3(h.x, h.y, h.z), new Vector3(-h.x, h.y, h.z)
        };
        // Two triangles per face make twelve in all, over the eight corners above: indices 0-3 are
        // the bottom square and 4-7 the top. No normals or UVs are set; only the bounds are
        // recalculated.
        mesh.triangles = new int[]
        {
            0, 1, 2, 0, 2, 3,// 底
            4, 6, 5, 4, 7, 6,// 顶
            0, 4, 5, 0, 5, 1,
            1, 5, 6, 1, 6, 2,
            2, 6, 7, 2, 7, 3,
            3, 7, 4, 3, 4, 0
        };
        mesh.RecalculateBounds();
        return mesh;
    }
}
