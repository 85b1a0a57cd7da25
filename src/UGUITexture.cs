/*
 * Loads textures by name from UI/Texture and its Scene, Line and Pen subfolders; each call goes to
 * Resources.Load.
 */
using ED_Utils;
using UnityEngine;

//这个管理texture
public class UGUITexture {

    //获取texture
    public static Texture Getexture(string name)
    {
        // Resources.Load returns null when no texture exists at the path, and callers get that
        // null back.
        Texture texture = Resources.Load<Texture>("UI/Texture/" + name);
        return texture;
    }

    //获取场景texture
    public static Texture GetSceneTexture(string name)
    {
        Texture texture = Resources.Load<Texture>("UI/Texture/Scene/" + name);
        return texture;
    }

    //获取线条texture
    public static Texture GetLineTexture(string name)
    {
        Texture texture = Resources.Load<Texture>("UI/Texture/Line/" + name);
        return texture;
    }

    //获取画笔texture
    public static Texture GetPenTexture(string name)
    {
        Texture texture = Resources.Load<Texture>("UI/Texture/Pen/" + name);
        return texture;
    }
}
