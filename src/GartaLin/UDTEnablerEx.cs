/*
 * Sets up user-defined-target mode once the Vuforia handler exists. When the target type is
 * UserDefinedType, every child is activated except the one named TargetBuilderUI. That child is
 * kept and shown only when no toolbox exists. SetVisibleTargetBuilderUI then toggles that UI and
 * mirrors its state on the toolbox's UDT toggle.
 */
using UnityEngine;
using System.Collections;

namespace GartaLin
{
    using _Platform;

    public class UDTEnablerEx : UDTEnabler
    {
        private GameObject targetBuilderUIObj;

        protected override IEnumerator PostAwake()
        {
            while (VuforiaSDKHandler.Instance == null)
            {
                yield return null;
            }

            if (VuforiaSDKHandler.Instance.targetType
                == VuforiaSDKHandler.TargetType.UserDefinedType)
            {
                for (int i = 0; i < transform.childCount; i++)
                {
                    if (transform.GetChild(i).name == "TargetBuilderUI")
                    {
                        targetBuilderUIObj = transform.GetChild(i).gameObject;

                        if (ToolBoxHandler.Instance == null)
                        {
                            targetBuilderUIObj.SetActive(true);
                        }
                        else
                        {
                            targetBuilderUIObj.SetActive(false);
                        }
                    }
                    else
                    {
                        transform.GetChild(i).gameObject.SetActive(true);
                    }
                }
            }
        }

        public override void SetVisibleTargetBuilderUI(bool visible)
        {
            Debug.Log("SetVisibleTargetBuilderUI(), visible:" + visible);

            // Acting only on a change stops a loop: setting the toggle value can call back into
            // this method through ToolBoxHandlerEx.OnValueChangeUDTToggle, which then finds the
            // state already matching.
            if (targetBuilderUIObj.activeSelf != visible)
            {
                targetBuilderUIObj.SetActive(visible);
                ToolBoxHandler.Instance.udtUIToggle.value = visible;

                if (visible)
                {
                    // Showing the target builder hides the scan line.
                    ScanLineEx.Instance.ShowScanLine(false);
                }
            }
        }
    }
}
