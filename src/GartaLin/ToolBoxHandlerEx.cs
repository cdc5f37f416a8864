/*
 * Customises the AR toolbox: the home button becomes a back button and the gun-mode toggle is
 * shown. Each toggle handler runs the base logic, applies its effect to the matching singleton,
 * and then calls DoShow(false). While the view-mode or gun-mode toggle is on, it hides the other
 * one, and the grid is asked to reposition. What the home button does depends on how many scenes
 * are in the build.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

namespace GartaLin
{
    using _Platform;

    public class ToolBoxHandlerEx : ToolBoxHandler
    {
        protected override void Awake()
        {
            Debug.LogWarning("ToolBoxHandlerEx.Awake()");

            base.Awake();

            UISprite spr = homeUIButton.transform.Find("UISprite").GetComponent<UISprite>();
            spr.spriteName = "back";
            spr.color = Color.white;

            gunModeUIToggle.gameObject.SetActive(true);
        }

        private void OnClickExitDialogButton(bool result)
        {
            Debug.Log("ToolBoxHandlerEx.OnClickExitDialogButton(), result:" + result);

            if (result)
            {
                GlobalObjectUtilities.Instance.QuitApplication(true);
            }
        }

        protected override void OnClickHomeButton()
        {
            Debug.Log("ToolBoxHandlerEx.OnClickHomeButton(), sceneCountInBuildSettings:"
                + SceneManager.sceneCountInBuildSettings);

            // With two scenes it asks to exit, with four it returns to MainMenu after a delay, and
            // any other count only logs. The confirm dialog opens only when it is not already
            // active, so repeated taps don't reopen it.
            if (SceneManager.sceneCountInBuildSettings == 2)
            {
                if (CommonDlgHandler.Instance != null && !CommonDlgHandler.Instance.gameObject.activeSelf)
                {
                    CommonDlgHandler.Instance.ShowConfirm("Exit", "Do you want to exit the program?",
                             OnClickExitDialogButton, "Yes", "No");

                    DoShow(false);
                }
            }
            else if (SceneManager.sceneCountInBuildSettings == 4)
            {
                StartCoroutine(PostOnClickHomeButton());
            }
            else
            {
                Debug.LogError(string.Empty);
            }
        }

        private IEnumerator PostOnClickHomeButton()
        {
            // The scene count is checked again after the half-second wait, before MainMenu is
            // loaded.
            yield return new WaitForSeconds(0.5f);

            if (SceneManager.sceneCountInBuildSettings == 4)
            {
                SceneManager.LoadScene("MainMenu");
            }
            else
            {
                Debug.LogError(string.Empty);
            }
        }

        protected override void OnValueChangeUDTToggle()
        {
            bool state = udtUIToggle.value;
            Debug.Log("ToolBoxHandlerEx.OnValueChangeUDTToggle(), state:" + state);

            base.OnValueChangeUDTToggle();

            // UDTEnablerEx.SetVisibleTargetBuilderUI writes the same value back to this toggle,
            // but only when the visibility actually changes, so this call does not loop.
            UDTEnabler.Instance.SetVisibleTargetBuilderUI(state);

            DoShow(false);
        }

        protected override void OnValueChangeViewModeToggle()
        {
            bool state = viewModeUIToggle.value;
            Debug.Log("ToolBoxHandlerEx.OnValueChangeViewModeToggle(), state:" + state);

            base.OnValueChangeViewModeToggle();

            if (ARObserveHandler.Instance == null)
            {
                Debug.LogError(string.Empty);
                return;
            }
            ARObserveHandler.Instance.IsObserveMode = state;

            // The gun toggle is shown or hidden only when a gun switch exists.
            if (GunSwitchScript.Instance != null)
            {
                gunModeUIToggle.gameObject.SetActive(!state);
            }

            // The grid is repositioned because a toggle may have been shown or hidden.
            uiGrid.repositionNow = true;

            DoShow(false);
        }

        protected override void OnValueChangeGunModeToggle()
        {
            // Without a GunSwitchScript the toggle change is ignored entirely, base handling
            // included.
            if (GunSwitchScript.Instance == null)
            {
                return;
            }

            base.OnValueChangeGunModeToggle();

            bool state = gunModeUIToggle.value;
            GunSwitchScript.Instance.IsGunMode = state;

            viewModeUIToggle.gameObject.SetActive(!state);

            uiGrid.repositionNow = true;

            DoShow(false);
        }

        protected override void OnValueChangeFlashToggle()
        {
            base.OnValueChangeFlashToggle();

            DoShow(false);
        }

        protected override void OnValueChangeBGMToggle()
        {
            bool state = bgmUIToggle.value;
            Debug.Log("ToolBoxHandler.OnValueChangeBGMToggle(), state:" + state);

            if (state)
            {
                // The sprite follows the state: music_on while playing and music_off when stopped.
                bgmUIToggle.transform.Find("UISprite").GetComponent<UISprite>().spriteName = "music_on";
                BGMManager.Instance.Play();
            }
            else
            {
                bgmUIToggle.transform.Find("UISprite").GetComponent<UISprite>().spriteName = "music_off";
                BGMManager.Instance.Stop();
            }

            DoShow(false);
        }
    }
}
