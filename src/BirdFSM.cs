/*
 * Bird variant of the animal state machine. Gun mode enables its colliders on enable. Number keys
 * switch between idle, attack, take-off, landing, eat and roar, and key 8 removes 20 life.
 * Take-off goes through Fly_Start, which moves on to Fly by itself.
 */
using System.Collections;
using UnityEngine;

public class BirdFSM : AnimatorFSM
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
            Status = _Status.Fly_Start;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            Status = _Status.Fly_End;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            Status = _Status.Eat;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            Status = _Status.Roar;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha8))
        {
            // Example: from 100 life this gives 80 and Injure; at 20 it gives 0 and Death.
            Life -= 20;
        }
    }

    protected override IEnumerator Idle()
    {
        // Picks idle variant 0, 1 or 2 for the "idle" parameter, then waits for the next Status.
        int index = Random.Range(0, 3);
        Debug.Log("BirdFSM.Idle(), _isNewState:" + _isNewState);
        _animator.SetInteger(IDLE, index);
        yield return null;

        while (!_isNewState)
        {
            yield return null;
        }
    }
}
