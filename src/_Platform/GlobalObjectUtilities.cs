/*
 * Bootstraps and owns the app's persistent manager objects. Instance creates a host GameObject on
 * first access when none exists. Awake keeps a single persistent copy, starts the platform
 * activity indicator, subscribes to scene loads and starts PostAwake. PostAwake builds the
 * managers in a fixed order and waits on each prerequisite: UI root and language parser, then
 * optional gestures, ads, remote settings, model infos, asset bundle initialisation with the
 * joystick canvas and player setup, and finally background music. While enabled it polls network
 * reachability. DisableUserInteraction keeps a nesting counter that switches gesture, joystick and
 * UI camera input off and back on.
 */
using Vuforia;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using AssetBundles;
using _UltimateJoystick;

namespace _Platform
{
	public class GlobalObjectUtilities : MonoBehaviour
	{
		#region Singleton instance
		/// <summary>
		/// Set by the first Awake, including the one that AddComponent runs inside the Instance
		/// getter, and cleared in OnDestroy.
		/// </summary>
		protected static GlobalObjectUtilities instance = null;
		/// <summary>
		/// Never returns null: reading it with no live instance creates a new host object, whose
		/// Awake then starts building every manager.
		/// </summary>
		public static GlobalObjectUtilities Instance
		{
			get 
			{
				if (instance == null)
				{
					GameObject container = new GameObject();
					container.name = "GlobalObjectUtilities_Platform";
					instance = container.AddComponent<GlobalObjectUtilities>();
				}
				return instance;
			}
		}
		#endregion
		
		#region Awake()
		protected virtual void Awake()
		{
			Debug.Log("_Platform.GlobalObjectUtilities.Awake()");

			// A second copy destroys its own GameObject and goes no further, so it neither sets up
			// the managers nor subscribes to scene loads.
			if (instance != null && instance != this)
			{
				Debug.LogError("");
				Destroy(gameObject);
				return;
			}
			else if (instance == null)
			{
				instance = this;
			}
			// Passing the component marks its GameObject, so every manager parented under it below
			// also survives scene loads.
			DontDestroyOnLoad(this);
			
			// Activity indicator, gear animation at State center..., I default use
			Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
			Handheld.StartActivityIndicator();

			StartCoroutine(PostAwake());

			// Delegate the callback, AddListener
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
		}

		protected virtual void Instantiate_UIRoot()
		{
			Debug.Log("_Platform.GlobalObjectUtilities.Instantiate_UIRoot()");

			if (XmlParser_Language.Instance == null)
			{
				GameObject go = new GameObject("Language_Platform");
				go.AddComponent<XmlParser_Language>();
				go.transform.parent = transform;
			}
			else
			{
				Debug.LogError("");
			}

			// An existing UIManager is moved under this object rather than duplicated, so it also
			// survives scene loads.
			if (UIManager.Instance == null)
			{
				GameObject go = Instantiate(Resources.Load<GameObject>("UI Root"));
				go.name = "UI Root_Platform";
				go.transform.parent = transform;
				go.transform.localPosition = new Vector3(10000, 10000, 10000);
			}
			else
			{
				Debug.LogWarning("");

				UIManager.Instance.transform.parent = transform;
			}
		}
			
		protected void Instantiate_IT_GestureEx()
		{
			Debug.Log("_Platform.GlobalObjectUtilities.Instantiate_IT_GestureEx()");

			if (IT_GestureEx.Instance == null)
			{
				GameObject go = Instantiate(Resources.Load<GameObject>("InputTouchesEx"), transform);
				go.name = "InputTouchesEx_Platform";
			}
			else
			{
				Debug.LogError("");
			}
		}

		protected void Instantiate_PlayerSetup()
		{
			Debug.Log("_Platform.GlobalObjectUtilities.Instantiate_PlayerSetup()");

			if (Controller3DExample.Instance == null)
			{
				// PlayerSetup is not parented here, so it needs its own DontDestroyOnLoad call.
				GameObject go = Instantiate(Resources.Load<GameObject>("PlayerSetup")); // PlayerSetup
				go.name = "PlayerSetup_Platform";
				DontDestroyOnLoad(go);
			}
			else
			{
				Debug.LogError("");
			}
		}

		protected void Instantiate_BGMManager()
		{
			Debug.Log("_Platform.GlobalObjectUtilities.Instantiate_BGMManager()");

			if (BGMManager.Instance == null)
			{
				GameObject go = new GameObject("BGM_Platform");
				go.AddComponent<BGMManager>();
				go.transform.parent = transform;
			}
			else
			{
				Debug.LogError("");
			}
		}

		protected void Instantiate_UnityAds()
		{
		Debug.Log("_Platform.GlobalObjectUtilities.Instantiate_UnityAds()");
		
		if (UnityAds.Instance == null)
		{
		GameObject go = new GameObject("UnityAds");
		go.AddComponent<UnityAds>();
		go.transform.parent = transform;
		}
		else
		{
		Debug.LogError("");
		}
		}
		
