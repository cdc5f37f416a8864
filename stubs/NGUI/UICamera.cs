// Stand-in for NGUI (plain replacement so the project's code runs): UICamera, the UI's event source.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on the UI camera object. The host's touches on the UI arrive through HostClick/HostPress and reach the
/// touched object as the OnClick / OnPress(bool) messages, only while an enabled UICamera is active.
/// </summary>
public class UICamera : MonoBehaviour
{
    static readonly List<UICamera> live = new List<UICamera>();

    void OnEnable() { live.Add(this); }
    void OnDisable() { live.Remove(this); }

    public static void HostClick(GameObject target)
    {
        if (Accepts(target, "HostClick")) target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }

    public static void HostPress(GameObject target, bool pressed)
    {
        if (Accepts(target, "HostPress")) target.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
    }

    static bool Accepts(GameObject target, string what)
    {
        string reason = null;
        if (target == null) reason = "no target";
        else if (!live.Exists(c => c != null)) reason = "no enabled UICamera is active";
        else if (!target.activeInHierarchy) reason = target.name + " is not active";
        if (reason == null) return true;
        Debug.LogWarning("UICamera." + what + "(), ignored: " + reason);
        return false;
    }
}
