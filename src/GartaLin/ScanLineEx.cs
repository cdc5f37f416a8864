/*
 * Extends the platform scan line with an optional button that opens the manual link. Awake turns
 * the button off for App_Raise_and_Catch. Start's coroutine waits for the UI manager and the
 * language singleton before creating and wiring the button. ShowScanLineEx then shows or hides the
 * button together with the scan line, while ShowScanLine ignores requests during gun mode.
 */
using UnityEngine;
using System.Collections;

namespace GartaLin
{
    using _Platform;

    public class ScanLineEx : _Platform.ScanLineEx
    {
        private UIButton uiButton;
        public bool EnableButton { get; set; }

        protected override void Awake()
        {
            base.Awake();

            if (GartaLinConfig.Product == GartaLinConfig._Product.App_Raise_and_Catch)
            {
                // Decided in Awake, but any change to EnableButton made before PostStart runs
                // still decides whether the button is created.
                EnableButton = false;
            }
            else
            {
                EnableButton = true;
            }
        }

        protected override void Start()
        {
            base.Start();

            StartCoroutine(PostStart());
        }

        private IEnumerator PostStart()
        {
            if (EnableButton)
            {
                while (UIManager.Instance == null)
                {
                    Debug.LogWarning(string.Empty);
                    yield return null;
                }

                uiButton = Instantiate(Resources.Load<GameObject>("GartaLin/GetRecognizableButton"),
                    UIManager.Instance.transform).GetComponent<UIButton>();
                // Created hidden; ShowScanLineEx makes it visible together with the scan line.
                uiButton.gameObject.SetActive(false);

                while (_Platform.ApplySystemLanguage.Instance == null)
                {
                    Debug.LogWarning(string.Empty);
                    yield return null;
                }
                ApplySystemLanguage.Instance.Apply(_Platform.XmlParser_Language._Phase.Done);

                uiButton.onClick.Add(new EventDelegate(OnClickGetRecognizableButton));
            }           
        }

        protected override void OnDestroy()
        {
            if (ScanLineEx.Instance != this)
            {
                return;
            }

            // Skipped when the UI manager is gone, because the button was parented under it.
            if (EnableButton && UIManager.Instance != null)
            {
                uiButton.onClick.Clear();
                Destroy(uiButton.gameObject);
            }
            
            base.OnDestroy();
        }

        public override void ShowScanLine(bool enable)
        {
            if (GunSwitchScript.Instance != null && GunSwitchScript.Instance.IsGunMode)
            {
                return;
            }

            ShowScanLineEx(enable);
        }

        /// <summary>
        /// Bypasses the gun-mode check in ShowScanLine; when EnableButton is true, uiButton must
        /// already have been created by PostStart.
        /// </summary>
        public void ShowScanLineEx(bool enable)
        {
            base.ShowScanLine(enable);

            if (EnableButton)
            {
                if (enable)
                {
                    uiButton.gameObject.SetActive(true);
                }
                else
                {
                    uiButton.gameObject.SetActive(false);
                }
            }
        }    

        private void OnClickGetRecognizableButton()
        {
            Debug.Log("ScanLineEx.OnClickGetRecognizableButton()");
            Application.OpenURL(GartaLinConfig.ManualURL);
        }
    }
}
