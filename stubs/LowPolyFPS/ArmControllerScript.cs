// Stand-in for Low Poly FPS Pack (plain replacement so the project's code runs): ArmControllerScript.
#pragma warning disable CS8981 // the pack's settings classes have lower-case names
using System;
using System.Collections;
using UnityEngine;

/// <summary>First-person arms holding one weapon: shooting, reloading and their animator states.</summary>
public class ArmControllerScript : MonoBehaviour
{
	[Serializable]
	public class meleeSettings { public bool isMeleeWeapon; }

	[Serializable]
	public class shootSettings
	{
		public int ammo;
		public bool automaticFire;
		public float fireRate;
		public float bulletDistance = 500f;
		public float bulletForce = 500f;
		public bool useShotgunSpread;
		public float spreadSize = 2f;
		public int pellets = 30;
		public bool projectileWeapon, grenadeLauncher, grenade, flamethrower, minigun;
		public Transform projectile, currentProjectile;
		public float reloadTime;
	}

	[Serializable]
	public class impactTags { public string impactTag = "Untagged"; }

	[Serializable]
	public class prefabs { public Transform casingPrefab, impactPrefab, grenadePrefab; }

	[Serializable]
	public class audioClips
	{
		public AudioSource mainAudioSource;
		public AudioClip shootSound, reloadSound;
	}

	[Serializable]
	public class spawnpoints
	{
		public Transform[] casingSpawnPoints;
		public Transform bulletSpawnPoint;
	}

	[Serializable]
	public class reloadSettings
	{
		public bool casingOnReload;
		public float casingDelay;
		public bool hasBulletInMag;
		public Transform[] bulletInMag;
		public float showBulletInMagDelay = 1f;
	}

	public meleeSettings MeleeSettings = new meleeSettings();
	public shootSettings ShootSettings = new shootSettings();
	public impactTags ImpactTags = new impactTags();
	public prefabs Prefabs = new prefabs();
	public audioClips AudioClips = new audioClips();
	public spawnpoints Spawnpoints = new spawnpoints();
	public reloadSettings ReloadSettings = new reloadSettings();
	public Light muzzleflashLight;
	public float grenadeSpawnDelay = 0.35f;

	[HideInInspector] public Animator anim;
	[HideInInspector] public int currentAmmo;
	[HideInInspector] public bool outOfAmmo, isReloading, isShooting, isAimShooting, isRunning, isJumping;
	[HideInInspector] public bool isGrenadeReloading, isMeleeAttacking, isDrawing, noSwitch;
	[HideInInspector] public int randomAttackAnim;
	[HideInInspector] public float lastFired;

	protected virtual void Awake()
	{
		anim = GetComponent<Animator>();
		currentAmmo = ShootSettings.ammo;
	}

	protected virtual void Update()
	{
		AnimationCheck();
		if (Input.GetKeyDown(KeyCode.R) && !isReloading) Reload();
		if (!outOfAmmo && !isReloading)
		{
			if (ShootSettings.automaticFire)
			{
				if (Input.GetMouseButton(0) && Time.time - lastFired > 1f / ShootSettings.fireRate)
				{
					Shoot();
					lastFired = Time.time;
				}
			}
			else if (Input.GetMouseButtonDown(0))
			{
				if (ShootSettings.grenadeLauncher) GrenadeLauncherShoot();
				else if (ShootSettings.projectileWeapon) StartCoroutine(ProjectileShoot());
				else if (ShootSettings.useShotgunSpread) ShotgunShoot();
				else Shoot();
			}
		}
		outOfAmmo = currentAmmo <= 0;
	}

	/// <summary>
	/// Reads the animator: reloading while the "Reload" state plays; when it ends the magazine is
	/// full again. A shot's state blocks nothing.
	/// </summary>
	protected void AnimationCheck()
	{
		AnimatorStateInfo state = anim.GetCurrentAnimatorStateInfo(0);
		bool reloading = state.IsName("Reload") && (state.loop || state.normalizedTime < 1f);
		if (isReloading && !reloading)
		{
			currentAmmo = ShootSettings.ammo;
			outOfAmmo = false;
			Debug.Log("ArmControllerScript.AnimationCheck(), reloaded, currentAmmo:" + currentAmmo);
		}
		isReloading = reloading;
	}

	void PlayClip(AudioClip clip)
	{
		if (AudioClips.mainAudioSource == null) return;
		AudioClips.mainAudioSource.clip = clip;
		AudioClips.mainAudioSource.Play();
	}

