/*
 * Keeps one background-music player alive. The first instance claims the static Instance, makes
 * sure an SFXManager child exists, and finds or adds an AudioSource set up from playOnAwake and
 * loop. With playOnAwake on, the inspector clip plays during Awake. Otherwise PostStart, started
 * from Start, plays it. If no clip was assigned, PostStart first waits for the shared
 * AssetBundleManagerEx.AsyncCount gate to reach zero, holds the gate while it loads the clip from
 * a bundle, then releases it. Play and Stop use the AudioSource that Awake sets up.
 */
using UnityEngine;
using System.Collections;
using AssetBundles;

namespace _Platform
{
	// Audio clips/files must have the <Load In Background> checked to solve the modal problem!!
	public class BGMManager : MonoBehaviour
	{
		#region Singleton instance
		/// <summary>
		/// Set only by the first Awake and cleared only by that same instance's OnDestroy; a later
		/// copy never replaces it.
		/// </summary>
		public static BGMManager Instance { get; private set; }
		#endregion

		#region Variables
		/// <summary>
		/// Assigned only in the surviving instance's Awake; OnEnable, OnDisable, Play and Stop all
		/// dereference it.
		/// </summary>
		protected AudioSource audioSource;
		/// <summary>
		/// The clip that Play always puts back on the AudioSource; if it is still null with
		/// playOnAwake off, PostStart fills it from the sound bundle.
		/// </summary>
		public AudioClip audioClip;
		public bool playOnAwake = false;
		public bool loop = true;
		#endregion

		#region Instantiate
		/// <summary>
		/// Creates the SFX player as a child only when none exists, so destroying this object also
		/// destroys that child.
		/// </summary>
		protected void Instantiate_SFXManager()
		{
			if (SFXManager.Instance == null)
			{
				GameObject go = new GameObject("SFX_Platform");
				go.AddComponent<SFXManager>();
				go.transform.parent = transform;
			}
		}
		#endregion

		#region Awake()
		protected virtual void Awake()
		{
			Debug.LogWarning("_Platform.BGMManager.Awake()");

			if (Instance == null)
			{
				Instance = this;

				Instantiate_SFXManager();

				audioSource = GetComponent<AudioSource>();
				if (audioSource == null)
				{
					audioSource = this.gameObject.AddComponent<AudioSource>();
				}
				audioSource.playOnAwake = playOnAwake;
				audioSource.loop = loop;

				if (playOnAwake == true)
				{
					// This could be useful...
					if (audioClip == null)
					{
						Debug.LogError("");
					}

					audioSource.clip = audioClip;
					Play();
				}

				StartCoroutine(PostAwake());
			}
			else
			{
				Debug.LogError("");
				// Only the duplicate component is removed, not its GameObject; disabled first so its
				// OnEnable does not run without an AudioSource.
				this.enabled = false;
				Destroy(this);

				return;
			}
		}

		/// <summary>
		/// Waits one frame and does nothing else; subclasses can override it.
		/// </summary>
		protected virtual IEnumerator PostAwake()
		{
			yield return null;
		}
		#endregion

		#region OnEnable(), OnDisable()
		private void OnEnable()
		{
			Debug.LogWarning("_Platform.BGMManager.OnEnable()");

			audioSource.enabled = true;
		}

		private void OnDisable()
		{
			audioSource.enabled = false;
		}
		#endregion

		#region OnDestroy()
		protected virtual void OnDestroy()
		{
			Debug.LogWarning("_Platform.BGMManager.OnDestroy()");

			// This is important, do not remove
			if (Instance != this)
			{
				return;
			}

			// Removing the source and clearing Instance lets a later BGMManager register.
			if (audioSource != null)
			{
				Destroy(audioSource);
			}

			Instance = null;
		}
		#endregion OnDestroy()

		#region Start()
		protected virtual void Start()
		{
			Debug.LogWarning("_Platform.BGMManager.Start()");

			StartCoroutine(PostStart());
		}

		protected virtual IEnumerator PostStart()
		{
			if (playOnAwake == false)
			{
				if (audioClip == null)
				{
					// This one-at-a-time handshake holds only among loaders that wait for zero,
					// increment, and decrement when done.
					while (AssetBundleManagerEx.AsyncCount != 0)
					{
						yield return null;
					}
					AssetBundleManagerEx.AsyncCount++;
					AssetBundleLoadAssetOperation request = AssetBundleManagerEx.LoadAssetAsync("sound", "piano", typeof(AudioClip));
					if (request == null)
					{
						Debug.LogError("");
						// Released on this early exit too, so other waiters on it proceed.
						AssetBundleManagerEx.AsyncCount--;
						yield break;
					}
					yield return StartCoroutine(request);
					AssetBundleManagerEx.AsyncCount--;

					audioClip = request.GetAsset<AudioClip>();

					if (audioClip == null)
					{
						Debug.LogError("");
					}
				}

				audioSource.clip = audioClip;
				Play();
			}
		}
		#endregion

		#region Play(), Stop()
		public virtual void Play()
		{
			Debug.Log("_Platform.BGMManager.Play()");

			if (Debug.isDebugBuild == true)
			{
				if (audioSource.enabled == false)
				{
					Debug.LogError("");
				}
			}

			// Stopping a playing source first means every call restarts the clip from the
			// beginning.
			if (audioSource.isPlaying)
			{
				audioSource.Stop();
			}

			// I combine the UIPlaySounds.cs and Clip, so set the Clip again if necessary.
			if (Debug.isDebugBuild)
			{
				if (audioSource.clip == null)
				{
					Debug.LogError("");
				}
			}
			// Whatever clip another caller left on the shared source is replaced, so Play always
			// plays audioClip.
			if (audioSource.clip != audioClip)
			{
				audioSource.clip = audioClip;
			}

			audioSource.Play();
		}

		public virtual void Stop()
		{
			if (Debug.isDebugBuild)
			{
				if (audioSource.clip == null)
				{
					Debug.LogError("");
				}
			}

			// Stopping an idle source only logs a warning; nothing else changes.
			if (audioSource.isPlaying)
			{
				audioSource.Stop();
			}
			else
			{
				Debug.LogWarning("_Platform.BGMManager.Stop(), Already AudioSource stopped!!!");
			}
		}
		#endregion
	}
}
