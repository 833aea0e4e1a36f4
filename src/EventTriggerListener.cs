/*
 * Adds at most one listener per object and returns the result of UIDebug.Get cast to this type. A
 * pointer click passes the clicked object to onClick when it is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 点击监听：Get 给物体挂上监听，点击时把物体本身交给 onClick
/// </summary>
public class EventTriggerListener : EventTrigger
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onClick;

    public static EventTriggerListener Get(GameObject go)
    {
        if (go.GetComponent<EventTriggerListener>() == null)
        {
            go.AddComponent<EventTriggerListener>();
        }
        // UIDebug.Get 调整按钮按下颜色，并返回物体上的这个监听
        return (EventTriggerListener)UIDebug.Get(go);
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }
}
