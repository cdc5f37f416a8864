/*
 * Replaces the SFXManager component with SFXManagerEx in PostAwake. In PostStart it loads the
 * background clip from an asset bundle when none is assigned and playOnAwake is off.
 */
using System.Collections;
using UnityEngine;
using _Platform;

namespace GartaLin
{
	public class BGMManagerEx : _Platform.BGMManager
	{
		protected override IEnumerator PostAwake() {
			if(SFXManager.Instance != null) {
				var obj = SFXManager.Instance.gameObject;
				// Destroy takes effect only after the current frame's update, so the wait lets the
				// old component go before the new one is added.
				Destroy(SFXManager.Instance);
				yield return null;
				obj.AddComponent<SFXManagerEx>();
				obj.name = "SFX_Ex";
			} else {
				Debug.LogError(string.Empty);
			}

			yield return StartCoroutine (base.PostAwake());
		}

		protected override IEnumerator PostStart()
		{
			if (!playOnAwake) {
				if (audioClip == null) {
					// AsyncCount acts as a one-at-a-time gate: wait for zero, take the slot, then
					// release it on both the failure and the success path.
					while (AssetBundleManagerEx.AsyncCount != 0) {
						yield return null;
					}
					++AssetBundleManagerEx.AsyncCount;
					var request = AssetBundleManagerEx.LoadAssetAsync ("sound", "piano", typeof(AudioClip));
					if (request == null) {
						--AssetBundleManagerEx.AsyncCount;
						Debug.LogError ("Audio/Music/muse_picapica002");
						yield break;
					}

					yield return StartCoroutine (request);

					--AssetBundleManagerEx.AsyncCount;
					audioClip = request.GetAsset<AudioClip> ();
					if(audioClip == null) {
						Debug.LogError ("Audio/Music/muse_picapica002");
					}
				}
				this.audioSource.clip = audioClip;
			}
		}
	}
}