		protected virtual void Instantiate_RemoteSettings()
		{
			Debug.Log("_Platform.GlobalObjectUtilities.Instantiate_RemoteSettings()");

			if (RemoteSettingsHandler.Instance == null)
			{
				GameObject go = Instantiate(Resources.Load<GameObject>("_Platform/RemoteSettings"), transform);
				go.name = "RemoteSettings_Platform";
			}
			else
			{
				Debug.LogError("");
			}
		}

		protected virtual void Instantiate_3DModelInfos()
		{
			Debug.Log("_Platform.GlobalObjectUtilities.Instantiate_3DModelInfo()");

			if (Load3DModelInfosAsset.Instance == null)
			{
				GameObject go = new GameObject("3D Model Infos_Platform");
				go.AddComponent<Load3DModelInfosAsset>();
				go.transform.parent = transform;
			}
			else
			{
				Debug.LogError("");
			}
		}
		/// <summary>
		/// Each step waits on an earlier one, and the language parser wait needs the parser that
		/// Instantiate_UIRoot creates. The extra frame after RemoteSettings lets its PostAwake,
		/// which copies its URL into BaseConfig after one frame, run before
		/// BaseConfig.AssetBundleURL is read.
		/// </summary>
		protected virtual IEnumerator PostAwake()
		{
			// StartCoroutine runs up to the first yield at once, so this frame's delay lets Awake
			// finish its scene-load subscription before any manager is built.
			yield return null;

			Instantiate_UIRoot();

			#region GameObjects...
			// Nothing after this point is built until the parser created above reaches the Done
			// phase.
			while (XmlParser_Language.Instance.ParsingPhase < XmlParser_Language._Phase.Done)
			{
				yield return null;
			}
			if (BaseSettings.SupportARObserveMode)
			{
				Instantiate_IT_GestureEx();
			}

			Instantiate_UnityAds();
			
			Instantiate_RemoteSettings();
			while (RemoteSettingsHandler.Instance == null)
			{
				yield return null;
			}

			// postpone
			yield return null;

			Instantiate_3DModelInfos();

			// An empty remote value falls back to a built-in bundle location.
			if (string.IsNullOrEmpty(BaseConfig.AssetBundleURL))
			{
				Debug.LogWarning("========================================================");
				AssetBundleManagerEx.SetSourceAssetBundleURL("https://assetbundles.example/AssetBundles/v1.0/AssetBundles/");
			}
			else
			{
				AssetBundleManagerEx.SetSourceAssetBundleURL(BaseConfig.AssetBundleURL);
			}
			// A null operation skips all bundle-dependent setup and leaves IsInitialized false,
			// which PrerequisteHandler waits on; background music is still created.
			AssetBundleLoadManifestOperation request = AssetBundleManagerEx.Initialize(transform);
			if (request != null)
			{
				yield return StartCoroutine(request);

				// The joystick canvas and PlayerSetup are created only when no joystick exists
				// yet, and the canvas load is awaited before PlayerSetup is instantiated.
				if (_UltimateJoystick.UltimateJoystickEx.Instance == null)
				{
					yield return StartCoroutine(AssetBundleManagerEx.Instance.GetAssetAsync<GameObject>("base-common", "Ultimate UI Canvas", GetAssetAsyncDone));

					Instantiate_PlayerSetup();
				}

				// Done, AssetBundleManagerEx.Initialize(..)
				AssetBundleManagerEx.IsInitialized = true;
			}
			else
			{
				Debug.LogError("");
			}

			// Created after bundle initialisation has been attempted, because BGMManager may load
			// its clip from a bundle in Start.
			Instantiate_BGMManager();
			#endregion
		}
		/// <summary>
		/// A non-null error returns without a log. Only the joystick canvas name is handled: it is
		/// instantiated under this object and left inactive.
		/// </summary>
		protected virtual void GetAssetAsyncDone<T>(string error, T asset, string assetName)
		{
			Debug.Log("<color=magenta>GlobalObjectUtilities.GetAssetAsyncDone(), assetName:" + assetName + "</color>");

			if (error != null)
			{
				return;
			}

			if (assetName == "Ultimate UI Canvas")
			{
				GameObject go = Instantiate(asset as GameObject);
				go.name = assetName + "_Platform";
				go.transform.SetParent(transform);
				go.SetActive(false);
			}
			else
			{
				Debug.LogError("assetName:" + assetName);
			}
		}
		#endregion

		#region OnDestroy()
		/// <summary>
		/// A destroyed duplicate returns here, leaving the live instance's scene-load subscription
		/// in place.
		/// </summary>
		protected virtual void OnDestroy()
		{
			if (Instance != this)
			{
				return;
			}

			// Delegate the callback, RemoveListener
			UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnSceneLoaded;

			instance = null;
		}
		#endregion

