/*
 * Keeps one custom mouse cursor for the whole program. The static constructor loads a texture for
 * each cursor style and hooks mouse movement. Apply stores a texture and hotspot and shows them.
 * On each mouse move, RayCheck shows the default cursor while the pointer is over a UI element and
 * otherwise re-applies the stored one. The shared static texture and offset are what let RayCheck
 * restore the last choice after the pointer leaves the UI.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class CursorCtr {
    private static Texture2D mouseCursor;

    /// <summary>
    /// Style None maps to null, which Cursor.SetCursor treats as the default system cursor; a style
    /// not added here makes Apply throw KeyNotFoundException.
    /// </summary>
    static Dictionary<EnumList.CursorStyle, Texture2D> cursorTextures = new Dictionary<EnumList.CursorStyle, Texture2D>();

    /// <summary>
    /// Hotspot of the stored cursor, set by Apply and reused by RayCheck.
    /// </summary>
    private static Vector2 offset = Vector2.zero;

	static CursorCtr () 
	{
        cursorTextures.Add(EnumList.CursorStyle.None, null);
        cursorTextures.Add(EnumList.CursorStyle.Wait, Resources.Load<Texture2D>("Textures/Main/Cursor/m_wait"));
        cursorTextures.Add(EnumList.CursorStyle.Drag, Resources.Load<Texture2D>("Textures/Main/Cursor/m_drag"));
        cursorTextures.Add(EnumList.CursorStyle.Draw, Resources.Load<Texture2D>("Textures/Main/Cursor/m_draw"));
        cursorTextures.Add(EnumList.CursorStyle.DrawMini, Resources.Load<Texture2D>("Textures/Main/Cursor/m_draw_Mini"));
        cursorTextures.Add(EnumList.CursorStyle.Ruler, Resources.Load<Texture2D>("Textures/Main/Cursor/ruler"));
        cursorTextures.Add(EnumList.CursorStyle.Brush, Resources.Load<Texture2D>("Textures/Main/Cursor/m_brush"));
        cursorTextures.Add(EnumList.CursorStyle.Straw, Resources.Load<Texture2D>("Textures/Main/Cursor/straw"));
        cursorTextures.Add(EnumList.CursorStyle.Extrude, Resources.Load<Texture2D>("Textures/Main/Cursor/m_stretching"));
        cursorTextures.Add(EnumList.CursorStyle.Offset, Resources.Load<Texture2D>("Textures/Main/Cursor/m_offset"));
        Resources.UnloadUnusedAssets();

        // The static constructor runs once, on the first use of any CursorCtr member, so the UI
        // check starts only after that first use.
        InputEvt.OnMouseMove += RayCheck;
    }
    /// <summary>
    /// 枚举方式替换鼠标指针
    /// </summary>
    /// <param name="style"></param>
    public static void Apply(EnumList.CursorStyle style, float xOffset = 0, float yOffset = 0)
    {
        Apply(cursorTextures[style], xOffset, yOffset);
    }
    /// <summary>
    /// 贴图方式替换鼠标指针
    /// </summary>
    /// <param name="tex"></param>
    public static void Apply(Texture2D tex, float xOffset = 0, float yOffset = 0)
    {
        mouseCursor = tex;
        offset.x = xOffset;
        offset.y = yOffset;
        Cursor.SetCursor(mouseCursor, offset, CursorMode.Auto);
    }

    private static void RayCheck()
    {
        if (EventSystem.current.IsPointerOverGameObject())
        {
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
            return;
        }
        Cursor.SetCursor(mouseCursor,offset, CursorMode.Auto);
    }
}
