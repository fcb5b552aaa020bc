/*
 * Builds and tears down the temporary lights used for a render. RendLightsValue adds a house area
 * light, a sun light and one Unity light for each PhysicsLightData in the scene. The added lights
 * hang under a RoomsLightParent object beneath the 3D house, and EndRendLights destroys that
 * object and clears the four addEd flags. The flags make each add step run once per render, so
 * repeated calls add no duplicate lights until EndRendLights resets them. RoomsData and
 * AddRoomLights can also turn the drawn regions into one downward light per room, or into a single
 * directional light.
 */
using System;
using BOCSSHOT;
using System.Collections.Generic;
using AnalyticGeometry2D;
using UnityEngine;
using Object = UnityEngine.Object;

public class RenderLights : Singleton<RenderLights>
{
    /// <summary>
    /// 0: ne, 1: gww, 2: jinse, 3: jinjing, 4: mk
    /// </summary>
    public static Color32[] roomsLightColors = new Color32[]
    {
        new Color32(233, 234, 243, 255), new Color32(253, 252, 241, 255), new Color32(215, 165, 118, 255),
        new Color32(224, 156, 72, 255), new Color32(240, 211, 182, 255)
    };

    /// <summary>
    /// house3D下roomsLightParent
    /// </summary>
    private Transform _roomsLightParent;

    /// <summary>
    /// 房间内灯光parent
    /// </summary>
    private Transform inRoomParent;

    /// <summary>
    /// 室外光源
    /// </summary>
    private Transform outRoomParent;

    /// <summary>
    ///  主光0-100
    /// </summary>
    public Light senceSunLight;

    /// <summary>
    /// Intensity given to every room light made by AddRoomLights.
    /// </summary>
    public float roomsLightIntensity = 1.6f;

    /// <summary>
    /// Once-per-render guards: each add method sets its flag and returns early while the flag is
    /// true, and EndRendLights clears all four together.
    /// </summary>
    public bool addEdHouseLights;
    public bool addEdSunLights;
    public bool addEdRoomLights;
    public bool addEdPhysicsLight;

    /// <summary>
    /// Chooses the branch in AddRoomLights: Directional makes one light for the whole house, Spot
    /// makes one light per room.
    /// </summary>
    public MainSunType mainSunType = MainSunType.Spot;
    /// <summary>
    /// 渲染产品用的字典
    /// </summary>
    private Dictionary<RendLightType, RendLightValue> rendLightIdTy;
    /// <summary>
    /// Lazily loaded map from each light type to its render settings; the first read loads one
    /// asset per enum value and later reads reuse the dictionary.
    /// </summary>
    public Dictionary<RendLightType, RendLightValue> RendLightIdTy
    {
        get
        {
            if (rendLightIdTy == null)
            {
                rendLightIdTy = new Dictionary<RendLightType, RendLightValue>();
                // Because every enum value is added here, the indexer lookup in RendPhysicsLight
                // always finds its key.
                foreach (RendLightType value in Enum.GetValues(typeof(RendLightType)))
                {
                    // For example, CraneLight_61 loads
                    // "BOCSRender/RendValue/Light/CraneLight_61_Light".
                    string path = string.Format("BOCSRender/RendValue/Light/{0}", value.ToString()) + "_Light";
                    RendLightValue lightValue = Resources.Load(path, typeof(RendLightValue)) as RendLightValue;
                    rendLightIdTy.Add(value, lightValue);
                }
            }
            return rendLightIdTy;
        }
    }

    /// <summary>
    /// 主灯光
    /// </summary>
    public RenderLights()
    {
        // Uses the second room colour as the initial colour of the render sun light.
        RenderSunLightData._color = roomsLightColors[1];
    }

    public Transform RoomsLightParent
    {
        get
        {
            if (_roomsLightParent == null)
            {
                _roomsLightParent = new GameObject("RoomsLightParent").transform;
            }
            // Reparents on every read, so the holder follows whatever HouseMng.House3D is at that
            // moment.
            _roomsLightParent.SetParent(HouseMng.House3D);
            return _roomsLightParent;
        }
    }

    public Transform InRoomParent
    {
        get
        {
            if (inRoomParent == null)
            {
                inRoomParent = new GameObject("InRoomParent").transform;
            }
            // Nests under RoomsLightParent, so destroying that object in EndRendLights also
            // removes this holder and its lights.
            inRoomParent.SetParent(RoomsLightParent);
            return inRoomParent;
        }
    }

    public Transform OutRoomParent
    {
        get
        {
            if (outRoomParent == null)
            {
                outRoomParent = new GameObject("OutRoomParent").transform;
            }
            outRoomParent.SetParent(RoomsLightParent);
            return outRoomParent;
        }
    }

    /// <summary>
    /// 渲染用得参数
    /// </summary>
    public void RendLightsValue()
    {
        //环境光
        AddHouseLights(LightType.Spot);
        //太阳光
        Singleton<AddLight>.Instance.AddRenderSunLight();
        // Runs after the house light and the sun light; its lights go under RoomsLightParent, so
        // EndRendLights can remove them.
        RendPhysicsLight();
    }

