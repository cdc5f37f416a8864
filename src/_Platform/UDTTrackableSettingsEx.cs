using UnityEngine;

namespace _Platform {
  /// <summary>
  /// Settings singleton; StopExtendedTracking in UDTEventHandlerEx reads it through Instance.
  /// </summary>
  public class UDTTrackableSettingsEx : TrackableSettings {

    public UDTTrackableSettingsEx() {}

    public static UDTTrackableSettingsEx Instance {
      get;
      private set;
    }

    void Awake() {
      Debug.Log("UDTTrackableSettingsEx.Awake(), gameObject:" + this.gameObject.name);

      // Singleton Constructor
      if (Instance == null) {
        Instance = this;
      } else {
        // Only one instance allowed
        Debug.LogError(string.Empty);
        // Only the component is destroyed, not its GameObject, and the first instance stays
        // registered.
        Destroy(this);
        return;
      }
    }

    void OnDestroy() {
      // check that Instance was set for THIS particular instance
      if (Instance != this) {
        // A rejected duplicate must not clear the instance that is still live.
        return;
      }

      Instance = null;
    }
  }
}
