/*
 * Builds a DXF drawing of the house with netDxf and saves it to a path the user picks in a save
 * dialog. Export flattens the mesh of each object tagged "model" onto the XZ plane, then adds a
 * border frame and an info table. ExportYZ draws five frames side by side, the floor outlines and
 * one dimensioned rectangle per outer wall. Most helpers append to the shared entityObj list,
 * while GetJuXing frames collect in entityObjs. Each export writes both lists, clears them and
 * resets cenX/cenY, so anything a public helper adds before then lands in the next saved file.
 */
using TriLibCore;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
using netDxf;
using netDxf.Entities;
using UnityEngine;
using Vector2 = netDxf.Vector2;
using Vector3 = UnityEngine.Vector3;

public class CADExport : Singleton<CADExport>
{
    /// <summary>
    /// Groups of four frame lines from GetJuXing, each passed to the document in one AddEntity
    /// call; emptied after every export along with entityObj.
    /// </summary>
    List<List<EntityObject>> entityObjs = new List<List<EntityObject>>();
    List<List<EntityObject>> yzentityObjs = new List<List<EntityObject>>();
    /// <summary>
    /// 平面图
    /// </summary>
    public List<EntityObject> entityObj = new List<EntityObject>();
    /// <summary>
    /// 硬装天花图
    /// </summary>
    public List<EntityObject> yzentityObj = new List<EntityObject>();
    /// <summary>
    /// Rows of the info table: DrawHengXian pairs cadlIDs[i] with cadNames[i], so cadNames needs at
    /// least as many entries as cadlIDs; neither export clears these lists.
    /// </summary>
    public static List<string> cadlIDs = new List<string>();
    public static List<string> cadNames = new List<string>();
    /// <summary>
    /// Cleared when Export starts, then overwritten by the GetV3New result for each tagged object
    /// in turn.
    /// </summary>
    public static List<Vector3> modelV3 = new List<Vector3>();
    /// <summary>
    /// Centre of the first drawing frame; both exports place their frames around its current value
    /// and reset it to 0 when they finish.
    /// </summary>
    public static float cenX;
    public static float cenY;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Turns every "model"-tagged mesh into a flattened netDxf Mesh, adds the frame, divider and
    /// info table, then saves if the dialog returned a path.
    /// </summary>
    public void Export()
    {
        modelV3.Clear();
        GameObject[] modelObj = GameObject.FindGameObjectsWithTag("model");
        for (int i = 0; i < modelObj.Length; i++)
        {
            modelV3 = ModelTopDataCAD.Instance.GetV3New(modelObj[i]);
            List<int[]> faceCountList = new List<int[]>();
            // Mesh vertices are taken to world space, so each mesh is drawn where the object stands.
            List<Vector3> vector3List = new List<Vector3>(modelObj[i].GetComponent<MeshFilter>().mesh.vertices);
            for (int v = 0; v < vector3List.Count; v++) vector3List[v] = modelObj[i].transform.TransformPoint(vector3List[v]);
            // One face per triangle.
            int[] triangles = modelObj[i].GetComponent<MeshFilter>().mesh.triangles;
            // Reads the triangle array three indices at a time and stops before any incomplete
            // trailing triple.
            for (int t = 0; t + 2 < triangles.Length; t += 3) faceCountList.Add(new int[] { triangles[t], triangles[t + 1], triangles[t + 2] });
            PCadNew(vector3List, faceCountList);
        }

        // With cenX = cenY = 0 the outer frame spans x −15..25 and y −20..20, which is 40 by 40;
        // the blue inner frame sits 0.5 inside at −14.5..24.5 and −19.5..19.5.
        float cx1 = cenX - 15;
        float cx2 = cenX + 25;
        float cy1 = cenY - 20;
        float cy2 = cenY + 20;

        CADInfo cADInfo = new CADInfo(cadlIDs, cadNames);

        // The table starts 0.5 above the frame bottom and sits in the right-hand column, between
        // the divider at cenX + 17 and the inner frame edge at cx2 − 0.5.
        DrawHengXian(cADInfo, cy1 + 0.5f, cx2 - 0.5f, cenX + 17);
        entityObjs.Add(GetJuXing(cx1, cx2, cy1, cy2, AciColor.Default));
        entityObjs.Add(GetJuXing(cx1 + 0.5f, cx2 - 0.5f, cy1 + 0.5f, cy2 - 0.5f, AciColor.Blue));


        // Blue vertical divider that runs the full inner height at x = cenX + 17 and separates the
        // drawing area from the table column.
        netDxf.Entities.Line line = new netDxf.Entities.Line(new Vector2(cenX + 17, cy1 + 0.5f), new Vector2(cenX + 17, cy2 - 0.5f) );
        line.Color = AciColor.Blue;
        entityObj.Add(line);

        SFB.ExtensionFilter[] extensions = new SFB.ExtensionFilter[]{new SFB.ExtensionFilter("",new string[]{ "dxf" }) };
        // The dialog hands back an empty string if the user cancels; then nothing is saved.
        string path = SFB.StandaloneFileBrowser.SaveFilePanel("导出CAD", "", "",  extensions);
        DxfDocument doc = new DxfDocument();
        foreach (var item in entityObjs)
        {
            doc.AddEntity(item);
        }
        doc.AddEntity(entityObj);
        // Save's result is written to the console at error level. An empty path means the dialog
        // was cancelled, and nothing is written.
        if (path != "") Debug.LogError(doc.Save(path));
        // Clearing here runs even when nothing was saved, so a cancelled export still discards the
        // collected entities.
        entityObjs.Clear();
        entityObj.Clear();
        cenX = 0;
        cenY = 0;
        if (path != "") CommonUtils.SetTips(true, "导出成功");
    }