    //结束渲染
    public void EndRendLights()
    {
        // The parent is destroyed only if some light was added under it; otherwise it is left in
        // place and only the flags are reset.
        if (RoomsLightParent.childCount > 0)
        {
            // Destroy takes effect at the end of the frame; after that, the null checks in the
            // getters build fresh holders on the next access.
            Object.Destroy(RoomsLightParent.gameObject);
        }

        addEdHouseLights = addEdSunLights = addEdRoomLights = addEdPhysicsLight = false;
    }

    /// <summary>
    ///  获取房间数据
    /// </summary>
    /// <returns> 绘制单个区域的最高边和最矮边和区域中心点</returns>
    List<RoomsRenderInfo> RoomsData()
    {
        // For each drawn region, records the average of its boundary points and the shortest and
        // longest distance between any two of those points.
        List<RoomsRenderInfo> result = new List<RoomsRenderInfo>();

        for (int i = 0; i < DrawHouseUnit.Instance.regions.Count; i++)
        {
            List<Vector3> points = new List<Vector3>();
            List<Point> boundary = DrawHouseUnit.Instance.regions[i];
            for (int j = 0; j < boundary.Count; j++)
            {
                // Lifts each 2D boundary point to half wall height, with the 2D y value becoming
                // world z.
                points.Add(new Vector3(boundary[j].x, DHConfig.WallHeight / 2, boundary[j].y));
            }

            Vector3 centerPos = new Vector3();
            for (int k = 0; k < points.Count; k++)
            {
                centerPos += points[k];
            }

            // Example: boundary (0,0),(4,0),(4,4),(0,4) gives centre (2, WallHeight/2, 2).
            centerPos /= points.Count;

            // With fewer than two points, no pair is measured, so min stays +∞ and max stays −∞.
            float min = float.PositiveInfinity;
            float max = float.NegativeInfinity;
            for (int m = 0; m < points.Count; m++)
            {
                // Each unordered pair is measured once; for the square above, min is 4 (a side)
                // and max is about 5.66 (a diagonal).
                for (int n = 1 + m; n < points.Count; n++)
                {
                    float distance = Vector3.Distance(points[m], points[n]);
                    if (distance < min)
                    {
                        min = distance;
                    }

                    if (distance > max)
                    {
                        max = distance;
                    }
                }
            }

            // x holds the shortest pair distance and y holds the longest.
            Vector2 wallMaxMin = new Vector2(min, max);
            RoomsRenderInfo roomInfo = new RoomsRenderInfo(centerPos, wallMaxMin);

            result.Add(roomInfo);
        }

        return result;
    }

    /// <summary>
    /// 添加房间灯光
    /// </summary>
    private void AddRoomLights(List<RoomsRenderInfo> roomsInfo)
    {
        // Nothing is added for an empty list, and the flag stays false so a later call with rooms
        // can still add lights.
        if (roomsInfo.Count <= 0)
        {
            return;
        }

        if (addEdRoomLights)
        {
            return;
        }

        addEdRoomLights = true;

        switch (mainSunType)
        {
        case MainSunType.Directional:
            Vector3 center = Vector3.zero;
            for (int i = 0; i < roomsInfo.Count; i++)
            {
                center += roomsInfo[i].center;
            }

            // The directional light sits at the average of the room centres; for a directional
            // light only the rotation sets the lighting.
            center /= roomsInfo.Count;
            GameObject directionalLightGo = new GameObject("directionalLightGam");

            Light directionalLight = directionalLightGo.AddComponent<Light>();
            directionalLight.type = LightType.Directional;
            directionalLight.color = roomsLightColors[0];
            directionalLight.intensity = roomsLightIntensity;
            directionalLight.shadows = LightShadows.None;
            // Mask 16 is bit 4 (1 << 4), so these lights affect only objects on layer 4.
            directionalLight.cullingMask = 16;

            // An x rotation of 90° turns the light's forward axis straight down.
            directionalLightGo.transform.localEulerAngles = new Vector3(90, 0, 0);
            directionalLightGo.transform.position = center;

            directionalLightGo.AddComponent<BocsCyclesLight>().ShiJiaAddFunc();
            directionalLightGo.transform.SetParent(InRoomParent);
            break;
        case MainSunType.Spot:
            for (int i = 0; i < roomsInfo.Count; i++)
            {
                GameObject spotLightGo = new GameObject("areaLightGam");

                Light spotLight = spotLightGo.AddComponent<Light>();
                spotLight.type = LightType.Spot;
                spotLight.color = roomsLightColors[0];
                spotLight.intensity = roomsLightIntensity;
                spotLight.shadows = LightShadows.None;
                spotLight.cullingMask = 16;

                spotLight.transform.localEulerAngles = new Vector3(90, 0, 0);

                // Places the light 0.08 under the top of the wall, above the room centre.
                spotLightGo.transform.localPosition = new Vector3(roomsInfo[i].center.x,
                    DHConfig.WallHeight - 0.08f, roomsInfo[i].center.z);

                // A 179° cone with a range of fifty wall heights lets a single downward light
                // reach the whole room.
                spotLight.spotAngle = 179;
                spotLight.range = DHConfig.WallHeight * 50;

                spotLightGo.AddComponent<BocsCyclesLight>().ShiJiaAddFunc();
                spotLightGo.transform.SetParent(InRoomParent);
            }

            break;
        default:
            break;
        }
    }

