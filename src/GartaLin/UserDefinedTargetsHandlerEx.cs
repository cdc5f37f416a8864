using UnityEngine;

namespace GartaLin
{
    using _Platform;

    /// <summary>
    /// User-defined-target handler that shares the "gartalin" bundle and turns off the scan-line
    /// manual button.
    /// </summary>
    public class UserDefinedTargetsHandlerEx : BaseTargetsHandler
    {
        protected override void Awake()
        {
            Debug.LogWarning("UserDefinedTargetsHandlerEx.Awake(), Product:" + GartaLinConfig.Product);

            base.Awake();

            assetBundleName = "gartalin";

            ((ScanLineEx)ScanLineEx.Instance).EnableButton = false;
        }
    }
}
