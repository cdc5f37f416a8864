/*
 * Drives a player model's walk, run, swim and fly animation states from the controller's movement
 * magnitude, and moves this object up or down for take-off and landing. ResetPlayerTransform
 * attaches or detaches a player and finds its AnimatorFSM. FaceDirection needs that lookup to have
 * found one: it changes the status and movementSpeed only when the magnitude differs from the last
 * value seen. It then restarts the Fly or Land coroutine, which shifts local y a step per frame.
 * SetAnimatorFSMStatus lets other code set the status directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using _Platform;

namespace GartaLin
{
    public class Controller3DExampleEx : _Platform.Controller3DExample
    {
        #region Private data member(s)
        /// <summary>
        /// Found on the current player by ResetPlayerTransform, and cleared when the player is
        /// removed.
        /// </summary>
        private AnimatorFSM animatorFSM;

        /// <summary>
        /// Local y that Fly climbs to.
        /// </summary>
        public float flyHeight = 0.5f;

        /// <summary>
        /// Last magnitude handled by FaceDirection; -1 forces the next call to update the status,
        /// unless the magnitude is itself -1.
        /// </summary>
        private float oldMovementMagnitude = -1f;
        #endregion

        #region Override method(s)
        protected override void ResetPlayerTransform(Transform playerTransform)
        {
            // Only when a player is being removed is the outgoing player's local pose reset before
            // the reference is dropped.
            if (this._playerTransform != null && playerTransform == null)
            {
                this._playerTransform.localPosition = Vector3.zero;
                this._playerTransform.localEulerAngles = Vector3.zero;
            }

            // This object's pose is always zeroed, which also drops any flight height.
            this.transform.localPosition = Vector3.zero;
            this.transform.localEulerAngles = Vector3.zero;

            this._playerTransform = playerTransform;

            if (this._playerTransform != null)
            {
                // Passing true includes inactive children in the search.
                this.animatorFSM = this._playerTransform.GetComponentInChildren<AnimatorFSM>(true);
                if (this.animatorFSM == null)
                {
                    Debug.LogError("");
                }

                this.oldMovementMagnitude = -1f;
            }
            else
            {
                this.animatorFSM = null;
            }
        }

        public override void FaceDirection(Vector3 direction)
        {

            // For example, 0.3 gives Walk at WALK_SPEED, 0.8 gives Run at 1.4 × WALK_SPEED, and 0
            // gives Idle with movementSpeed left as it was.
            if (this.MovementMagnitude != this.oldMovementMagnitude)
            {
                this.oldMovementMagnitude = this.MovementMagnitude;

                if ((this.animatorFSM.Motion == AnimatorFSM.MotionType.Walk) || (this.animatorFSM.Motion == AnimatorFSM.MotionType.Swim))
                {
                    if (this.MovementMagnitude > 0f && this.MovementMagnitude < 0.6f)
                    {
                        this.animatorFSM.Status = AnimatorFSM._Status.Walk;

                        this.movementSpeed = Controller3DExample.WALK_SPEED;
                    }
                    else if (this.MovementMagnitude >= 0.6f)
                    {
                        this.animatorFSM.Status = AnimatorFSM._Status.Run;

                        this.movementSpeed = Controller3DExample.WALK_SPEED * 1.4f;
                    }
                    else
                    {
                        this.animatorFSM.Status = AnimatorFSM._Status.Idle;
                    }
                }
                else if (this.animatorFSM.Motion == AnimatorFSM.MotionType.Fly)
                {
                    if (this.MovementMagnitude > 0f)
                    {
                        // In Fly motion, any positive magnitude sets Fly_Start; zero ends a flight
                        // only if one is under way.
                        this.animatorFSM.Status = AnimatorFSM._Status.Fly_Start;

                        this.movementSpeed = Controller3DExample.WALK_SPEED;
                    }
                    else
                    {
                        if (this.animatorFSM.Status == AnimatorFSM._Status.Fly_Start || this.animatorFSM.Status == AnimatorFSM._Status.Fly)
                        {
                            this.animatorFSM.Status = AnimatorFSM._Status.Fly_End;
                        }
                    }
                }
                else
                {
                    Debug.LogError("");
                }
            }

            // Stops every coroutine on this component so that only one vertical move runs. With
            // per-frame calls, height changes only while FaceDirection keeps running.
            this.StopAllCoroutines();
            if (this.animatorFSM.Motion == AnimatorFSM.MotionType.Fly)
            {
                if (this.animatorFSM.Status == AnimatorFSM._Status.Fly_Start || this.animatorFSM.Status == AnimatorFSM._Status.Fly)
                {
                    if (this.transform.localPosition.y < this.flyHeight)
                    {
                        StartCoroutine(this.Fly());
                    }
                }
                else if (this.animatorFSM.Status == AnimatorFSM._Status.Fly_End)
                {
                    if (this.transform.localPosition.y > 0)
                    {
                        StartCoroutine(this.Land());
                    }
                }
                else if (this.animatorFSM.Status == AnimatorFSM._Status.Idle)
                {
                    if (this.transform.localPosition.y > 0)
                    {
                        StartCoroutine(this.Land());
                    }
                }
            }
            base.FaceDirection(direction);
        }

        private IEnumerator Fly()
        {
            // Climbs 0.005 per frame, so from 0 to the default 0.5 takes about 100 frames; the
            // last step may go slightly past flyHeight.
            while (this.transform.localPosition.y < this.flyHeight)
            {
                this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y + 0.005f, this.transform.localPosition.z);
                yield return null;
            }
        }

        private IEnumerator Land()
        {
            while (this.transform.localPosition.y > 0)
            {
                // Falls 0.01 per frame and stops at zero; FaceDirection restarts this coroutine every
                // frame, so a clamp after the loop would not be reached.
                this.transform.localPosition = new Vector3(this.transform.localPosition.x, Mathf.Max(0f, this.transform.localPosition.y - 0.01f), this.transform.localPosition.z);
                yield return null;
            }

            this.transform.localPosition = new Vector3(this.transform.localPosition.x, 0, this.transform.localPosition.z);
        }
        #endregion

        /// <summary>
        /// Sets the status directly; if no player is attached, it only logs an error.
        /// </summary>
        public void SetAnimatorFSMStatus(AnimatorFSM._Status status)
        {

            Debug.Log("Controller3DExampleEx.SetAnimatorFSMStatus(), status:" + status);

            if (animatorFSM != null)
            {
                animatorFSM.Status = status;
            }
            else
            {
                Debug.LogError("");
            }
        }

    }
}
