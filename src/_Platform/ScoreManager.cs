/*
 * Only a singleton slot: the first ScoreManager registers as Instance, later ones remove their own
 * component, and only the registered one clears the slot when destroyed.
 */
using UnityEngine;

namespace _Platform
{
	public class ScoreManager : MonoBehaviour
	{
		#region Singleton instance
		public static ScoreManager Instance { get; private set; }
		#endregion

		#region Awake(), OnDestroy()
		protected virtual void Awake()
		{
			if (Instance == null)
			{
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
		}
		#endregion
	}
}
