/*
 * Drives one weapon arm. Awake builds the base class's ShootSettings, AudioClips and Spawnpoints
 * from the inspector groups that match _weaponType, and Update keeps outOfAmmo in step with
 * currentAmmo. GunSwitchScriptEx forwards fire and reload presses here. OnPressFireButton starts
 * or stops the Fire coroutine, which checks busy states and then calls Shoot, ShotgunShoot,
 * ProjectileShoot or GrenadeLauncherShoot. Shots are raycasts that push rigidbodies and call
 * ApplyDamange on the AnimatorFSM above the hit. MagaineCount is a per-weapon reload allowance
 * that is stored in PlayerPrefs and spent by Reload.
 */
using System;
using System.Collections;
using UnityEngine;
using Vuforia;

namespace GartaLin
{

	public class ArmControllerScriptEx : ArmControllerScript
	{

		//拡張
		public WeaponType _weaponType;

		[HeaderAttribute("Ammo")]
		public int ammo;
		public shootSettingsEx ShootSettingsEx;
		public bool automaticFire;
		public float fireRate;
		public shotgunShootSettings ShotgunShootSettings;
		public projectileWeaponSettings ProjectileWeaponSettings;
		public Transform casingPrefab;
		public Transform bloodPrefab;
		public Transform casingSpawnPoint;
		public Transform bulletSpawnPoint;
		public AudioClip shootSound;
		public AudioClip reloadSound;

		/// <summary>
		/// -1 means unlimited (Handgun only). 0 blocks Reload. A positive value is decremented and
		/// saved on each reload.
		/// </summary>
		public int MagaineCount { get; private set; }
		protected override void Awake () {
			Debug.Log("ArmControllerScriptEx.Awake(), _weaponType:" + _weaponType);

			// Every field is first reset to a neutral value, so only the group that matches
			// _weaponType below carries inspector data; for example, a Handgun keeps automaticFire
			// false and pellets 0.
			ShootSettings = new shootSettings();
			ShootSettings.ammo = ammo;

			MeleeSettings.isMeleeWeapon = false;

			ShootSettings.automaticFire = false;
			ShootSettings.fireRate = 0;

			ShootSettings.bulletDistance = 0;
			ShootSettings.bulletForce = 0;

			ShootSettings.useShotgunSpread = false;
			ShootSettings.spreadSize = 0;
			ShootSettings.pellets = 0;
			ShootSettings.projectileWeapon = false;
			ShootSettings.grenadeLauncher = false;
			ShootSettings.projectile = null;
			ShootSettings.currentProjectile = null;
			ShootSettings.reloadTime = 0;

			if (this._weaponType == WeaponType.Handgun || this._weaponType == WeaponType.Sniper) {
				//ShootSettings
				ShootSettings.bulletDistance = ShootSettingsEx.bulletDistance;
				ShootSettings.bulletForce = ShootSettingsEx.bulletForce;
			} else if (this._weaponType == WeaponType.Shotgun) {
				//ShootSettings
				ShootSettings.bulletDistance = ShootSettingsEx.bulletDistance;
				ShootSettings.bulletForce = ShootSettingsEx.bulletForce;
				ShootSettings.useShotgunSpread = ShotgunShootSettings.useShotgunSpread;
				ShootSettings.spreadSize = ShotgunShootSettings.spreadSize;
				ShootSettings.pellets = ShotgunShootSettings.pellets;
			} else if (this._weaponType == WeaponType.AssultRifle || this._weaponType == WeaponType.SMG || this._weaponType == WeaponType.MachineGun) {
				ShootSettings.automaticFire = automaticFire;
				ShootSettings.fireRate = fireRate;
				//ShootSettings
				ShootSettings.bulletDistance = ShootSettingsEx.bulletDistance;
				ShootSettings.bulletForce = ShootSettingsEx.bulletForce;
			} else if (this._weaponType == WeaponType.Bazooka) {
				ShootSettings.projectileWeapon = ProjectileWeaponSettings.projectileWeapon;
				ShootSettings.grenadeLauncher = ProjectileWeaponSettings.grenadeLauncher;
				ShootSettings.projectile = ProjectileWeaponSettings.projectile;
				ShootSettings.currentProjectile = ProjectileWeaponSettings.currentProjectile;
				ShootSettings.reloadTime = ProjectileWeaponSettings.reloadTime;
			} else {
				Debug.LogError(string.Empty);
			}

			ImpactTags = null;
			Prefabs = null;

			AudioClips = new audioClips();
			AudioClips.mainAudioSource = GetComponent<AudioSource>();
			AudioClips.shootSound = shootSound;
			AudioClips.reloadSound = reloadSound;

			Spawnpoints = new spawnpoints();
			Spawnpoints.casingSpawnPoints = new Transform[1];
			Spawnpoints.casingSpawnPoints [0] = casingSpawnPoint;
			Spawnpoints.bulletSpawnPoint = bulletSpawnPoint;

			noSwitch = false;

			// Called only after ShootSettings, AudioClips and Spawnpoints are filled, so
			// base.Awake sees the values built above.
			base.Awake();

			if (_weaponType == WeaponType.Handgun) {
				this.MagaineCount = -1; //unlimited
			} else {
				// The key comes from the GameObject name, so an object named Shotgun uses
				// PlayerPrefs_Shotgun. With no saved value the count starts at 3.
				this.MagaineCount = PlayerPrefs.GetInt("PlayerPrefs_" + this.gameObject.name, 3);
			}
		}

