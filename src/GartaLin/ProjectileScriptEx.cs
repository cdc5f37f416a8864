using System.Collections.Generic;
using UnityEngine;

namespace GartaLin
{
	public class ProjectileScriptEx : ProjectileScript
	{

		public int bulletDamage = 1000;

		/// <summary>
		/// A direct hit on a target deals bulletDamage, and the blast loop may deal it again, once, to
		/// the same target if it lies in the radius.
		/// </summary>
		protected override void OnCollisionEnter(Collision collision) {
			AnimatorFSM targetFSM = collision.gameObject.GetComponentInParent<AnimatorFSM>();
			if (targetFSM != null) {
				Instantiate(explosionMetalPrefab, collision.contacts[0].point, Quaternion.LookRotation(collision.contacts[0].normal));
				targetFSM.ApplyDamange(bulletDamage);
			}

			// Explosion
			Vector3 explosionPos = transform.position;
			Collider[] colliders = Physics.OverlapSphere(explosionPos, radius);
			// A model with several colliders in the radius is hurt once.
			var blasted = new HashSet<AnimatorFSM>();
			foreach (Collider hit in colliders) {
				
				Rigidbody rb = hit.GetComponent<Rigidbody>();
				if (rb != null) {
					// The 3.0 upward modifier lifts bodies as they are pushed away.
					rb.AddExplosionForce (power, explosionPos, radius, 3.0f);
				}

				targetFSM = hit.gameObject.GetComponentInParent<AnimatorFSM>();
				if (targetFSM != null && blasted.Add(targetFSM)) {
					targetFSM.ApplyDamange(bulletDamage);
				}
			}

			// Arrows stay and stick by turning kinematic; other projectiles are removed on impact.
			if (!isArrow) {
				Destroy(gameObject);
			} else {
				GetComponent<Rigidbody>().isKinematic = true;
			}
		}
	}
}
