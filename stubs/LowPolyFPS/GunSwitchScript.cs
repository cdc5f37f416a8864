// Stand-in for Low Poly FPS Pack (plain replacement so the project's code runs): GunSwitchScript.
using UnityEngine;
using UnityEngine.UI;

/// <summary>Holds the guns of the arms; exactly one is active. Number keys switch between them.</summary>
public class GunSwitchScript : MonoBehaviour
{
	public Transform[] guns;
	public int currentGun;
	public Transform currentGunObject;
	public Text gun1Text, gun2Text, gun3Text, gun4Text, gun5Text;

	static GunSwitchScript instance;
	// The arms start inactive (not yet awake), so they are looked up among inactive objects too.
	public static GunSwitchScript Instance
	{
		get
		{
			if (instance == null) instance = FindObjectOfType<GunSwitchScript>(true);
			return instance;
		}
	}

	bool isGunMode;
	public bool IsGunMode
	{
		get { return isGunMode; }
		set { isGunMode = value; SetGunMode(value); }
	}

	protected virtual void SetGunMode(bool gunMode) { gameObject.SetActive(gunMode); }

	protected virtual void Awake() { instance = this; }

	protected virtual void Start() { ChangeGun(currentGun); }

	protected virtual void Update()
	{
		ArmControllerScript arm = currentGunObject != null ? currentGunObject.GetComponentInChildren<ArmControllerScript>() : null;
		if (arm != null && arm.noSwitch) return;
		KeyCode[] keys = { KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5 };
		for (int i = 0; i < guns.Length && i < keys.Length; i++)
		{
			if (Input.GetKeyDown(keys[i])) ChangeGun(i);
		}
	}

	// Activates gun index only and marks it on the gun labels.
	void ChangeGun(int index)
	{
		Text[] texts = { gun1Text, gun2Text, gun3Text, gun4Text, gun5Text };
		for (int i = 0; i < guns.Length; i++)
		{
			guns[i].gameObject.SetActive(i == index);
			if (i < texts.Length && texts[i] != null) texts[i].text = (i == index ? "> " : "") + (i + 1) + " " + guns[i].name;
		}
		currentGun = index;
		currentGunObject = guns[index];
	}
}
