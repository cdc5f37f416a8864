/*
 * A scene-side startup helper. Awake reads GlobalObjectUtilities.Instance, which creates the
 * global managers if needed, and copies the inspector font into BaseSettings. With showSplash on,
 * it waits a frame, then for AssetBundleManagerEx.IsInitialized, then for a UIManager. It then
 * places the SplashUI prefab under the UI root at its origin with unit scale.
 */
using UnityEngine;
using System.Collections;

namespace _Platform
{
	public class PrerequisteHandler : MonoBehaviour
	{
		#region Variables
		public Font myFont = null;
		public bool showSplash = false;
		#endregion

		#region Awake()
		private void Awake()
		{
			Debug.Log("PrerequisteHandler.Awake(), BaseConfig.Product:" + BaseConfig.Product);

			if (GlobalObjectUtilities.Instance == null)
			{
				Debug.LogError("");
			}
			else
			{
				BaseSettings.myFont = myFont;
			}

			StartCoroutine(PostAwake());
		}

		protected virtual IEnumerator PostAwake()
		{
			yield return null;

			if (showSplash)
			{
				// Can not use GetAssetAsync(... ) !!!!!!!!!!!! : "Failed to Cast the Loaded Data to type ..."
				while (AssetBundleManagerEx.IsInitialized == false)
				{
					yield return null;
				}

				yield return StartCoroutine(ShowSplashUI());
			}
		}
		#endregion

		#region ShowSplashUI()
		protected virtual IEnumerator ShowSplashUI()
		{
			while (UIManager.Instance == null)
			{
				yield return null;
			}

			GameObject go = Instantiate(Resources.Load<GameObject>("SplashUI"));
			go.transform.parent = UIManager.Instance.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
		}
		#endregion
	}
}
