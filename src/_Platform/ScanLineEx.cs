/*
 * Keeps one scene-wide scan line: the first instance registers itself as Instance, and
 * ShowScanLine turns its direct child named "Line" on or off.
 */
using UnityEngine;

namespace _Platform
{
	/// <summary>
	/// Scene singleton that shows the scanning line (its child "Line") while no target is tracked.
	/// </summary>
	public class ScanLineEx : MonoBehaviour
	{
		#region Singleton instance
		public static ScanLineEx Instance { get; protected set; }
		#endregion

		#region Variables
		private GameObject line;
		#endregion

		#region Awake(), Start(), OnDestroy()
		protected virtual void Awake()
		{
			if (Instance == null)
			{
				Debug.Log("ScanLineEx.Awake()");
				Instance = this;
			}
			else
			{
				Debug.LogError("");
				Destroy(this);
			}
		}

		protected virtual void Start()
		{
		}

		protected virtual void OnDestroy()
		{
			// A duplicate destroyed in Awake returns here, so the first instance stays registered.
			if (Instance != this)
			{
				return;
			}

			Instance = null;
		}
		#endregion

		#region ShowScanLine()
		public virtual void ShowScanLine(bool enable)
		{
			Debug.Log("ScanLineEx.ShowScanLine(), enable:" + enable);

			// The child is looked up on the first call and then cached. If it is missing, the call
			// logs an error and changes nothing, and the next call searches again.
			if (line == null)
			{
				Transform t = transform.Find("Line");
				if (t == null)
				{
					Debug.LogError("ScanLineEx.ShowScanLine(), no child Line");
					return;
				}
				line = t.gameObject;
			}
			line.SetActive(enable);
		}
		#endregion
	}
}
