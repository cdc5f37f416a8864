using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The table of 3D model infos, read in Awake from the company's "3DModelInfos" text resource:
/// one model a line, "Name,AssetBundleName,ARScale,Motion,Life" (a header line and lines starting
/// with '#' are skipped).
/// </summary>
public class Load3DModelInfosAsset : MonoBehaviour
{
	[System.Serializable]
	public class Info
	{
		public string Name;
		public string AssetBundleName;
		public float ARScale;
		/// <summary>
		/// An AnimatorFSM.MotionType name.
		/// </summary>
		public string Motion;
		public int Life;
	}

	#region Singleton instance
	public static Load3DModelInfosAsset Instance { get; private set; }
	#endregion

	#region Variables
	/// <summary>
	/// Keyed by model name, in file order.
	/// </summary>
	public Dictionary<string, Info> EntityDictionary { get; private set; } = new Dictionary<string, Info>();
	#endregion

	#region Awake(), OnDestroy()
	protected virtual void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
			Load(CompanyConfig.Company + "/3DModelInfos");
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
	}
	#endregion

	#region Load()
	private void Load(string path)
	{
		TextAsset textAsset = Resources.Load<TextAsset>(path);
		if (textAsset == null)
		{
			Debug.LogError("Load3DModelInfosAsset.Load(), missing:" + path);
			return;
		}

		foreach (string rawLine in textAsset.text.Split('\n'))
		{
			string line = rawLine.Trim();
			if (line.Length == 0 || line.StartsWith("#") || line.StartsWith("Name,"))
			{
				continue;
			}

			string[] cells = line.Split(',');
			Info info = new Info();
			info.Name = cells[0].Trim();
			info.AssetBundleName = cells[1].Trim();
			info.ARScale = float.Parse(cells[2], CultureInfo.InvariantCulture);
			info.Motion = cells[3].Trim();
			info.Life = int.Parse(cells[4], CultureInfo.InvariantCulture);
			EntityDictionary.Add(info.Name, info);
		}

		Debug.Log("Load3DModelInfosAsset.Load(), path:" + path + ", count:" + EntityDictionary.Count);
	}
	#endregion

	#region GetInfo(), GetRandomeInfo()
	/// <summary>
	/// A model's GameObject name may carry Unity's "(Clone)" suffix; it is stripped. Unknown names
	/// give null.
	/// </summary>
	public Info GetInfo(string name)
	{
		if (name.EndsWith("(Clone)"))
		{
			name = name.Substring(0, name.Length - "(Clone)".Length).TrimEnd();
		}

		Info info;
		if (!EntityDictionary.TryGetValue(name, out info))
		{
			Debug.LogError("Load3DModelInfosAsset.GetInfo(), unknown name:" + name);
		}
		return info;
	}

	public Info GetRandomeInfo()
	{
		List<Info> infos = new List<Info>(EntityDictionary.Values);
		return infos[Random.Range(0, infos.Count)];
	}
	#endregion
}
