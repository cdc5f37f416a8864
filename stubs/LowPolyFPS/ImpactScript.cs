// Stand-in for Low Poly FPS Pack (plain replacement so the project's code runs): ImpactScript.
using UnityEngine;

/// <summary>A hit effect (impact, blood): sounds once, optionally sizes its bullet hole, then removes itself.</summary>
public class ImpactScript : MonoBehaviour
{
	public float despawnTimer = 2f;
	public bool usesBulletHole;
	public Transform bulletHoleSprite;
	public float bulletHoleMinSize = 0.8f, bulletHoleMaxSize = 1.2f;
	[HideInInspector] public float randomSize;
	protected AudioSource audioSource;

	protected virtual void Awake()
	{
		audioSource = GetComponent<AudioSource>();
		if (usesBulletHole)
		{
			randomSize = Random.Range(bulletHoleMinSize, bulletHoleMaxSize);
			bulletHoleSprite.localScale = new Vector3(randomSize, randomSize, randomSize);
		}
	}

	protected virtual void Start()
	{
		if (audioSource != null) audioSource.Play();
		Destroy(gameObject, despawnTimer);
	}
}
