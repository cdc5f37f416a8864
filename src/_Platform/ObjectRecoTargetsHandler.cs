/*
 * A subclass of BaseTargetsHandler that adds nothing, so it runs the base handling unchanged.
 */
using _Platform;
using UnityEngine;
using Vuforia;

namespace _Platform
{
    public class ObjectRecoTargetsHandler : BaseTargetsHandler
    {
        #region PUBLIC_METHODS
        #endregion


        #region BASE_METHODS
        #endregion








        #region HANDLERS
        #endregion
    }
}
