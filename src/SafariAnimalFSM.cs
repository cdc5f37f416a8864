/*
 * Safari-animal variant of the animal state machine. In gun mode its colliders are enabled on
 * enable. Keys 1 to 7 map to idle through roar, 9 to surprised and 0 to sleep, while 8 removes 20
 * life so that Injure or Death follows. Idle picks a random variant for the "idle" parameter and
 * then waits.
 */
using System.Collections;
using UnityEngine;

public class SafariAnimalFSM : AnimatorFSM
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
        // Unlike the other variants, key 1 rather than 0 selects Idle here, and key 0 selects
        // Sleep.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            Status = _Status.Idle;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            Status = _Status.Attack;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            Status = _Status.Walk;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            Status = _Status.WalkBack;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            Status = _Status.Run;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            Status = _Status.Eat;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            Status = _Status.Roar;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha8))
        {
            Life -= 20;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha9))
        {
            Status = _Status.Surprised;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            Status = _Status.Sleep;
        }
    }

    protected override IEnumerator Idle()
    {
        // The index is 0, 1 or 2, since the int upper bound is excluded.
        int index = Random.Range(0, 3);
        Debug.Log("SafariAnimalFSM.Idle(), _isNewState:" + _isNewState);
        _animator.SetInteger(IDLE, index);
        yield return null;

        while (!_isNewState)
        {
            yield return null;
        }
    }
}
