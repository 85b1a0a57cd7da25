/*
 * Builds one row of targets from JSON and moves that row to its place along Z by row number. Each
 * target is tracked by its endlong position. A target's destruction reports its type, and the row
 * reports itself once its last target is gone. TagerManager is the base for every target: it
 * listens to its ColliderMessage and loses one health point on each bullet hit. It also limits the
 * hit sound, and subclasses draw health in SetNewHealth.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using LitJson;
using UnityEngine.UI;
/// <summary>
/// 单行的管理器
/// </summary>
public class RowControl : MonoBehaviour
{
    public ED_1Param<EditMapEditor.CubeType> ED_OnDestroyCube;
    public ED_Void_I ED_OnDestroyRow;  //当一行被消灭了 反馈外部
    public RectTransform mHealthPanel;  //血条
    /// <summary>
    /// Keyed by endlong; a repeated endlong in the JSON makes Add throw.
    /// </summary>
    Dictionary<int, TagerManager> mDic_TagerManager = new Dictionary<int, TagerManager>();  //储存元素管理
    int mRow_Num;  //行序列
    public int RowNum
    {
        get
        {
            return mRow_Num;
        }
        set
        {
            mRow_Num = value;
            // Rows past 15 are hidden, but they still move to their slot.
            if (mRow_Num > 15)
            {//超出显示范围，先隐藏
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(true);
            }
            // Tweens to z = spacing × row over 1 s, delayed row × 0.1 s. Example: row 3 goes to z
            // 3.6 after 0.3 s.
            transform.DOLocalMoveZ(GameArchives.s_vertical_spacing * mRow_Num, 1).SetDelay(RowNum * 0.1f);

        }
    }

    public bool IsHaveBoss
    {
        get
        {
            foreach (var item in mDic_TagerManager.Values)
            {
                if (item.ItemType == EditMapEditor.CubeType.Boss)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public static RowControl Create(GameObject model, GameObject parent, RectTransform bossH)
    {
        GameObject go = GameObject.Instantiate(model, parent.transform);
        go.gameObject.SetActive(true);
        RowControl rowControl = go.AddComponent<RowControl>();
        rowControl.mHealthPanel = bossH;
        return rowControl;
    }
    public void LoadJson(JsonData json)
    {
        int Row = int.Parse(Common.TryGetData(json, "row", string.Empty));
        // Starts the row far out and then sets RowNum so it slides in. Example: row 3 starts at
        // 1.2 × 3 × 5 + 5 = 23, then moves to 3.6. The row field must be present and numeric, or
        // int.Parse throws.
        transform.localPosition = new Vector3(0, 0, GameArchives.s_vertical_spacing * Row * 5 + 5);
        RowNum = int.Parse(Common.TryGetData(json, "row", string.Empty));
        transform.name = "row_" + mRow_Num;
        JsonData data = json["data"];
        foreach (JsonData temp in data)
        {
            int Index = int.Parse(temp["endlong"].ToString());
            // Index and endLong both come from the endlong field; the target is attached to the
            // child named el_ plus that value.
            int endLong = int.Parse(Common.TryGetData(temp, "endlong", string.Empty));
            int health = int.Parse(Common.TryGetData(temp, "health", string.Empty));
            GameObject endLongObj = WJUtils.FindGameObjectByName(gameObject, "el_" + Index);
            TagerManager OldManager = null;  //旧的类型 
            // Unknown type numbers fall to the default case and create no target.
            EditMapEditor.CubeType cubeType = (EditMapEditor.CubeType)int.Parse(Common.TryGetData(temp, "type", string.Empty));
            switch (cubeType)
            {
                    case EditMapEditor.CubeType.Square:
                    OldManager= CubeControl.Create("Model_Square", endLongObj, gameObject);
                    break;
                
                    case EditMapEditor.CubeType.Triangle_Upper_Left:
                    OldManager = CubeControl.Create("Model_Triangle_U_L", endLongObj, gameObject);
                    break;
               
                    case EditMapEditor.CubeType.Triangle_Upper_Right:
                    OldManager = CubeControl.Create("Model_Triangle_U_R", endLongObj, gameObject);
                    break;
                
                    case EditMapEditor.CubeType.Triangle_Lower_Left:
                    OldManager = CubeControl.Create("Model_Triangle_L_L", endLongObj, gameObject);
                    break;
               
                    case EditMapEditor.CubeType.Triangle_Lower_Right:
                    OldManager = CubeControl.Create("Model_Triangle_L_R", endLongObj, gameObject);
                    break;
                    case EditMapEditor.CubeType.Boss:
                    // Boss cells name their boss template in the boss field.
                    var oldBossModel = BossTemplate.Tem(Common.TryGetData(temp, "boss", string.Empty));
                    OldManager = BossControl.Create(oldBossModel, endLongObj, gameObject);
                    break;
                    default:
                    break;
            }
            if (OldManager != null)
            {
                OldManager.ItemType = cubeType;
                OldManager.mEndlongIndex = endLong;
                OldManager.mHealth = health;
                OldManager.mHealthPanel = mHealthPanel;
                // Subscribing here lets the target report its endlong back to OnTagerDestroy when
                // destroyed.
                OldManager.ED_OnDestroyCube += OnTagerDestroy;
                mDic_TagerManager.Add(endLong, OldManager);
            }
        }
    }

    /// <summary>
    /// 当元素销毁时执行的事件
    /// 最后一个元素销毁，要回收当前的列
    /// </summary>
    /// <param name="endlong"></param>
    void OnTagerDestroy(int endlong)
    {
        // An endlong not in the dictionary sends no type event, but the empty-row check below
        // still runs.
        if (mDic_TagerManager.ContainsKey(endlong))
        {
            if (ED_OnDestroyCube != null)
            {
                ED_OnDestroyCube(mDic_TagerManager[endlong].ItemType);
            }
            mDic_TagerManager.Remove(endlong);
        }
        // The row event fires when the last tracked target is removed.
        if (mDic_TagerManager.Count == 0)
        {
            if (ED_OnDestroyRow != null)
            {
                ED_OnDestroyRow(mRow_Num);
            }

        }
    }

}
/// <summary>
/// 销毁管理
/// </summary>
public class TagerManager : MonoBehaviour
{
    public ED_Void_I ED_OnDestroyCube;
    public EditMapEditor.CubeType ItemType;  //元素的类型
    public int mEndlongIndex;  //位置序列
    public int mHealth;
    public RectTransform mHealthPanel;  //血条

    /// <summary>
    /// Static, so the hit-sound throttle is shared by all targets.
    /// </summary>
    public static System.DateTime s_last_play_shound_time = System.DateTime.Now;
    public static System.DateTime s_last_destroy_time = System.DateTime.Now;

    private void Awake()
    {
        SuperOnAwake();
    }
    // Use this for initialization
    void Start()
    {
        SuperOnStart();
    }

    protected virtual void SuperOnAwake()
    {
        // Requires a ColliderMessage on the same object, or the subscription throws.
        ColliderMessage collider = gameObject.GetComponent<ColliderMessage>();
        collider.ED_CollisionEnter += OnColliderMessageEnter;
    }
    protected virtual void SuperOnStart()
    {
        // Waiting for Start lets RowControl.LoadJson assign mHealth right after creation, and that
        // value is the one shown.
        SetNewHealth(mHealth);
    }
    /// <summary>
    /// 设置新的血量
    /// </summary>
    protected virtual void SetNewHealth(int health) { }
    /// <summary>
    /// 更改血量
    /// </summary>
    /// <param name="variate"></param>
    public void ChangeHealth(int variate)
    {
        // A negative variate is damage. Example: health 5 with -1 becomes 4 and is redrawn.
        mHealth = mHealth + variate;
        SetNewHealth(mHealth);
    }

    /// <summary>
    /// 碰撞事件
    /// </summary>
    /// <param name="ball"></param>
    /// <param name="p2"></param>
    void OnColliderMessageEnter(Collision ball, ColliderMessage p2)
    { 
        //判断是否为子弹
        ColliderMessage bulletMsg = ball.gameObject.GetComponent<ColliderMessage>();
        // The colliding object must carry a ColliderMessage too.
        if (bulletMsg.mColliderType == ColliderMessage.ColliderType.Bullet)
        {
            //播放打击音效
            if ((DateTime.Now - s_last_play_shound_time).TotalSeconds >= 0.05f || !Common.IsPlaySoundEffect("SFX:hit"))
            {
                Common.PlaySoundEffect("SFX:hit");
                s_last_play_shound_time = DateTime.Now;
            }

            ChangeHealth(-1);

        }
    }

}
