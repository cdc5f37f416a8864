/*
 * Loads the SplashUI prefab from Resources, swaps its SplashUIHandler for SplashUIHandlerEx a
 * frame later, and places it under UIManager at zero position and unit scale.
 */
using System.Collections;
using Vuforia;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using _Platform;

namespace GartaLin
{
	public class PrerequisteHandlerEx : _Platform.PrerequisteHandler
	{
		protected override IEnumerator ShowSplashUI () {
			var go = Instantiate(Resources.Load<GameObject>("SplashUI"));
			Destroy(go.GetComponent<SplashUIHandler>());
			yield return null;

			go.AddComponent<SplashUIHandlerEx>();
			go.transform.parent = UIManager.Instance.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
		}
	}
}
