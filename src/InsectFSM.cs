/*
 * Insect variant of the animal state machine. In gun mode its colliders are enabled on enable.
 * Keys 1 to 5 choose idle, attack, take-off, landing and eat, and key 7 removes 20 life through
 * the Life setter. Idle writes a random variant for the "idle" parameter.
 */
using System.Collections;
using UnityEngine;

public class InsectFSM : AnimatorFSM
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
        else if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            Life -= 20;
        }
    }

    protected override IEnumerator Idle()
    {
        // The index is 0, 1 or 2, since the int upper bound is excluded.
        int index = Random.Range(0, 3);
        Debug.Log("InsectFSM.Idle(), _isNewState:" + _isNewState);
        _animator.SetInteger(IDLE, index);
        yield return null;

        while (!_isNewState)
        {
            yield return null;
        }
    }
}
