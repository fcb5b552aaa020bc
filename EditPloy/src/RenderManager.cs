/*
 * Coordinates a render session and holds the plan's room bounds. RendValue switches to the render
 * camera and adds the render lights. XEndRend restores the camera, clears the cached render state,
 * returns to the 3D view and clears isRendeding. InitialRooms turns the room outlines into
 * polygons and computes one bounding box over all of them, with its widths and centre.
 */
using System.Collections.Generic;
using AnalyticGeometry2D;
using BOCSSHOT;
using DG.Tweening;
using static EnumList;
using UnityEngine;

public class RenderManager : Singleton<RenderManager>
{
    /// <summary>
    /// XEndRend() 打断渲染要Clear();
    /// </summary>
    public void Clear()
    {
        // Drops the cached render camera and marks textures as not yet read, so the next render
        // starts over.
        Singleton<RendCamera>.Instance.rendCamera = null;
        Singleton<RendedTexturesList>.Instance.readedTextures = false;
    }

    /// <summary>
    /// 渲染时数值替换
    /// </summary>
    public void RendValue()
    {
        //使用渲染摄像机
        Singleton<RendCamera>.Instance.RdCamera();
        //灯光渲染
        Singleton<RenderLights>.Instance.RendLightsValue();
    }

    //结束渲染
    public void EndRend()
    {
        //结束使用渲染摄像机
        Singleton<RendCamera>.Instance.EndRdCamera();
    }

    /// <summary>
    /// 获取房间集合
    /// </summary>
    /// <param name="huiluList"></param>
    public void InitialRooms(List<List<Point>> huiluList)
    {
        // Replaces any earlier room list; each outline becomes one polygon.
        rooms = new List<Polygon>();
        for (int i = 0; i < huiluList.Count; i++)
        {
            rooms.Add(new Polygon(huiluList[i]));
        }
        CalcSize();
    }

    private void CalcSize()
    {
        // Needs at least one room, since room 0 seeds the bounds.
        xMin = rooms[0].XMin;
        xMax = rooms[0].XMax;
        yMin = rooms[0].YMin;
        yMax = rooms[0].YMax;
        xMaxWidth = rooms[0].XMaxWidth;
        yMaxWidth = rooms[0].YMaxWidth;
        xyMaxWidth = rooms[0].XyMaxWidth;

        xCenter = (xMax + xMin) / 2;
        yCenter = (yMax + yMin) / 2;
        // With one room, its own widths are kept as they are.
        if (rooms.Count == 1)
            return;
        for (int i = 1; i < rooms.Count; i++)
        {
            xMin = Mathf.Min(rooms[i].XMin, xMin);
            xMax = Mathf.Max(rooms[i].XMax, xMax);
            yMin = Mathf.Min(rooms[i].YMin, yMin);
            yMax = Mathf.Max(rooms[i].YMax, yMax);
        }

        // Example: rooms spanning x 0–4 and x 3–10 give xMin 0, xMax 10, xMaxWidth 10, xCenter 5.
        xMaxWidth = xMax - xMin;
        yMaxWidth = yMax - yMin;

        xCenter = (xMax + xMin) / 2;
        yCenter = (yMax + yMin) / 2;

        // The larger side of the combined box, so the whole plan fits a square of this size.
        xyMaxWidth = Mathf.Max(xMaxWidth, yMaxWidth);
    }


    //结束渲染（正式）
    public void XEndRend()
    {
        //结束使用渲染摄像机
        Singleton<RendCamera>.Instance.RestoreCamera();
        Clear();

        ViewState.OnViewState(ViewType.ThreeD);
        isRendeding = false;
    }

    //房间集合
    public List<Polygon> rooms;
    //是否正在渲染
    public bool isRendeding;

    //区域房间最小x
    public float xMin;
    //区域房间最大x
    public float xMax;
    //区域房间最小y
    public float yMin;
    //区域房间最大y
    public float yMax;
    public float xMaxWidth;
    public float yMaxWidth;
    public float xyMaxWidth;

    //区域房间中心点
    public float xCenter;
    public float yCenter;

    public RenderType _renderType;
}