    /// <summary>
    /// Draws five frames spaced 50 apart, the floor outlines shifted 50 along z, and each child of
    /// OutWalls as a width × DHConfig.WallHeight rectangle with dimensions.
    /// </summary>
    public void ExportYZ()
    {
        Transform outWalls = GameObject.Find("OutWalls").transform;
        Transform floorTransform = HouseMng.HouseFL;



        float cx1 = cenX - 15;
        float cx2 = cenX + 25;
        float cy1 = cenY - 20;
        float cy2 = cenY + 20;

        entityObjs.Add(GetJuXing(cx1, cx2, cy1, cy2, AciColor.Default));
        entityObjs.Add(GetJuXing(cx1 + 0.5f, cx2 - 0.5f, cy1 + 0.5f, cy2 - 0.5f, AciColor.Blue));


        // Four more frames, each 50 to the right of the last. From cenX = 0 they span x 35..75,
        // 85..125, 135..175 and 185..225.
        for (int i = 0; i < 4; i++)
        {
            cx1 += 50;
            cx2 += 50;
            entityObjs.Add(GetJuXing(cx1, cx2, cy1, cy2, AciColor.Default));
            entityObjs.Add(GetJuXing(cx1 + 0.5f, cx2 - 0.5f, cy1 + 0.5f, cy2 - 0.5f, AciColor.Blue));
        }

        for (int i = 0; i < floorTransform.childCount; i++)
        {
            // Each floor child must carry a PolygonInfo; its polygon is local to that child and
            // gets transformed in GetFaceFloor.
            GetFaceFloor(floorTransform.GetChild(i).GetComponent<PolygonInfo>().polygon, floorTransform.GetChild(i));
        }

        float offsetX = 0;
        float wallHeight = DHConfig.WallHeight;
        UnityEngine.Vector2 origin = new UnityEngine.Vector2(50, 0);
        for (int i = 0; i < outWalls.childCount; i++)
        {
            // The wall width is the distance between polygon points 1 and 2, so each wall polygon
            // needs at least three points.
            float wallWidth = Vector3.Distance(outWalls.GetChild(i).GetComponent<PolygonInfo>().polygon[1], outWalls.GetChild(i).GetComponent<PolygonInfo>().polygon[2]);
            // The first wall starts at x = 50 and each later one 50 further right, matching the
            // frame spacing, always at y = 0.
            origin = new UnityEngine.Vector2(50 + offsetX, origin.y);
            GetFaceRYZ(origin, wallWidth, wallHeight);
            offsetX += 50;
        }
        SFB.ExtensionFilter[] extensions = new SFB.ExtensionFilter[] { new SFB.ExtensionFilter("", new string[] { "dxf" }) };
        string path = SFB.StandaloneFileBrowser.SaveFilePanel("导出CAD", "", "", extensions);
        DxfDocument doc = new DxfDocument();
        foreach (var item in entityObjs)
        {
            doc.AddEntity(item);
        }
        doc.AddEntity(entityObj);
        if (path != "") Debug.LogError(doc.Save(path));
        entityObjs.Clear();
        entityObj.Clear();
        cenX = 0;
        cenY = 0;
        if (path != "") CommonUtils.SetTips(true, "导出成功");
    }
    /// <summary>
    /// Projects four points onto XZ, adds a dimension along each edge of the closed quad
    /// a1→a2→a3→a4→a1, and adds a Face3d over them.
    /// </summary>
    public void GetFace(Vector3 v3p1, Vector3 v3p2, Vector3 v3p3, Vector3 v3p4)
    {
        Vector2 a1 = new Vector2(v3p1.x, v3p1.z);
        Vector2 a2 = new Vector2(v3p2.x, v3p2.z);
        Vector2 a3 = new Vector2(v3p3.x, v3p3.z);
        Vector2 a4 = new Vector2(v3p4.x, v3p4.z);

        CreateDLine(a1, a2);
        CreateDLine(a2, a3);
        CreateDLine(a3, a4);
        CreateDLine(a4, a1);
        Face3d face3d = new Face3d(a1, a2, a3, a4);
        entityObj.Add(face3d);
    }
    /// <summary>
    /// Same XZ projection and Face3d as GetFace, but with no dimensions.
    /// </summary>
    public void GetFaceR(Vector3 v3p1, Vector3 v3p2, Vector3 v3p3, Vector3 v3p4)
    {
        Vector2 a1 = new Vector2(v3p1.x, v3p1.z);
        Vector2 a2 = new Vector2(v3p2.x, v3p2.z);
        Vector2 a3 = new Vector2(v3p3.x, v3p3.z);
        Vector2 a4 = new Vector2(v3p4.x, v3p4.z);
        Face3d face3d = new Face3d(a1, a2, a3, a4);
        entityObj.Add(face3d);
    }

