/*
 * Mirrors BGMManager's singleton and AudioSource setup for sound effects: the first instance
 * registers and finds or adds an AudioSource, and duplicates remove only their component. Play and
 * Stop are empty virtual hooks here.
 */
using UnityEngine;

namespace _Platform
{
	public class SFXManager : MonoBehaviour
	{
		/*
         Audio clips/files must have the <Load In Background> checked.
        Why? : Solve the modal problem!!
        */

		#region Singleton instance
		public static SFXManager Instance { get; private set; }
		#endregion

		#region Variables
		/// <summary>
		/// Set only on the registered instance; OnEnable and OnDisable switch it on and off
		/// together with this component.
		/// </summary>
		private AudioSource audioSource;
		public AudioClip audioClip;
		#endregion

		#region Awake(), OnDestroy()
		protected virtual void Awake()
		{
			if (Instance == null)
			{
				Debug.Log("SFXManager.Awake()");
				Instance = this;
				audioSource = GetComponent<AudioSource>();
				if (audioSource == null)
				{
					audioSource = this.gameObject.AddComponent<AudioSource>();
				}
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

		#region OnEnable(), OnDisable()
		private void OnEnable()
		{
			audioSource.enabled = true;
		}

		private void OnDisable()
		{
			audioSource.enabled = false;
		}
		#endregion

		#region Play(), Stop()
		public virtual void Play()
		{
		}

		public virtual void Stop()
		{
		}
		#endregion
	}
}
