/*
 * After base setup, selects the object-recognition data set only when Vuforia is set to object
 * recognition and the product is DinoApp_B; every other combination logs an error and leaves the
 * data set name unchanged.
 */
using UnityEngine;

namespace GartaLin
{
    using _Platform;

    public class ObjectRecoTargetsHandlerEx : ObjectRecoTargetsHandler
    {
        protected override void Awake()
        {
            base.Awake();

            Debug.LogWarning("ObjectRecoTargetsHandlerEx.Awake(), Product:" + GartaLinConfig.Product);

            if (VuforiaSDKHandler.Instance.targetType == VuforiaSDKHandler.TargetType.ObjectReco)
            {
                if (GartaLinConfig.Product == GartaLinConfig._Product.DinoApp_B)
                {
                    VuforiaSDKHandler.Instance.DataSetName = "GartaLin_OT";
                }
                else
                {
                    Debug.LogError(string.Empty);
                }
            }
            else
            {
                Debug.LogError(string.Empty);
            }
        }
    }
}
