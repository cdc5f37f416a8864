/*
 * Beetle variant of the animal state machine. On enable it also turns the colliders on when the
 * gun switch is in gun mode, and each frame it maps number keys to states. Keys 0 to 7 and 9
 * assign Status directly, while key 8 removes 20 life through the Life setter, which yields Injure
 * or Death. Its Idle only logs and waits, leaving the "idle" parameter unchanged.
 */
using System.Collections;
using UnityEngine;

public class BeetleFSM : AnimatorFSM
{
    protected override void OnEnable()
    {
        base.OnEnable();
        if (GunSwitchScript.Instance != null && GunSwitchScript.Instance.IsGunMode)
        {
            EnableCollider = true;
        }
    }

    protected override void Update()
    {
        // The else-if chain handles at most one key per frame, and the key listed earliest wins.
        if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            Status = _Status.Idle;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            Status = _Status.Attack;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            Status = _Status.Walk;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            Status = _Status.WalkBack;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            Status = _Status.Run;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            Status = _Status.Eat;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            Status = _Status.Roar;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            Status = _Status.Surprised;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha8))
        {
            Life -= 20;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha9))
        {
            Status = _Status.Sleep;
        }
    }

    protected override IEnumerator Idle()
    {
        Debug.Log("WildlifeAppFSM.Idle(), _isNewState:" + _isNewState);
        yield return null;

        while (!_isNewState)
        {
            yield return null;
        }
    }
}