		private void OnEnable()
		{
			// Runs each time the weapon object is activated, for example by ChangeGunEx in
			// GunSwitchScriptEx.
			if (!MeleeSettings.isMeleeWeapon && !ShootSettings.grenade) {
				anim.SetBool("isAiming", true);
			}
		}

		protected override void Update ()
		{
			if(MeleeSettings.isMeleeWeapon) {
				randomAttackAnim = UnityEngine.Random.Range(1,4);
			}

			AnimationCheck ();

			if(Input.GetMouseButtonDown(0) && ShootSettings.grenade && !isGrenadeReloading){
				
				if(!isRunning && !isJumping) {

					isGrenadeReloading=true;

					anim.SetTrigger("Throw");

					StartCoroutine(GrenadeThrow());
					StartCoroutine(HideGrenadeTimer());
				}
			}

			// A negative currentAmmo leaves outOfAmmo unchanged. Fire repeats this check right
			// after each shot.
			if (currentAmmo == 0) {
				outOfAmmo = true;
			} else if (currentAmmo > 0) {
				outOfAmmo = false;
			}
		}
		/// <summary>
		/// Lowers ammo and spawns the projectile at once, then hides the loaded round
		/// (currentProjectile). After reloadTime seconds it plays the reload and shows the round
		/// again.
		/// </summary>
		protected override IEnumerator ProjectileShoot() {
			if (!anim.GetBool("isAiming")) {
				anim.Play ("Fire");
			} else {
				anim.SetTrigger ("Shoot");
			}

			currentAmmo--;
			AudioClips.mainAudioSource.clip = AudioClips.shootSound;
			AudioClips.mainAudioSource.Play ();
			StartCoroutine (MuzzleFlash ());
			Instantiate (ShootSettings.projectile, Spawnpoints.bulletSpawnPoint.transform.position, Spawnpoints.bulletSpawnPoint.transform.rotation);
			ShootSettings.currentProjectile.GetComponent<SkinnedMeshRenderer> ().enabled = false;
			yield return new WaitForSeconds (ShootSettings.reloadTime);
			anim.Play ("Reload");
			AudioClips.mainAudioSource.clip = AudioClips.reloadSound;
			AudioClips.mainAudioSource.Play ();
			ShootSettings.currentProjectile.GetComponent<SkinnedMeshRenderer> ().enabled = true;
		}

