/*
 * Prepares light-belt geometry from a traced path. The path is flattened to an XZ polygon, offset
 * by -0.002 through Polygon.PolygonOffset, and raised by a third of the first profile edge. A
 * square cross-section is then built, along with a copied material named lightglow_ixvovik, the
 * name AddPhysicsLight searches for.
 */
using UnityEngine;
using AnalyticGeometry2D;
/// <summary>
///创建灯带
/// </summary>
public class AddLightBeltModel : Singleton<AddLightBeltModel>
{
    public void CreatLightBeltMd(Vector3[] path, Vector3 hitnormal, string name,Vector2[] profile)
    {
        if(path==null||profile.Length<5)
        {
            return;
        }

          // Every rebuilt point takes the first point's y, so the path is treated as lying at one
          // height.
          float height = path[0].y;
        Vector2[] polygon = new Vector2[path.Length];
          for (int i=0;i<path.Length;i++)
        {
            polygon[i] = new Vector2(path[i].x, path[i].z);
        }
     
        //生成偏移后的关键点（灯带中间点）
        Vector2[] offsetPoints = Polygon.PolygonOffset(polygon, -0.002f);         
         path = null;
         path = new Vector3[offsetPoints.Length];
         // Example: a profile starting (0,0),(0.03,0),(0.03,0.06) gives distance1 0.03 and
         // distance2 0.06. Distance is then 0.03, the square side is 0.01 and the path lifts 0.01
         // above height.
         float distance1 = Vector2.Distance(profile[0], profile[1]);
         float distance2 = Vector2.Distance(profile[1], profile[2]);
         float distance = Mathf.Min(distance1, distance2);
        for (int i = 0; i < offsetPoints.Length; i++)
         {
             path[i] = new Vector3(offsetPoints[i].x, height+distance1/3f, offsetPoints[i].y);
         }

        Vector2[] profiles = new Vector2[5] { new Vector2(0, 0), new Vector2(distance/3f,0), new Vector2(distance / 3f,distance/ 3f), new Vector2(0, distance / 3f), new Vector2(0, 0) };
        profile = null;
        profile = profiles;
        Material lightBeltMaterial = GameObject.Instantiate(Resources.Load("Materials/Mat")) as Material;
        lightBeltMaterial.color = new Color(0.8f, 0.8f, 0.8f);
        lightBeltMaterial.SetFloat("_Metallic", 0.33f);
        lightBeltMaterial.SetFloat("_Glossiness", 0.6f);     
        lightBeltMaterial.name = "lightglow_ixvovik";
    }


   
}
