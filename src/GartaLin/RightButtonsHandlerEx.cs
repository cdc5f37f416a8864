/*
 * Maps the eat, attack and roar buttons to animator states on the active character controller.
 * Each handler casts Controller3DExample.Instance to Controller3DExampleEx and sets the matching
 * AnimatorFSM status, or logs an error when no controller exists.
 */
using UnityEngine;

namespace GartaLin
{
    using _Platform;

    public class RightButtonsHandlerEx : RightButtonsHandler
    {
        protected override void OnClickEatButton()
        {
            Debug.Log("RightButtonsHandlerEx.OnClickEatButton()");

            // The cast requires the instance to be a Controller3DExampleEx; an instance of any
            // other type throws InvalidCastException here and in the two handlers below.
            if (Controller3DExample.Instance != null)
            {
                ((Controller3DExampleEx)Controller3DExample.Instance).
                    SetAnimatorFSMStatus(AnimatorFSM._Status.Eat);
            }
            else
            {
                Debug.LogError(string.Empty);
            }
        }

        protected override void OnClickAttackButton()
        {
            Debug.Log("RightButtonsHandlerEx.OnClickAttackButton()");

            if (Controller3DExample.Instance != null)
            {
                ((Controller3DExampleEx)Controller3DExample.Instance).
                    SetAnimatorFSMStatus(AnimatorFSM._Status.Attack);
            }
            else
            {
                Debug.LogError(string.Empty);
            }
        }
        protected override void OnClickRoarButton()
        {
            Debug.Log("RightButtonsHandlerEx.OnClickRoarButton()");

            if (Controller3DExample.Instance != null)
            {
                ((Controller3DExampleEx)Controller3DExample.Instance).
                    SetAnimatorFSMStatus(AnimatorFSM._Status.Roar);
            }
            else
            {
                Debug.LogError(string.Empty);
            }
        }
    }
}