		#region OnEnable(), OnDisable()
		protected virtual void OnEnable()
		{
			Debug.Log("_Platform.GlobalObjectUtilities.OnEnable()");

			// Restarted on every enable. OnDisable's StopAllCoroutines ends it along with any
			// other coroutine on this component, including PostAwake if it is still running.
			StartCoroutine(CheckInternetReachability());
		}

		private void OnDisable()
		{
			StopAllCoroutines();
		}
#endregion

		#region CheckInternetReachability()
		/// <summary>
		/// Polls only once the parser exists and has reached its Late phase. On the first
		/// unreachable result it shows an alert whose button quits the app, and then stops polling.
		/// </summary>
		protected IEnumerator CheckInternetReachability()
		{
			Debug.Log("_Platform.GlobalObjectUtilities.CheckInternetReachability()");
			while (XmlParser_Language.Instance == null)
			{
				yield return null;
			}
			while (XmlParser_Language.Instance.ParsingPhase < XmlParser_Language._Phase.Late)
			{
				yield return null;
			}

			while (true)
			{
				yield return new WaitForSeconds(1);

				// Check the status every 1 second
				if (Application.internetReachability == NetworkReachability.NotReachable)
				{
					CommonDlgHandler.Instance.ShowAlert(
						"Error", 
						"After an active network and try again.",
						QuitApplication,
						"Ok");

					break;
				}
			}
		}
#endregion

		#region QuitApplication(), IEPostQuitApplication()
		/// <summary>
		/// The result argument is ignored, so any call quits.
		/// </summary>
		public void QuitApplication(bool result = true)
		{
			Debug.LogWarning("_Platform.GlobalObjectUtilities.QuitApplication()");

			StartCoroutine(PostQuitApplication());
		}

		/// <summary>
		/// Static, but started through this component, so disabling the component within the half
		/// second cancels the quit.
		/// </summary>
		public static IEnumerator PostQuitApplication()
		{
			yield return new WaitForSeconds(0.5f);

			Application.Quit();
		}
#endregion

		#region OnSceneLoaded()
		/// <summary>
		/// Forwards each scene load to UIManager. The forward is deferred until a UIManager exists,
		/// because PostAwake builds the UI root asynchronously.
		/// </summary>
		protected virtual void OnSceneLoaded(Scene scene, LoadSceneMode mode)
		{
			Debug.LogWarning("_Platform.GlobalObjectUtilities.OnSceneLoaded(), scene:" + scene.name + ", mode:" + mode);

			StartCoroutine(PostOnSceneLoaded(scene, mode));
		}
		protected virtual IEnumerator PostOnSceneLoaded(Scene scene, LoadSceneMode mode)
		{
			Debug.Log("_Platform.GlobalObjectUtilities.PostOnSceneLoaded(), scene:" + scene);
			while (UIManager.Instance == null)
			{
				yield return null;
			}
			UIManager.Instance._OnSceneLoaded(scene, mode);
		}
		#endregion

		#region OnApplicationPause(), OnApplicationQuit()
		private void OnApplicationPause(bool pause)
		{
		}

		private void OnApplicationQuit()
		{
			Debug.LogWarning("GlobalObjectUtilities.OnApplicationQuit()");
		}
		#endregion

		#region DisableUserInteraction()
		[SerializeField]
		private int disabledCount_UserInteraction = 0;
		/// <summary>
		/// Gestures and joystick are re-enabled on every false call, but the UI camera only when
		/// the count returns to zero. For example, two true calls and one false call leave the
		/// count at 1 and the camera off.
		/// </summary>
		public void DisableUserInteraction(bool disable)
		{
			Debug.LogWarning("@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@:" + disable);

			if (!disable)
			{
				disabledCount_UserInteraction--;

				if (IT_Gesture.instance != null)
				{
					((IT_GestureEx)IT_Gesture.instance).SetDisable(false);
				}

				if (UltimateJoystickEx.Instance != null)
				{
					UltimateJoystickEx.Instance.SetDisable(false);
				}

				if (disabledCount_UserInteraction == 0)
				{
					disabledCount_UserInteraction = 0;
					UIManager.Instance._UICamera.enabled = true;
				}
				else if (disabledCount_UserInteraction < 0)
				{
					Debug.LogError("");
				}
			}
			else
			{
				disabledCount_UserInteraction++;

				if (IT_Gesture.instance != null)
				{
					((IT_GestureEx)IT_Gesture.instance).SetDisable(true);
				}	

				if (UltimateJoystickEx.Instance != null)
				{
					UltimateJoystickEx.Instance.SetDisable(true);
				}

				if (UIManager.Instance != null)
				{
					UIManager.Instance._UICamera.enabled = false;
				}
			}

			Debug.Log("GlobalObjectUtilities =>disabledCount_UserInteraction:" + disabledCount_UserInteraction);
		}
		#endregion
	}
}
