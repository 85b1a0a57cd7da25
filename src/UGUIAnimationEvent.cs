/*
 * Adds events to the Animator's clips at runtime, all calling DoCallBackEvent with a string key,
 * and maps each key to a callback. Awake captures the Animator and wraps its controller so clips
 * can be found by name. AddAnimatorEvent then registers the callback, inserts the event and
 * records it per clip, and OnDestroy removes the recorded events from the clips again. Callbacks
 * can also be registered on their own through SetCallBackEvent, for keys dispatched by other
 * means.
 */
using System.Collections.Generic;
using ED_Utils;
using UnityEngine;

//动画事件总汇
public class UGUIAnimationEvent : MonoBehaviour
{
    public enum TimeAdd
    {
        Add,
        Percent,
        Fixation
    }

    private AnimatorOverrideController An_OverrideController;

    private Animator An_Self;
    /// <summary>
    /// Per clip, the events this component added, kept so they can be told apart from the clip's
    /// other events on destroy.
    /// </summary>
    private Dictionary<AnimationClip, List<AnimationEvent>> Dic_AnimationEvent = new Dictionary<AnimationClip, List<AnimationEvent>>();

    private Dictionary<string, ED_Void> mDic_CallBackEvent = new Dictionary<string, ED_Void>();

    void Awake()
    {
        An_Self = gameObject.GetComponent<Animator>();
        An_OverrideController = new AnimatorOverrideController();

        An_OverrideController.runtimeAnimatorController = An_Self.runtimeAnimatorController;
    }


    //监听事件
    public void SetCallBackEvent(string key, ED_Void callback)
    {
        // Registering a key again replaces its callback, so only the last one runs.
        if (!mDic_CallBackEvent.ContainsKey(key))
        {
            mDic_CallBackEvent.Add(key, callback);
        }
        else
        {
            mDic_CallBackEvent[key] = callback;
        }
    }

    //做回调
    public void DoCallBackEvent(string key)
    {
        // Unknown keys are ignored, so an event fired after the callbacks are cleared does
        // nothing.
        if (mDic_CallBackEvent.ContainsKey(key))
        {
            mDic_CallBackEvent[key]();
        }
        else
        {
            return;
        }
    }

    public void ClearCallBackEvent()
    {
        mDic_CallBackEvent.Clear();
    }

    void OnDestroy()
    {
        mDic_CallBackEvent.Clear();

        // Clip events belong to shared assets and outlive this object, so events added here are
        // stripped by matching their key, function and time, and every other event is put back.
        foreach (AnimationClip clip in this.Dic_AnimationEvent.Keys)
        {
            List<AnimationEvent> LisFilter = new List<AnimationEvent>();

            // The events getter copies the clip's array, so it is read once.
            foreach (AnimationEvent evt in clip.events)
            {
                if (!Dic_AnimationEvent[clip].Exists(item => item.stringParameter == evt.stringParameter && item.functionName == evt.functionName && item.time == evt.time))
                {
                    LisFilter.Add(evt);
                }
            }

            clip.events = null;

            for (int i = 0; i < LisFilter.Count; i++)
            {
                clip.AddEvent(LisFilter[i]);
            }
        }
    }


    /// <summary>
    /// 添加动画事件入口
    /// </summary>
    /// <param name="clipname">动画名称</param>
    /// <param name="key">事件触发key</param>
    /// <param name="callback">函数回调</param>
    /// <param name="time">参数时间</param>
    /// <param name="addtype">计算类型</param>
    public void AddAnimatorEvent(string clipname, string key, ED_Void callback, float time, TimeAdd addtype = TimeAdd.Percent)
    {
        // An_Self comes from Awake; without an Animator the call does nothing, and it does not
        // even register the callback.
        if (An_Self != null)
        {
            SetCallBackEvent(key, callback);

            AnimationEvent eventitem = new AnimationEvent();

            // With no overrides assigned, the indexer returns the controller's own clip with that
            // name, so the event goes on the shared clip asset.
            AnimationClip changeClip = An_OverrideController[clipname];

            eventitem.stringParameter = key;
            eventitem.functionName = "DoCallBackEvent";

            // With a 2 s clip, Add with -0.5 puts the event at 1.5 s, Percent with 0.25 puts it at
            // 0.5 s, and Fixation with 0.8 puts it at 0.8 s.
            switch (addtype)
            {
                case TimeAdd.Add:
                    eventitem.time = changeClip.length + time;
                    break;
                case TimeAdd.Percent:
                    eventitem.time = changeClip.length * time;
                    break;
                case TimeAdd.Fixation:
                    eventitem.time = time;
                    break;
                default:
                    break;
            }

            changeClip.AddEvent(eventitem);

            if (Dic_AnimationEvent.ContainsKey(changeClip))
            {
                Dic_AnimationEvent[changeClip].Add(eventitem);
            }
            else
            {
                List<AnimationEvent> lis = new List<AnimationEvent>();
                lis.Add(eventitem);
                Dic_AnimationEvent.Add(changeClip, lis);
            }
        }
    }
}