		/// <summary>
		/// Fires ShootSettings.pellets separate rays. Each ray aims at a random point on a disc of
		/// radius r (up to spreadSize) placed 15 units ahead, so with spreadSize 2 the widest
		/// pellet is about atan(2/15) ≈ 7.6° off the barrel. Each pellet that hits an AnimatorFSM
		/// deals bulletDamage, so 5 pellets on one target deal five times that.
		/// </summary>
		protected override void ShotgunShoot() {
			if (!anim.GetBool("isAiming")) {
				anim.Play ("Fire");
			} else {
				anim.SetTrigger ("Shoot");
			}

			currentAmmo--;
			AudioClips.mainAudioSource.clip = AudioClips.shootSound;
			AudioClips.mainAudioSource.Play ();
			if(!ReloadSettings.casingOnReload) {
				StartCoroutine (CasingDelay ());
			}
			StartCoroutine (MuzzleFlash ());
			for(int p = 0; p < ShootSettings.pellets; p++) {
				float r = UnityEngine.Random.Range(0f, ShootSettings.spreadSize);
				float a = UnityEngine.Random.Range(0f, Mathf.PI * 2);
				Vector3 spreadDirection = new Vector3 (r * Mathf.Cos (a), r * Mathf.Sin (a), 15);
				// Normalizing first gives every pellet direction unit length, so AddForce below
				// scales only by bulletForce.
				spreadDirection = transform.TransformDirection (spreadDirection.normalized);
				RaycastHit hit;
				if (Physics.Raycast (Spawnpoints.bulletSpawnPoint.transform.position, spreadDirection, out hit, ShootSettings.bulletDistance)) {

					if (hit.rigidbody != null) {
						hit.rigidbody.AddForce (spreadDirection * ShootSettings.bulletForce);
					}

					if(hit.transform.GetComponentInParent<AnimatorFSM>()) {
						
						Instantiate (bloodPrefab, hit.point, Quaternion.FromToRotation (Vector3.forward, hit.normal));

						hit.transform.GetComponentInParent<AnimatorFSM>().ApplyDamange(ShootSettingsEx.bulletDamage);
					}
				}
			}
		}

		/// <summary>
		/// Single hitscan shot from bulletSpawnPoint along its forward, up to bulletDistance. A hit
		/// rigidbody is pushed along the arm's own forward, and an AnimatorFSM in the hit's parents
		/// gets bulletDamage and a blood effect.
		/// </summary>
		protected override void Shoot() {
			Debug.Log("ArmControllerScriptEx.Shoot()");

			if(!anim.GetBool("isAiming")) {
				anim.Play ("Fire");
			} else {
				anim.SetTrigger ("Shoot");
			}

			currentAmmo--;
			AudioClips.mainAudioSource.clip = AudioClips.shootSound;
			AudioClips.mainAudioSource.Play ();
			if(!ReloadSettings.casingOnReload) {
				StartCoroutine (CasingDelay ());
			}
			StartCoroutine (MuzzleFlash ());
			RaycastHit hit;

			Ray ray = new Ray (transform.position, transform.forward);
			if (Physics.Raycast (Spawnpoints.bulletSpawnPoint.transform.position, Spawnpoints.bulletSpawnPoint.transform.forward, out hit, ShootSettings.bulletDistance)) {
				if (hit.rigidbody != null) {
					hit.rigidbody.AddForce (ray.direction * ShootSettings.bulletForce);
				}

				AnimatorFSM targetFSM = hit.transform.GetComponentInParent<AnimatorFSM>();
				if ( ! Equals(targetFSM, null)) {
					Transform blood = Instantiate (bloodPrefab, hit.point, Quaternion.FromToRotation (Vector3.forward, hit.normal));
					// Parenting keeps the blood effect attached while the target moves.
					blood.parent = targetFSM.transform;

					targetFSM.ApplyDamange(ShootSettingsEx.bulletDamage);
				}
			}
		}

