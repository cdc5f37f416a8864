/*
 * Loads the product's image-target table from Resources at a path made of the product name twice,
 * so product X gives "X/X". It then wraps each row in a _Entity to rebuild the entity list.
 */
using System.Collections.Generic;
using UnityEngine;
using Vuforia;

namespace GartaLin
{
    using _Platform;

    public class LoadImageTargetsAssetEx : LoadImageTargetsAsset
    {
        public override  void Load()
        {
            Debug.LogWarning("GartaLin.LoadImageTargetsAssetEx.Load(), Product:" + GartaLinConfig.Product);

            if (UnityEngine.Debug.isDebugBuild)
            {
                // Only debug builds check that the company config is GartaLin.
                if (CompanyConfig.Company != CompanyConfig._Company.GartaLin)
                {
                    Debug.LogError(string.Empty);
                }
            }

            string pathName = GartaLinConfig.Product.ToString() + "/" + GartaLinConfig.Product.ToString();
            entity_ImageTargets = Resources.Load<Entity_ImageTargets>(pathName);

            entityList = new List<LoadImageTargetsAsset._Entity>();
            // The rows are read through LoadImageTargetsAsset.Instance, not through this object,
            // so the field assigned just above is used here only when this object is that
            // instance.
            for (int i = 0; i < LoadImageTargetsAsset.Instance.entity_ImageTargets.param.Count; i++)
            {
                EntityList.Add(new LoadImageTargetsAsset._Entity(
                    LoadImageTargetsAsset.Instance.entity_ImageTargets.param[i]
                    ));
            }
        }
    }
}
