/*
 * Relays Vuforia virtual-button events from the buttons under this object. Start registers with
 * every child VirtualButtonBehaviour, and OnDestroy unregisters from that same array. A press
 * swaps in the pressed material and broadcasts HandleVirtualButtonPressed; a release restores the
 * default material and starts a delayed release coroutine.
 */
using UnityEngine;
using Vuforia;
using _Platform;

public class VirtualButtonEventHandlerEx : VirtualButtonEventHandler {

  public VirtualButtonEventHandlerEx() {}

  protected override void Start() {
    // Buttons added after Start are not in this array, so they are neither registered nor
    // unregistered here.
    virtualButtonBehaviours = GetComponentsInChildren<VirtualButtonBehaviour>();
    for (int i=0; i<virtualButtonBehaviours.Length; ++i) {
      virtualButtonBehaviours[i].RegisterEventHandler(this);
    }
  }

  void OnDestroy() {
    for (int i=0; i<virtualButtonBehaviours.Length; ++i) {
      virtualButtonBehaviours[i].UnregisterEventHandler(this);
    }
  }

  public override void OnButtonPressed(Vuforia.VirtualButtonBehaviour vb) {
    Debug.LogWarning("VirtualButtonEventHandlerEx.OnButtonPressed(), " + vb.VirtualButtonName);

    SetVirtualButtonMaterial(m_VirtualButtonPressed);

    // This stops every coroutine on the component, so a release delay still pending from an
    // earlier release is dropped.
    StopAllCoroutines(); // cancel delay action
    BroadcastMessage("HandleVirtualButtonPressed", SendMessageOptions.DontRequireReceiver);
  }

  public override void OnButtonReleased(Vuforia.VirtualButtonBehaviour vb) {
    Debug.LogWarning("VirtualButtonEventHandlerEx.OnButtonReleased(), " + vb.VirtualButtonName);

    SetVirtualButtonMaterial(m_VirtualButtonDefault);

    // optional delay to allow the user to see that the button has been released
    StartCoroutine(DelayOnButtonReleasedEvent(m_ButtonReleaseTimeDelay, vb.VirtualButtonName));
  }
}
