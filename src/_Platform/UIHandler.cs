/*
 * Base for UI handlers with overridable Unity messages; Start prepares a size-30 red GUIStyle for
 * subclasses that draw in OnGUI.
 */
using UnityEngine;

namespace _Platform {
	public class UIHandler : MonoBehaviour {
		protected GUIStyle guiStyle = new GUIStyle();

		protected virtual void Awake() {
		}

		protected virtual void OnDestroy() {
		}

		protected virtual void Start() {
			this.guiStyle.fontSize = 30;
			this.guiStyle.normal.textColor = Color.red;
		}


		protected virtual void Update() {
		}
		
		protected virtual void OnGUI() {
		}

	}
}