    /// <summary>
    /// 环境光
    /// </summary>
    /// <param name="lightType"></param>
    public void AddHouseLights(LightType lightType)
    {
        if (addEdHouseLights)
        {
            return;
        }

        addEdHouseLights = true;

        // The argument is replaced before any use, so every call takes the same path.
        lightType = LightType.Rectangle;

        // Needs the roof object at this exact hierarchy path; its AreaLightAdd component is reused
        // if present, or added once, before LightProcess runs.
        GameObject houseLightGo = GameObject.Find("ROOT/House3D/House0/Room0/0roof0");
        AreaLightAdd houseLight = houseLightGo.GetComponent<AreaLightAdd>();
        if (null == houseLight)
        {
            houseLight = houseLightGo.AddComponent<AreaLightAdd>();
        }

        houseLight.LightProcess();
    }

    /// <summary>
    /// custom光源切换显示
    /// </summary>
    /// <param name="show"></param>
    public void SetCustomLightSprite(Transform trans, bool show)
    {
        // Only nodes that have all three components are toggled; the recursion still visits the
        // children of every node.
        if (trans.GetComponent<SpriteRenderer>() && trans.GetComponent<BoxCollider>() && trans.GetComponent<TuoDongLight>())
        {
            trans.GetComponent<SpriteRenderer>().enabled = show;
            trans.GetComponent<BoxCollider>().enabled = show;
        }

        if (trans.childCount > 0)
        {
            // Walks the subtree depth-first, so lights at any depth under trans are switched.
            for (int i = 0; i < trans.childCount; i++)
            {
                Transform node = trans.GetChild(i);
                SetCustomLightSprite(node, show);
            }
        }
    }
    /// <summary>
    /// 给灯光赋值
    /// </summary>
    public void BShotInit()
    {
        // Needs an active object named "Directional Light" with a Light component; shadows from
        // that main light are switched off.
        senceSunLight = GameObject.Find("Directional Light").GetComponent<Light>();
        senceSunLight.shadows = LightShadows.None;
    }

    /// <summary>
    /// 物理灯光
    /// </summary>
    void RendPhysicsLight()
    {
        if (addEdPhysicsLight)
        {
            return;
        }

        addEdPhysicsLight = true;
        // Each PhysicsLightData object found gets its own new light, placed at its glow object.
        PhysicsLightData[] allLights = UnityEngine.Object.FindObjectsOfType<PhysicsLightData>();
        foreach (PhysicsLightData lightData in allLights)
        {
            GameObject go = new GameObject("TheLight");
            go.transform.position = lightData.glowGo.transform.position;
            Light light = go.AddComponent<Light>();
            // Intensity, colour, shadows, range, cookie and angle all come from the type's loaded
            // RendLightValue, not from the scene object.
            RendLightValue lightValue = RendLightIdTy[lightData.rendLightType];
            light.intensity = lightValue.lightIntensity;
            light.color = lightValue.lightColor;
            // A shadow type outside the three listed cases leaves the new light's shadow setting
            // as Unity created it.
            switch (lightValue.lightShadowType)
            {
                case PhysicsLightShadowType.NoShadows:
                    light.shadows = LightShadows.None;
                    break;
                case PhysicsLightShadowType.SoftShadows:
                    light.shadows = LightShadows.Soft;
                    break;
                case PhysicsLightShadowType.HardShadows:
                    light.shadows = LightShadows.Hard;
                    break;
                default:
                    break;
            }

            // Crane, wall and floor lights become point lights. The spotlight also gets its
            // cone angle and is turned to point down.
            switch (lightData.rendLightType)
            {
                case RendLightType.CraneLight_61:
                case RendLightType.WallLight_62:
                case RendLightType.FloorLight_63:
                    light.type = LightType.Point;
                    light.range = lightValue.lightRange;
                    light.cookie = lightValue.cookieTex;
                    break;
                case RendLightType.Spotlight_64:
                    light.type = LightType.Spot;
                    light.range = lightValue.lightRange;
                    light.cookie = lightValue.cookieTex;
                    light.spotAngle = lightValue.lightAngle;
                    //灯光方向转换 90 转 270
                    go.transform.localEulerAngles = new Vector3(90, 0, 0);
                    break;
                default:
                    break;
            }

            go.AddComponent<BocsCyclesLight>().ShiJiaAddFunc();
            // Parenting under RoomsLightParent makes these lights part of the set that
            // EndRendLights destroys.
            go.transform.SetParent(RoomsLightParent);
        }
    }
}
