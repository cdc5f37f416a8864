/*
 * Singleton that copies its inspector-set AssetBundleURL into BaseConfig one frame after Awake;
 * GlobalObjectUtilities waits a frame after creating it before reading that value.
 */
using UnityEngine;

namespace _Platform
{
	public class RemoteSettingsHandler : MonoBehaviour
	{
		#region Singleton instance
		public static RemoteSettingsHandler Instance { get; set; } = null;
		#endregion

		#region Variables
		public string AssetBundleURL = null;
		#endregion

		#region Awake(), OnDestroy()
		private void Awake()
		{
			if (Instance == null)
			{
				Instance = this;
				StartCoroutine(PostAwake());
			}
			else
			{
				Debug.LogError("");
				Destroy(this);
				return;
			}
		}

		protected virtual System.Collections.IEnumerator PostAwake()
		{
			yield return null;
			Debug.LogWarning("RemoteSettingsHandler.PostAwake(), AssetBundleURL:" + AssetBundleURL);
			// A null or empty value here makes GlobalObjectUtilities use its built-in bundle
			// location instead.
			BaseConfig.AssetBundleURL = AssetBundleURL;
		}

		private void OnDestroy()
		{
			if (Instance != this)
			{
				return;
			}

			Instance = null;
		}
		#endregion

		#region Start()
		private void Start()
		{
			StartCoroutine(PostStart());
		}

		protected virtual System.Collections.IEnumerator PostStart()
		{
			yield return null;
		}
		#endregion
	}
}