		/// <summary>
		/// Spawns one casing per spawn point after casingDelay. Awake sets up exactly one point.
		/// </summary>
		protected override IEnumerator CasingDelay() {
			
			yield return new WaitForSeconds (ReloadSettings.casingDelay);
			for(int c = 0; c < Spawnpoints.casingSpawnPoints.Length; c++) {
				Instantiate (casingPrefab, Spawnpoints.casingSpawnPoints [c].transform.position, Spawnpoints.casingSpawnPoints [c].transform.rotation);
			}
		}

		#region Weapon UI

		/// <summary>
		/// Serializable so these groups show in the inspector; the defaults apply to new
		/// components, for example 30 pellets and a spread of 2.
		/// </summary>
		[Serializable]
		public class shotgunShootSettings
		{
			[HeaderAttribute("Shotgun Settings")]
			public bool useShotgunSpread;
			public float spreadSize = 2.0f;
			public int pellets = 30;
		}

		[Serializable]
		public class projectileWeaponSettings
		{
			[HeaderAttribute("Projectile Weapon Settings")]
			public bool projectileWeapon;
			public bool grenadeLauncher;
			public Transform projectile;
			public Transform currentProjectile;
			public float reloadTime;
		}

		/// <summary>
		/// Shoot and ShotgunShoot read bulletDamage directly, while Awake copies the other two
		/// fields into ShootSettings.
		/// </summary>
		[Serializable]
		public class shootSettingsEx
		{
			[HeaderAttribute("Bullet Settings")]
			public float bulletDistance = 500;
			public float bulletForce = 500;
			public int bulletDamage = 50;
		}

		/// <summary>
		/// Member names must match the UISprite names for the weapon icon, because
		/// GunSwitchScriptEx assigns _weaponType.ToString() as the sprite.
		/// </summary>
		public enum WeaponType
		{
			Handgun,
			Shotgun,
			AssultRifle,
			SMG,
			MachineGun,
			Sniper,
			Bazooka,
		}
		#endregion


		/// <summary>
		/// The string overload lets StopCoroutine("Fire") end a held automatic burst when the
		/// button is released.
		/// </summary>
		public void OnPressFireButton(bool pressed) {
			if (pressed) {
				StartCoroutine ("Fire");
			} else {
				StopCoroutine ("Fire");
			}
		}
		/// <summary>
		/// Any busy state (reloading, empty, shooting, aim-shooting, running, jumping) makes a
		/// press do nothing.
		/// </summary>
		private IEnumerator Fire() {
			if (isReloading) {
				Debug.LogWarning ("Ignore Fire for isReloading....");
				yield break;
			}

			if (outOfAmmo) {
				Debug.LogWarning ("Ignore Fire for outOfAmmo....");
				yield break;
			}

			if (isShooting) {
				Debug.LogWarning ("Ignore Fire for isShooting....");
				yield break;
			}

			if (isAimShooting) {
				Debug.LogWarning ("Ignore Fire for isAimShooting....");
				yield break;
			}

			if (isRunning){
				Debug.LogWarning ("Ignore Fire for isRunning....");
				yield break;
			}

			if (isJumping) {
				Debug.LogWarning ("Ignore Fire for isJumping....");
				yield break;
			}

			// On semi-automatic weapons the body runs once, because keepFiring becomes false on
			// the first pass. On automatic weapons it loops once per frame until the release stops
			// the coroutine or ammo reaches zero.
			bool keepFiring = true;
			while (keepFiring) {

				keepFiring = ShootSettings.automaticFire;
				if(!ShootSettings.automaticFire) {
					if(ShootSettings.useShotgunSpread) {
						ShotgunShoot();
					}
					if(!ShootSettings.projectileWeapon && !ShootSettings.useShotgunSpread && !MeleeSettings.isMeleeWeapon && !ShootSettings.grenade && !ShootSettings.grenadeLauncher & !ShootSettings.flamethrower && !ShootSettings.minigun) {
						Shoot ();
					}
					else if(ShootSettings.projectileWeapon) {
						StartCoroutine(ProjectileShoot());
					}

					if (MeleeSettings.isMeleeWeapon) {

						if (randomAttackAnim == 1 && !isMeleeAttacking && !isDrawing) {
							anim.SetTrigger ("Attack 1");
							AudioClips.mainAudioSource.Play ();
						}
						if (randomAttackAnim == 2 && !isMeleeAttacking && !isDrawing) {
							anim.SetTrigger ("Attack 2");
							AudioClips.mainAudioSource.Play ();
						}
						if (randomAttackAnim == 3 && !isMeleeAttacking && !isDrawing) {
							anim.SetTrigger ("Attack 3");
							AudioClips.mainAudioSource.Play();
						}

					}
				}

				if(ShootSettings.grenadeLauncher) {
					GrenadeLauncherShoot();
				}
				if(ShootSettings.flamethrower) {
					Debug.LogError("Not Implemented yet!!!");
				}
				// Rate gate: with fireRate 10 a shot needs more than 0.1 s since lastFired, so at
				// 60 fps about every seventh frame fires.
				if(ShootSettings.automaticFire && (Time.time - lastFired > 1 / ShootSettings.fireRate)) {
					Shoot ();
					lastFired = Time.time;
				}

				if(ShootSettings.minigun) {
					Debug.LogError("Not Implemented yet!!!");
				}

				if (currentAmmo == 0) {
					outOfAmmo = true;
					yield break;
				} else if (currentAmmo > 0) {
					outOfAmmo = false;
				}
				Debug.Log("outOfAmmo:" + outOfAmmo);

				yield return null;
			}
		}