	void Fired()
	{
		anim.Play("Fire");
		currentAmmo--;
		PlayClip(AudioClips.shootSound);
		StartCoroutine(MuzzleFlash());
	}

	void Hit(Vector3 origin, Vector3 direction)
	{
		RaycastHit hit;
		if (!Physics.Raycast(origin, direction, out hit, ShootSettings.bulletDistance)) return;
		if (hit.rigidbody != null) hit.rigidbody.AddForce(direction * ShootSettings.bulletForce);
		if (Prefabs != null && Prefabs.impactPrefab != null && (ImpactTags == null || hit.transform.CompareTag(ImpactTags.impactTag)))
		{
			Instantiate(Prefabs.impactPrefab, hit.point, Quaternion.FromToRotation(Vector3.forward, hit.normal));
		}
	}

	protected virtual void Shoot()
	{
		Fired();
		if (!ReloadSettings.casingOnReload) StartCoroutine(CasingDelay());
		Hit(Spawnpoints.bulletSpawnPoint.position, Spawnpoints.bulletSpawnPoint.forward);
	}

	protected virtual void ShotgunShoot()
	{
		Fired();
		if (!ReloadSettings.casingOnReload) StartCoroutine(CasingDelay());
		for (int p = 0; p < ShootSettings.pellets; p++)
		{
			float r = UnityEngine.Random.Range(0f, ShootSettings.spreadSize);
			float a = UnityEngine.Random.Range(0f, Mathf.PI * 2f);
			Vector3 direction = Spawnpoints.bulletSpawnPoint.TransformDirection(new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), 15f).normalized);
			Hit(Spawnpoints.bulletSpawnPoint.position, direction);
		}
	}

	protected virtual IEnumerator ProjectileShoot()
	{
		Fired();
		Instantiate(ShootSettings.projectile, Spawnpoints.bulletSpawnPoint.position, Spawnpoints.bulletSpawnPoint.rotation);
		yield return new WaitForSeconds(ShootSettings.reloadTime);
		anim.Play("Reload");
		PlayClip(AudioClips.reloadSound);
	}

	protected void GrenadeLauncherShoot()
	{
		Fired();
		Instantiate(ShootSettings.projectile, Spawnpoints.bulletSpawnPoint.position, Spawnpoints.bulletSpawnPoint.rotation);
	}

	protected virtual IEnumerator CasingDelay()
	{
		yield return new WaitForSeconds(ReloadSettings.casingDelay);
		if (Prefabs == null || Prefabs.casingPrefab == null) yield break;
		foreach (Transform point in Spawnpoints.casingSpawnPoints)
		{
			Instantiate(Prefabs.casingPrefab, point.position, point.rotation);
		}
	}

	protected virtual void Reload()
	{
		anim.Play("Reload");
		PlayClip(AudioClips.reloadSound);
		if (ReloadSettings.casingOnReload) StartCoroutine(CasingDelay());
		if (outOfAmmo && ReloadSettings.hasBulletInMag)
		{
			foreach (Transform bullet in ReloadSettings.bulletInMag) bullet.GetComponent<MeshRenderer>().enabled = false;
			StartCoroutine(BulletInMagTimer());
		}
	}

	protected IEnumerator BulletInMagTimer()
	{
		yield return new WaitForSeconds(ReloadSettings.showBulletInMagDelay);
		foreach (Transform bullet in ReloadSettings.bulletInMag) bullet.GetComponent<MeshRenderer>().enabled = true;
	}

	protected IEnumerator MuzzleFlash()
	{
		if (muzzleflashLight == null) yield break;
		muzzleflashLight.enabled = true;
		yield return new WaitForSeconds(0.02f);
		muzzleflashLight.enabled = false;
	}

	protected IEnumerator GrenadeThrow()
	{
		yield return new WaitForSeconds(grenadeSpawnDelay);
		if (Prefabs != null && Prefabs.grenadePrefab != null)
		{
			Instantiate(Prefabs.grenadePrefab, Spawnpoints.bulletSpawnPoint.position, Spawnpoints.bulletSpawnPoint.rotation);
		}
	}

	// The grenade can be thrown again once its reload time has passed.
	protected IEnumerator HideGrenadeTimer()
	{
		yield return new WaitForSeconds(ShootSettings.reloadTime);
		isGrenadeReloading = false;
	}
}
