/*
 * Prepares an impact effect: requires an AudioSource, optionally gives the bullet-hole sprite a
 * random uniform scale between the min and max sizes, and destroys its object when disabled.
 */
using System;
using UnityEngine;

namespace GartaLin
{
	public class ImpactScriptEx : ImpactScript
	{

		protected override void Awake () {
			audioSource = GetComponent<AudioSource>();
			if (audioSource == null) {
				Debug.LogError(string.Empty);
			}

			if(usesBulletHole) {
				// Random bullet hole size between min and max
				randomSize = UnityEngine.Random.Range(bulletHoleMinSize, bulletHoleMaxSize);
				bulletHoleSprite.transform.localScale = new Vector3(randomSize, randomSize, randomSize);
			}
		}

		private void OnDisable()
		{
			Destroy(gameObject);
		}
	}
}
