/*
 * Registers the first instance as Instance and starts PostAwake from Awake, an empty hook that
 * subclasses can override. SetVisibleTargetBuilderUI only logs in this class.
 */
using UnityEngine;
using System.Collections;

namespace _Platform
{
	/// <summary>
	/// Singleton holder of the user-defined-target builder UI; subclasses set it up in PostAwake.
	/// </summary>
	public class UDTEnabler : MonoBehaviour
	{
		#region Singleton instance
		public static UDTEnabler Instance { get; private set; }
		#endregion

		#region Awake(), OnDestroy()
		protected virtual void Awake()
		{
			if (Instance == null)
			{
				Debug.Log("UDTEnabler.Awake()");
				Instance = this;
				// Started as a coroutine, so an override can yield to wait frames; a duplicate
				// never starts it.
				StartCoroutine(PostAwake());
			}
			else
			{
				Debug.LogError("");
				Destroy(this);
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

		protected virtual IEnumerator PostAwake()
		{
			yield break;
		}
		#endregion

		#region SetVisibleTargetBuilderUI()
		public virtual void SetVisibleTargetBuilderUI(bool visible)
		{
			Debug.Log("UDTEnabler.SetVisibleTargetBuilderUI(), visible:" + visible);
		}
		#endregion
	}
}
