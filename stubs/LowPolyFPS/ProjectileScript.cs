// Stand-in for Low Poly FPS Pack (plain replacement so the project's code runs): ProjectileScript.
using UnityEngine;

/// <summary>A fired projectile: pushed forward at Start, explodes on its first collision.</summary>
public class ProjectileScript : MonoBehaviour
{
	public float force = 1000f;
	public float despawnTime = 10f;
	public Transform explosionMetalPrefab;
	public float radius = 5f;
	public float power = 500f;
	public bool isArrow;

	protected virtual void Start()
	{
		GetComponent<Rigidbody>().AddForce(transform.forward * force);
		// A projectile that never hits anything is removed after despawnTime.
		Destroy(gameObject, despawnTime);
	}

	protected virtual void OnCollisionEnter(Collision collision)
	{
		if (explosionMetalPrefab != null)
		{
			Instantiate(explosionMetalPrefab, collision.contacts[0].point, Quaternion.LookRotation(collision.contacts[0].normal));
		}
		foreach (Collider hit in Physics.OverlapSphere(transform.position, radius))
		{
			Rigidbody rb = hit.GetComponent<Rigidbody>();
			if (rb != null) rb.AddExplosionForce(power, transform.position, radius, 3f);
		}
		if (isArrow) GetComponent<Rigidbody>().isKinematic = true;
		else Destroy(gameObject);
	}
}
