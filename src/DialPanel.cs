/*
 * An empty EffectWidget subclass that declares only a parameterless constructor.
 */
using DG.Tweening;
using ED_Utils;
using UnityEngine;
using UnityEngine.UI;

//拨盘面板
public class DialPanel : EffectWidget
{
    public DialPanel()
    {
        
    }
}