    /// <summary>
    /// a1 and a2 are the bottom corners and a3 and a4 the top ones, chang wide and kuan tall. Lines
    /// and dimensions both trace a1–a2, a1–a3, a3–a4 and a2–a4.
    /// </summary>
    public void GetFaceRYZ(UnityEngine.Vector2 qidian, float chang, float kuan)
    {
        Vector2 a1 = new Vector2(qidian.x, qidian.y);
        Vector2 a2 = new Vector2(qidian.x + chang, qidian.y);
        Vector2 a3 = new Vector2(qidian.x, qidian.y + kuan);
        Vector2 a4 = new Vector2(qidian.x + chang, qidian.y + kuan);

        Line line1 = new Line(a1, a2);
        Line line2 = new Line(a1, a3);
        Line line3 = new Line(a4, a3);
        Line line4 = new Line(a4, a2);
        CreateDLine(a2, a1);
        CreateDLine(a1, a3);
        CreateDLine(a3, a4);
        CreateDLine(a4, a2);
        entityObj.Add(line1);
        entityObj.Add(line2);
        entityObj.Add(line3);
        entityObj.Add(line4);
    }
    /// <summary>
    /// Converts a local outline to world space and draws it in plan as a closed run of lines, each
    /// with a dimension.
    /// </summary>
    public void GetFaceFloor(List<Vector3> vector3s, Transform self)
    {
        List<Vector2> vector2s = new List<Vector2>();
        Vector3 worldPoint = new Vector3();
        foreach (Vector3 item in vector3s)
        {
            worldPoint = self.TransformPoint(item);
            // z is shifted by 50 to place the floor plan in the same column as the frame set
            // ExportYZ draws.
            Vector2 vector2 = (new Vector2(worldPoint.x, worldPoint.z + 50));
            // Drops repeated points so a closing vertex equal to the first is not drawn twice.
            if (!vector2s.Contains(vector2))
            {
                vector2s.Add(vector2);
            }
        }
        // The final loop pass closes the outline from the last point back to the first.
        for (int i = 0; i < vector2s.Count; i++)
        {
            Line line;
            if (i == vector2s.Count - 1)
            {
                line = new Line(vector2s[i], vector2s[0]);
                CreateDLine(vector2s[0], vector2s[i]);
            }
            else
            {
                line = new Line(vector2s[i], vector2s[i + 1]);
                CreateDLine(vector2s[i + 1], vector2s[i]);
            }
            entityObj.Add(line);
        }
    }
    public void GetFaceNew(Vector3 v3p1, Vector3 v3p2, Vector3 v3p3, Vector3 v3p4)
    {
        Vector2 a1 = new Vector2(v3p1.x, v3p1.z);
        Vector2 a2 = new Vector2(v3p2.x, v3p2.z);
        Vector2 a3 = new Vector2(v3p3.x, v3p3.z);
        Vector2 a4 = new Vector2(v3p4.x, v3p4.z);

        Line line1 = new Line(a1, a2);
        Line line2 = new Line(a3, a4);
    }
    /// <summary>
    /// Adds one undimensioned line between two points projected onto XZ.
    /// </summary>
    public void GetFaceRR(Vector3 v3p1, Vector3 v3p2)
    {
        Vector2 a1 = new Vector2(v3p1.x, v3p1.z);
        Vector2 a2 = new Vector2(v3p2.x, v3p2.z);

        Line line1 = new Line(a1, a2);
        entityObj.Add(line1);
    }
    /// <summary>
    /// Builds an axis-aligned rectangle of four lines (bottom, right, top, left) in the given
    /// colour and returns them to the caller without adding them anywhere.
    /// </summary>
    private List<EntityObject> GetJuXing(float x1, float x2, float y1, float y2, AciColor aciColor = null)
    {
        Vector2 a1 = new Vector2(x1, y1);
        Vector2 a2 = new Vector2(x2, y1);
        Vector2 a3 = new Vector2(x2, y2);
        Vector2 a4 = new Vector2(x1, y2);
        List<EntityObject> edges = new List<EntityObject>();
        Line line1 = new Line(a1, a2);
        Line line2 = new Line(a2, a3);
        Line line3 = new Line(a3, a4);
        Line line4 = new Line(a4, a1);
        edges.Add(line1);
        edges.Add(line2);
        edges.Add(line3);
        edges.Add(line4);
        foreach (var item in edges)
        {
            item.Color = aciColor;
        }
        return edges;
    }
    /// <summary>
    /// 创建底部信息表
    /// </summary>
    /// <param name="cADInfo"></param>
    /// <param name="di"></param>
    /// <param name="zuo"></param>
    /// <param name="chang"></param>
    private void DrawHengXian(CADInfo cADInfo, double di, double zuo, double chang)
    {
        // Each row is 1.2 tall and stacks upward. With di = −19.5, chang = 17 and zuo = 24.5, row
        // 0 draws a line at y = −18.3 from x = 24.5 to 17 and a tick at x = 19; its id text goes
        // at x 17.2 and its name at 19.2, both at y −18.9.
        for (int i = 0; i < cADInfo.cadID.Count; i++)
        {
            Line line1 = new Line(new Vector2(zuo, di + 1.2), new Vector2(chang, (di + 1.2)));
            Line line2 = new Line(new Vector2(chang + 2, (di)), new Vector2(chang + 2, (di + 1.2)));
            Text nameText = new Text(cADInfo.cadName[i], new Vector2(chang + 2.2, (di + 0.6)), 0.3);
            Text idText = new Text(cADInfo.cadID[i], new Vector2(chang + 0.2, (di + 0.6)), 0.3);
            line1.Color = line2.Color = AciColor.Blue;
            entityObj.Add(line1);
            entityObj.Add(line2);
            entityObj.Add(nameText);
            entityObj.Add(idText);
            di += 1.2;
        }

    }
    /// <summary>
    /// Flattens vertices onto XZ for a netDxf Mesh; vertices that flatten to the same point are
    /// merged and the face indices are renumbered to the merged list.
    /// </summary>
    public void PCadNew(List<Vector3> points, List<int[]> face)
    {
        // mergedIndex[n] gives the position in vertices of input point n after merging.
        List<netDxf.Vector3> vertices = new List<netDxf.Vector3>();
        List<int> mergedIndex = new List<int>();
        foreach (var item in points)
        {

            if (!vertices.Contains(new netDxf.Vector3(item.x, item.z, 0)))
            {
                vertices.Add(new netDxf.Vector3(item.x, item.z, 0));
            }
            // vertices never holds duplicates, so LastIndexOf finds the single match. Example:
            // points (1,0,2), (1,5,2) and (3,0,4) give vertices [(1,2,0), (3,4,0)] and mergedIndex
            // [0,0,1], so face {0,1,2} becomes {0,0,1}.
            mergedIndex.Add(vertices.LastIndexOf(new netDxf.Vector3(item.x, item.z, 0)));
        }
        // The caller's face arrays are rewritten in place, and every original index must be less
        // than points.Count.
        foreach (int[] f in face) for (int k = 0; k < f.Length; k++) f[k] = mergedIndex[f[k]];
        netDxf.Entities.Mesh mesh = new netDxf.Entities.Mesh(vertices, face);
        mesh.Color = AciColor.Blue;
        entityObj.Add(mesh);
    }
    /// <summary>
    /// Adds a closed green polyline with each point mapped to (2x, 2(z + 50)); for example (1, 0,
    /// 2) becomes (2, 104).
    /// </summary>
    public void PCad(List<Vector3> points)
    {
        List<Vector2> vector2s = new List<Vector2>();
        foreach (var item in points)
        {
            vector2s.Add(new Vector2(item.x * 2, (item.z + 50) * 2));
        }
        LwPolyline lw = new LwPolyline(vector2s, true);
        lw.Color = AciColor.Green;
        entityObj.Add(lw);
    }



