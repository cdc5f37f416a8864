// Stand-in for Unity's AssetBundles manager (plain replacement so the project's code runs): AssetBundleManager and its operations.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace AssetBundles
{
	/// <summary>A load that the manager's Update advances; as an IEnumerator a coroutine waits for it.</summary>
	public abstract class AssetBundleLoadOperation : IEnumerator
	{
		readonly int startFrame = Time.frameCount;
		public string Error { get; protected set; }

		public object Current { get { return null; } }
		public bool MoveNext() { return !IsDone(); }
		public void Reset() { }

		public abstract bool IsDone();
		// One step; false once done. Nothing happens in the frame the operation was made; one left
		// from before the engine was reset (frames counted anew) is dropped.
		public bool Update()
		{
			if (Time.frameCount < startFrame) return false;
			if (!IsDone() && Time.frameCount > startFrame) Step();
			return !IsDone();
		}
		protected abstract void Step();

		protected void Fail(string error)
		{
			Error = error;
			Debug.LogError(error);
		}
	}

	/// <summary>Reads the list of bundles, `url/manifestName.json` = {"bundles": [...]}.</summary>
	public class AssetBundleLoadManifestOperation : AssetBundleLoadOperation
	{
		readonly string manifestName;
		bool done;

		public AssetBundleLoadManifestOperation(string manifestName) { this.manifestName = manifestName; }

		public override bool IsDone() { return done; }

		protected override void Step()
		{
			done = true;
			string path = Path.Combine(AssetBundleManager.BaseDownloadingURL ?? "", manifestName + ".json");
			if (!File.Exists(path))
			{
				Fail("AssetBundleLoadManifestOperation, no manifest at " + path);
				return;
			}
			try
			{
				var names = new List<string>();
				foreach (JsonElement name in JsonDocument.Parse(File.ReadAllText(path)).RootElement.GetProperty("bundles").EnumerateArray())
				{
					names.Add(name.GetString());
				}
				AssetBundleManager.AssetBundleNames = names.ToArray();
				Debug.Log("AssetBundleLoadManifestOperation, bundles:" + string.Join(",", names));
			}
			catch (Exception e)
			{
				Fail("AssetBundleLoadManifestOperation, bad manifest " + path + ": " + e.Message);
			}
		}
	}

	/// <summary>Loads one asset from a bundle folder `url/bundle/`.</summary>
	public class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
	{
		readonly string bundleName, assetName;
		readonly Type type;
		UnityEngine.Object asset;
		bool done;

		public AssetBundleLoadAssetOperation(string bundleName, string assetName, Type type, string error = null)
		{
			this.bundleName = bundleName;
			this.assetName = assetName;
			this.type = type;
			if (error != null)
			{
				done = true;
				Fail(error);
			}
		}

		public override bool IsDone() { return done; }

		public T GetAsset<T>() where T : UnityEngine.Object { return asset as T; }

		protected override void Step()
		{
			done = true;
			AssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(bundleName);
			if (bundle == null)
			{
				Fail("There is no asset bundle with name \"" + bundleName + "\"");
				return;
			}
			asset = bundle.LoadAsset(assetName, type);
			if (asset == null) Fail("There is no asset with name \"" + assetName + "\" in " + bundleName);
		}
	}

	/// <summary>
	/// Loads bundles from the folder the source URL names; the static loads are advanced by the live
	/// manager's Update.
	/// </summary>
	public class AssetBundleManager : MonoBehaviour
	{
		public static string BaseDownloadingURL { get; set; }
		// The bundles the manifest lists (null until it is read).
		public static string[] AssetBundleNames { get; internal set; }

		static readonly List<AssetBundleLoadOperation> inProgress = new List<AssetBundleLoadOperation>();

		/// <summary>A relative URL is taken against the data root; a "file://" prefix is dropped.</summary>
		public static void SetSourceAssetBundleURL(string url)
		{
			url = url ?? "";
			if (url.StartsWith("file://")) url = url.Substring("file://".Length);
			BaseDownloadingURL = Path.IsPathRooted(url) ? url : Path.Combine(EngineHost.DataRoot, url);
			Debug.Log("AssetBundleManager.SetSourceAssetBundleURL(), url:" + BaseDownloadingURL);
		}

		public static AssetBundleLoadManifestOperation Initialize() { return Initialize("AssetBundles"); }

		/// <summary>Makes the manager object unless one (or a subclass) is live, then reads the manifest.</summary>
		public static AssetBundleLoadManifestOperation Initialize(string manifestName)
		{
			if (FindObjectOfType<AssetBundleManager>() == null)
			{
				GameObject go = new GameObject("AssetBundleManager");
				go.AddComponent<AssetBundleManager>();
				DontDestroyOnLoad(go);
			}
			var operation = new AssetBundleLoadManifestOperation(manifestName);
			inProgress.Add(operation);
			return operation;
		}

		public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
		{
			Debug.Log("AssetBundleManager.LoadAssetAsync(), " + assetBundleName + "/" + assetName);
			if (FindObjectOfType<AssetBundleManager>() == null)
			{
				return new AssetBundleLoadAssetOperation(assetBundleName, assetName, type, "AssetBundleManager is not initialized");
			}
			var operation = new AssetBundleLoadAssetOperation(assetBundleName, assetName, type);
			inProgress.Add(operation);
			return operation;
		}

		/// <summary>The bundle listed in the manifest, read from its folder (the engine keeps it loaded); null when unknown.</summary>
		public static AssetBundle GetLoadedAssetBundle(string assetBundleName)
		{
			if (AssetBundleNames == null || Array.IndexOf(AssetBundleNames, assetBundleName) < 0) return null;
			string folder = Path.Combine(BaseDownloadingURL ?? "", assetBundleName);
			return Directory.Exists(folder) ? AssetBundle.LoadFromFile(folder) : null;
		}

		protected virtual void Update()
		{
			for (int i = 0; i < inProgress.Count; )
			{
				if (inProgress[i].Update()) i++;
				else inProgress.RemoveAt(i);
			}
		}
	}
}
