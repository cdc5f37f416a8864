using System.Collections;
using UnityEngine;
using AssetBundles;

namespace _Platform
{
	/// <summary>
	/// The bundle manager of this program: made under the bootstrapper, with a one-load-at-a-time
	/// lock (AsyncCount) shared by every caller.
	/// </summary>
	public class AssetBundleManagerEx : AssetBundleManager
	{
		/// <summary>
		/// Called with the load's error (null on success), the asset and its name.
		/// </summary>
		public delegate void GetAssetAsyncCallback<T>(string error, T asset, string assetName) where T : Object;

		#region Singleton instance
		public static AssetBundleManagerEx Instance { get; private set; }
		#endregion

		#region Variables
		/// <summary>
		/// Set by the bootstrapper once the manifest and the first assets are loaded.
		/// </summary>
		public static bool IsInitialized { get; set; }

		/// <summary>
		/// The lock: wait while it is not 0, raise it before a load and lower it after.
		/// </summary>
		public static int AsyncCount { get; set; }
		#endregion

		#region Awake(), OnDestroy()
		protected virtual void Awake()
		{
			if (Instance == null)
			{
				Debug.Log("_Platform.AssetBundleManagerEx.Awake()");
				Instance = this;
			}
			else
			{
				Debug.LogError("");
				Destroy(this);
				return;
			}
		}

		protected virtual void OnDestroy()
		{
			if (Instance != this)
			{
				return;
			}

			Instance = null;
			IsInitialized = false;
			AsyncCount = 0;
		}
		#endregion

		#region Initialize()
		/// <summary>
		/// Makes the manager under parent and starts reading the manifest; null when no URL is set.
		/// </summary>
		public static AssetBundleLoadManifestOperation Initialize(Transform parent)
		{
			Debug.Log("_Platform.AssetBundleManagerEx.Initialize(), url:" + BaseDownloadingURL);

			if (string.IsNullOrEmpty(BaseDownloadingURL))
			{
				Debug.LogError("_Platform.AssetBundleManagerEx.Initialize(), no AssetBundle URL");
				return null;
			}

			if (Instance == null)
			{
				GameObject go = new GameObject("AssetBundleManagerEx");
				go.transform.SetParent(parent, false);
				go.AddComponent<AssetBundleManagerEx>();
			}
			return Initialize();
		}
		#endregion

		#region GetAssetAsync()
		public IEnumerator GetAssetAsync<T>(string assetBundleName, string assetName, GetAssetAsyncCallback<T> callback) where T : Object
		{
			while (AsyncCount != 0)
			{
				yield return null;
			}
			AsyncCount++;

			Debug.Log("_Platform.AssetBundleManagerEx.GetAssetAsync(), " + assetBundleName + "/" + assetName);
			AssetBundleLoadAssetOperation request = LoadAssetAsync(assetBundleName, assetName, typeof(T));
			yield return StartCoroutine(request);
			T asset = request.GetAsset<T>();
			string error = request.Error;
			if (error == null && asset == null)
			{
				error = "Failed to load " + assetBundleName + "/" + assetName + " as " + typeof(T).Name;
			}

			AsyncCount--;

			if (callback != null)
			{
				callback(error, asset, assetName);
			}
		}
		#endregion
	}
}
