/*
 * Drives a splash screen. Once the language parser reaches its late phase, it starts the white
 * background fade and replaces every child label's text with its translation. After a fixed delay,
 * and once parsing is fully done, it loads the next scene in build order and destroys its own
 * GameObject.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

namespace _Platform {
	public class SplashUIHandler : UIHandler {
		#region Protected Data Members
		protected TweenAlpha bgWhiteTweenAlpha;
		#endregion
		#region Public Data Members
		public float waitForSeconds = 3.0f;
		#endregion

		#region Public Methods
		public SplashUIHandler() {

		}
		#endregion

		#region Protected Methods
		protected override void Awake() {
			base.Awake();
			this.bgWhiteTweenAlpha = this.transform.Find("bg_white").GetComponent<TweenAlpha>();
			this.bgWhiteTweenAlpha.enabled = false;
			StartCoroutine(this.PostAwake());
		}

		protected virtual IEnumerator PostAwake() {
			// Waits one frame at a time. At the Late phase only early words are certain to be
			// loaded, and GetWord returns unknown keys unchanged.
			while (XmlParser_Language.Instance.ParsingPhase < XmlParser_Language._Phase.Late) {
				yield return null;
			}
			yield return null;
			this.bgWhiteTweenAlpha.enabled = true;

			UILabel[] labels = this.GetComponentsInChildren<UILabel>();
			for (int i=0; i<labels.Length; i++) {
				labels[i].text = XmlParser_Language.GetWord(labels[i].text);
			}
		}

		protected override void Start() {
			base.Start();
			StartCoroutine(this.PostStart());
		}

		protected virtual IEnumerator PostStart() {
			yield return new WaitForSeconds(this.waitForSeconds);
			while (XmlParser_Language.Instance.ParsingPhase < XmlParser_Language._Phase.Done) {
				yield return null;
			}

			Scene scene = SceneManager.GetActiveScene();
			// Loads the scene after this one in build settings, e.g. buildIndex 0 gives 1.
			int sceneBuildIndex = scene.buildIndex + 1;
			Debug.Log("sceneBuildIndex:"+sceneBuildIndex);

			SceneManager.LoadScene(sceneBuildIndex);
			GameObject.Destroy(this.gameObject);
		}

		protected override void Update () {
			base.Update();
		}
		#endregion
	}
}
