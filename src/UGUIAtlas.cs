/*
 * Loads each sprite atlas from Resources once, using the enum name under UI/Atlas, and serves
 * sprites from the cached atlas.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

public class UGUIAtlas
{
    ///图集类型
    public enum AtlasType
    {
        Game,
        Scene,
    }

    static Dictionary<AtlasType, SpriteAtlas> atlas = new Dictionary<AtlasType, SpriteAtlas>();


    //获取图集的sprite
    public static Sprite GetSprite(AtlasType type, string name)
    {
        if (!atlas.ContainsKey(type))
        {
            // Enum names form the path, so Game loads UI/Atlas/Game.
            atlas[type] = Resources.Load<SpriteAtlas>("UI/Atlas/" + type);
        }

        return atlas[type].GetSprite(name);
    }
}
