using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The image-target table of a product, shipped as "&lt;Product&gt;/&lt;Product&gt;".
/// </summary>
public class Entity_ImageTargets : ScriptableObject
{
	public List<Param> param = new List<Param>();

	[System.Serializable]
	public class Param
	{
		public string TrackableName;
		public string TargetName;
		public float ARScale;
		/// <summary>
		/// A VuforiaSDKHandler.TargetType name.
		/// </summary>
		public string TargetType;
	}
}
