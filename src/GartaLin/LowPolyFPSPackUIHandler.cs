/*
 * Singleton bridge between the gun-mode UI and the GunSwitchScript. Button callbacks forward fire,
 * reload and gun-change input to the GunSwitchScriptEx instance, and the reload button shows the
 * current gun's magazine count. The labels and the reload button are found by child name in Awake,
 * so those children must exist. The count is refreshed when this object is enabled and after each
 * gun change.
 */
using UnityEngine;

namespace GartaLin
{
    public class LowPolyFPSPackUIHandler : MonoBehaviour
    {
        public static LowPolyFPSPackUIHandler Instance { get; private set; }

        public UILabel LeftAmmoUILabel { get; private set; }

        private GameObject reloadButtonObj;
        public UILabel TotalAmmoUILabel { get; private set; }

        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;

                LeftAmmoUILabel = transform.Find("Label_LeftAmmo").GetComponent<UILabel>();
                reloadButtonObj = transform.Find("ButtonReload").gameObject;

                TotalAmmoUILabel = transform.Find("Label_TotalAmmo").GetComponent<UILabel>();
            }
            else
            {
                Debug.LogError(string.Empty);
                Destroy(this);               
            }              
        }

        void OnDestroy()
        {
            // Only the registered instance clears the static, so destroying a rejected duplicate
            // leaves the singleton in place.
            if (Instance != this)
            {
                return;
            }
            Instance = null;
        }

        void OnEnable()
        {
            SetMagaineCountUILabel();
        }

        private void SetMagaineCountUILabel()
        {
            if (GunSwitchScript.Instance != null && GunSwitchScript.Instance.currentGunObject != null)
            {
                Debug.Log(string.Empty + GunSwitchScript.Instance.currentGunObject.name);
                // The count comes from the first ArmControllerScriptEx under the current gun
                // object.
                var MagaineCount = GunSwitchScript.Instance.currentGunObject.GetComponentInChildren<ArmControllerScriptEx>().MagaineCount;
                // Positive shows the button with the count, zero hides it, and -1 shows it with an
                // empty label; any other negative value only logs. For example, a count of 3 shows
                // the button labelled "3".
                if (MagaineCount > 0)
                {
                    reloadButtonObj.SetActive(true);
                    reloadButtonObj.transform.Find("Label").GetComponent<UILabel>().text = string.Empty + MagaineCount;
                }
                else if (MagaineCount == 0)
                {
                    reloadButtonObj.SetActive(false);
                    reloadButtonObj.transform.Find("Label").GetComponent<UILabel>().text = string.Empty;
                }
                else if (MagaineCount == -1)
                {
                    reloadButtonObj.SetActive(true);
                    reloadButtonObj.transform.Find("Label").GetComponent<UILabel>().text = string.Empty;
                }
                else
                {
                    Debug.LogError(string.Empty);
                }
            }
        }           

        public void OnClickChangeGunButton(GameObject obj)
        {
            Debug.Log("LowPolyFPSPackUIHandler.OnClickChangeGunButton()");
            ((GunSwitchScriptEx)GunSwitchScript.Instance).OnClickChangeGunButton(obj);
            // Refreshed after the switch so the reload button reflects the newly selected gun.
            SetMagaineCountUILabel();
        }

        public void OnPressFireButton()
        {
            Debug.Log("LowPolyFPSPackUIHandler.OnPressFireButton()");
            ((GunSwitchScriptEx)GunSwitchScript.Instance).OnPressFireButton();
        }

        public void OnReleaseFireButton()
        {
            Debug.Log("LowPolyFPSPackUIHandler.OnReleaseFireButton()");
            ((GunSwitchScriptEx)GunSwitchScript.Instance).OnReleaseFireButton();
        }

        public void OnClickReloadButton(GameObject obj)
        {
            Debug.Log("LowPolyFPSPackUIHandler.OnClickReloadButton()");
            ((GunSwitchScriptEx)GunSwitchScript.Instance).OnClickReloadButton(obj);
        }
    }
}
