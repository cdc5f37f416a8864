/*
 * Handles the menu's touch buttons and skips the base update while a common dialog is open. A
 * press records the ButtonIndex under the pointer. A release on that same button, after 0.1 s and
 * when not sliding, enlarges it, plays the click sound and loads a scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using _Platform;

namespace GartaLin
{
	public class MainMoverEx : _Platform.MainMoverEx
	{
		protected override void Update () {
			if (CommonDlgHandler.Instance != null && CommonDlgHandler.Instance.gameObject.activeInHierarchy) {
				return;
			}

			base.Update ();
		}

		//タッチ制御
		protected override IEnumerator touchManager () {
			if(Input.GetMouseButtonDown(0)) {
				ray=cam.ScreenPointToRay(Input.mousePosition);
				if(Physics.Raycast(ray, out hitInfo)){
					if(hitInfo.transform.gameObject.GetComponent<ButtonIndex>()){
						buttonIndex=hitInfo.transform.gameObject.GetComponent<ButtonIndex>().Index;
					}
				}
			}

			if(Input.GetMouseButtonUp(0)) {
				ray=cam.ScreenPointToRay(Input.mousePosition);
				if(Physics.Raycast(ray, out hitInfo)){
					ButtonIndex button=hitInfo.transform.gameObject.GetComponent<ButtonIndex>();
					if(button != null && button.Index==buttonIndex){
						yield return new WaitForSeconds(0.1f);
						if(!MainMover.sliding){
							// Button 0 loads EndlessJumperEx and button 1 loads GartaLin, after a
							// 6 to 6.6 scale bump that lasts 0.4 s. Other indices do nothing.
							switch(buttonIndex) {
							case 0:
								hitInfo.transform.gameObject.transform.localScale=new Vector3(6.6f,0.01f,6.6f);
								this.playSfx(clickSfx);
								yield return new WaitForSeconds(0.4f);
								firstTouchDelayFlag=false;
								hitInfo.transform.gameObject.transform.localScale=new Vector3(6f,0.01f,6f);

								SceneManager.LoadScene("EndlessJumperEx");
								break;
							case 1:
								hitInfo.transform.gameObject.transform.localScale=new Vector3(6.6f,0.01f,6.6f);
								this.playSfx(clickSfx);
								yield return new WaitForSeconds(0.4f);
								firstTouchDelayFlag=false;
								hitInfo.transform.gameObject.transform.localScale=new Vector3(6f,0.01f,6f);

								SceneManager.LoadScene("GartaLin");
								break;
							}
						}
					}
				}
				// Reset to -1 so that a release without a matching press on the same button
				// triggers nothing.
				buttonIndex=-1;
			}
		}
	}
}
