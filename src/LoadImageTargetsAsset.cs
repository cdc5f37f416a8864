/*
 * A singleton component holding the image-target rows, each wrapped in an _Entity. Awake calls the
 * virtual Load and logs the entity count. The base Load only installs an empty list, so the rows
 * come from an override. A second instance removes its own component and keeps the first as
 * Instance.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the rows of the image-target table, one entity per row; the client subclass loads the
/// product's table.
/// </summary>
public class LoadImageTargetsAsset : MonoBehaviour
{
	public class _Entity
	{
		public Entity_ImageTargets.Param param;

		public _Entity(Entity_ImageTargets.Param param)
		{
			this.param = param;
		}
	}

	#region Singleton instance
	public static LoadImageTargetsAsset Instance { get; private set; }
	#endregion

	#region Variables
	public Entity_ImageTargets entity_ImageTargets = null;
	protected List<_Entity> entityList = new List<_Entity>();
	/// <summary>
	/// This returns the live list, not a copy.
	/// </summary>
	public List<_Entity> EntityList { get { return entityList; } }
	#endregion

	#region Awake(), OnDestroy()
	protected virtual void Awake()
	{
		if (Instance == null)
		{
			Debug.Log("LoadImageTargetsAsset.Awake()");
			Instance = this;
			Load();
			Debug.Log("LoadImageTargetsAsset.Awake(), entities:" + entityList.Count);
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
	public virtual void Load()
	{
		// A new list replaces the old one instead of clearing it, so a list fetched earlier
		// through EntityList keeps its old contents.
		entityList = new List<_Entity>();
	}
	#endregion
}