    /// <summary>
    /// 冒泡向量大小排序 先排x轴 再排y轴
    /// </summary>
    /// <param name="listVector2"></param>
    /// <returns></returns>
    public Vector2[] Vector2Sort(Vector2[] listVector2)
    {
        try
        {
            // Sorts the array in place. Example: [(2,1), (1,5), (1,3)] becomes [(1,5), (1,3),
            // (2,1)] after pass one, and pass two swaps the equal-X pair by Y to give [(1,3),
            // (1,5), (2,1)].
            if (listVector2 != null && listVector2.Length > 0)
            {
                for (int i = 0; i < listVector2.Length - 1; i++)
                {
                    bool swapped = false;
                    for (int j = 0; j < listVector2.Length - i - 1; j++)
                    {
                        if (listVector2[j].X > listVector2[j + 1].X)
                        {
                            Vector2 temp = listVector2[j];
                            listVector2[j] = listVector2[j + 1];
                            listVector2[j + 1] = temp;
                            swapped = true;
                        }
                        else if (listVector2[j].X == listVector2[j + 1].X)
                        {
                            if (listVector2[j].Y > listVector2[j + 1].Y)
                            {
                                Vector2 temp = listVector2[j];
                                listVector2[j] = listVector2[j + 1];
                                listVector2[j + 1] = temp;
                                swapped = true;
                            }
                        }
                    }
                    // A pass with no swaps means the array is already ordered, so the remaining
                    // passes are skipped.
                    if (!swapped)
                    {
                        break;
                    }
                }
                for (int i = 0; i < listVector2.Length; i++)
                {
                    Debug.Log(listVector2[i]);
                }
                return listVector2;

            }
            else
            {
                // A null or empty input returns null rather than an empty array.
                return null;
            }
        }
        catch (Exception)
        {
            return null;
        }
    }

