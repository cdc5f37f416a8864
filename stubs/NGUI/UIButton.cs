// Stand-in for NGUI (plain replacement so the project's code runs): UIButton, UIToggle, UIEventTrigger.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Runs onClick when it receives the OnClick message while enabled.</summary>
public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    bool disabled;

    public bool isEnabled { get { return enabled && !disabled; } set { disabled = !value; } }

    protected virtual void OnClick()
    {
        if (isEnabled) EventDelegate.Execute(onClick);
    }
}

/// <summary>
/// A checkbox. Before its Start a set value only becomes the starting state (startsActive); Start turns the
/// toggle on when startsActive is true, firing onChange. After Start a set value fires onChange when it changes.
/// A click flips the value.
/// </summary>
public class UIToggle : MonoBehaviour
{
    public bool startsActive;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    bool state, started;

    public bool value
    {
        get { return started ? state : startsActive; }
        set
        {
            if (!started) { startsActive = value; return; }
            if (state == value) return;
            state = value;
            EventDelegate.Execute(onChange);
        }
    }

    protected virtual void Start()
    {
        if (started) return;
        started = true;
        value = startsActive;
    }

    protected virtual void OnClick()
    {
        if (enabled) value = !value;
    }
}

/// <summary>Runs onPress or onRelease on the OnPress(bool) message.</summary>
public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();

    void OnPress(bool pressed)
    {
        if (enabled) EventDelegate.Execute(pressed ? onPress : onRelease);
    }
}
