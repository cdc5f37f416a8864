// Stand-in for NGUI (plain replacement so the project's code runs): UITweener, TweenPosition, TweenAlpha.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// While enabled, moves tweenFactor by deltaTime/duration toward 1 (forward) or 0 (reverse) and applies the
/// value; at the end it disables itself and runs onFinished once.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public float tweenFactor;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    bool forward = true;

    protected abstract void OnUpdate(float factor);

    protected virtual void Update()
    {
        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        tweenFactor = Mathf.Clamp01(tweenFactor + (forward ? step : -step));
        if (tweenFactor > 0.9999f) tweenFactor = 1f; else if (tweenFactor < 0.0001f) tweenFactor = 0f; // float steps land exactly
        OnUpdate(tweenFactor);
        if (forward ? tweenFactor < 1f : tweenFactor > 0f) return;
        enabled = false;
        EventDelegate.Execute(onFinished);
    }

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }
    public void Play(bool forward) { this.forward = forward; enabled = true; }

    public void ResetToBeginning()
    {
        tweenFactor = 0f;
        OnUpdate(0f);
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }
    protected override void OnUpdate(float factor) { value = Vector3.Lerp(from, to, factor); }
}

/// <summary>Its value is also the alpha of the widget on the same object, when there is one.</summary>
public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;
    float current = 1f;

    public float value
    {
        get { return current; }
        set
        {
            current = value;
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) w.alpha = value;
        }
    }
    protected override void OnUpdate(float factor) { value = Mathf.Lerp(from, to, factor); }
}