    //中文转16进制字符串
    public static string String2Unicode(string source)
    {
        byte[] bytes = System.Text.Encoding.Unicode.GetBytes(source);
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        for (int i = 0; i < bytes.Length; i += 2)
        {
            stringBuilder.AppendFormat("\\u{0}{1}", bytes[i + 1].ToString("x").PadLeft(2, '0'), bytes[i].ToString("x").PadLeft(2, '0'));
        }
        return stringBuilder.ToString();
    }
    //16进制字符串转中文
    public static string Unicode2String(string source)
    {
        return new Regex(@"\\u([0-9A-F]{4})", RegexOptions.IgnoreCase | RegexOptions.Compiled).Replace(source, x => string.Empty + Convert.ToChar(Convert.ToUInt16(x.Result("$1"), 16)));
    }

    /// <summary>
    /// 创建线段及标注
    /// </summary>
    /// <param name="p1"></param>
    /// <param name="p2"></param>
    private void CreateDLine(Vector2 p1, Vector2 p2)
    {
        // Adds a green linear dimension offset 0.3 from the segment. Equal X means vertical, so
        // the rotation is 270 or 90; any other segment is rotated 180 or 0.
        if (p1.X == p2.X)
        {
            if (p1.Y > p2.Y)
            {
                LinearDimension dLine = new LinearDimension(p1, p2, 0.3, 270);
                dLine.Color = AciColor.Green;
                entityObj.Add(dLine);
            }
            else
            {
                LinearDimension dLine = new LinearDimension(p2, p1, 0.3, 90);
                dLine.Color = AciColor.Green;
                entityObj.Add(dLine);
            }
        }
        else
        {
            // Any segment whose X values differ takes this branch, slanted ones included, and the
            // points are swapped so the larger-X point comes second.
            if (p1.X > p2.X)
            {
                LinearDimension dLine = new LinearDimension(p1, p2, 0.3, 180);
                dLine.Color = AciColor.Green;
                entityObj.Add(dLine);
            }
            else
            {
                LinearDimension dLine = new LinearDimension(p2, p1, 0.3, 0);
                dLine.Color = AciColor.Green;
                entityObj.Add(dLine);
            }
        }
    }