		/// <summary>
		/// Spends an allowance before animating: 3 becomes 2 and is saved, -1 reloads without
		/// counting, and 0 returns without reloading.
		/// </summary>
		protected override void Reload() {
			Debug.Log("Reload()");

			if (MagaineCount > 0) {
				MagaineCount--;
				PlayerPrefs.SetInt("PlayerPrefs_" + this.gameObject.name, MagaineCount);
			} else if (MagaineCount == -1) {
			} else {
				return;
			}

			anim.Play ("Reload");
			AudioClips.mainAudioSource.clip = AudioClips.reloadSound;
			AudioClips.mainAudioSource.Play ();
			if(ReloadSettings.casingOnReload) {
				StartCoroutine (CasingDelay ());
			}
			// Rounds drawn in the magazine are hidden only when reloading from empty.
			if(outOfAmmo && ReloadSettings.hasBulletInMag) {
				for(int c = 0; c < ReloadSettings.bulletInMag.Length; c++) {
					ReloadSettings.bulletInMag [c].GetComponent<MeshRenderer> ().enabled = false;
				}
				StartCoroutine (BulletInMagTimer());
			}
		}

		/// <summary>
		/// Reload is skipped for projectile, melee, grenade and minigun weapons or while reloading,
		/// but the label always refreshes afterwards. It shows the count left after this press and
		/// hides the button at 0.
		/// </summary>
		public void OnClickReloadButton(GameObject obj) {
			if (!isReloading && !ShootSettings.projectileWeapon && !MeleeSettings.isMeleeWeapon && !ShootSettings.grenade && !ShootSettings.minigun) {
				Reload ();
			}

			if (MagaineCount > 0) {
				obj.transform.Find("Label").GetComponent<UILabel>().text = string.Empty + MagaineCount;
				obj.SetActive(true);
			} else if (MagaineCount == -1) {
				obj.transform.Find("Label").GetComponent<UILabel>().text = string.Empty;
				obj.SetActive(true);
			} else {
				obj.transform.Find("Label").GetComponent<UILabel>().text = string.Empty;
				obj.SetActive(false);
			}
		}
	}
}