    /// <summary>
    /// 创建模型指向的线及注释
    /// </summary>
    /// <param name="p1"></param>
    /// <param name="offset"></param>
    /// <param name="context"></param>
    public void CreateModelLine(Vector3 p1, Vector2 offset, string context)
    {
        // Draws a yellow leader from p1 (projected to XZ) to p1 + offset and a 0.4-long horizontal
        // tail there, with the label 0.1 above the leader's end.
        Line line = new Line(new Vector2(p1.x, p1.z), new Vector2(p1.x + offset.X, p1.z + offset.Y));
        Line line1 = new Line(new Vector2(p1.x + offset.X, p1.z + offset.Y), new Vector2(p1.x + offset.X + 0.4, p1.z + offset.Y));
        line.Color = AciColor.Yellow;
        line1.Color = AciColor.Yellow;
        Text text = new Text(context, new Vector2(p1.x + offset.X, p1.z + offset.Y + 0.1), 0.2);

        entityObj.Add(line);
        entityObj.Add(line1);
        entityObj.Add(text);
    }
    public void CreateModelLineRR(Vector3 p1, Vector3 p2, string context)
    {
        // Yellow line between two XZ-projected points, with the label placed 0.2 right of and 0.1
        // above the second point.
        Line line = new Line(new Vector2(p1.x, p1.z), new Vector2(p2.x, p2.z));
        line.Color = AciColor.Yellow;
        Text text = new Text(context, new Vector2(p2.x + 0.2, p2.z + 0.1), 0.2);

        entityObj.Add(line);
        entityObj.Add(text);
    }

    /// <summary>
    /// Holds the row ids and names for the info table; the constructor stores the given lists
    /// themselves, so Export's CADInfo shares the static cadlIDs and cadNames.
    /// </summary>
    public class CADInfo
    {
        public List<string> cadID = new List<string>();
        public List<string> cadName = new List<string>();
        public CADInfo(List<string> id, List<string> name)
        {
            cadID = id;
            cadName = name;
        }
    }
}
