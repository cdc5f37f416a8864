/*
 * Builds Vuforia user-defined targets from the camera image and hands each new target to
 * BaseTargetsHandler. Frame-quality events color the build button and enable it only at high
 * quality; a build names the target after the template plus a counter. When the source arrives,
 * the dataset is deactivated and a coroutine runs a frame later. It evicts the oldest trackable if
 * the set is full, copies the image-target template, reports the removal and the copy to
 * BaseTargetsHandler, and creates the trackable. It then reactivates the dataset, restarts the
 * tracker with extended tracking on one target, and resumes scanning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using System.Linq;

namespace _Platform {
  public class UDTEventHandlerEx : UDTEventHandler {

    /// <summary>
    /// Must be assigned; Start and OnFrameQualityChanged use it directly.
    /// </summary>
    public Button button;

    public UDTEventHandlerEx() {}

    /// <summary>
    /// The button starts disabled until a HIGH quality frame is reported.
    /// </summary>
    protected override void Start() {
      if(button == null) Debug.LogError(string.Empty);
      button.interactable = false;
      m_TargetBuildingBehaviour = GetComponent<UserDefinedTargetBuildingBehaviour>();
      if (m_TargetBuildingBehaviour) {
        m_TargetBuildingBehaviour.RegisterEventHandler(this);
      } else {
        Debug.LogError(string.Empty);
      }
    }

    void OnDestroy() {
      m_TargetBuildingBehaviour.UnregisterEventHandler(this);
    }

    /// <summary>
    /// Stops extended tracking on every image target, then restarts it only on the trackable at
    /// LastTargetIndex in the state manager's order; nothing happens when the settings instance is
    /// missing or reports extended tracking off.
    /// </summary>
    protected override void StopExtendedTracking() {
      var isExtendedTrackingEnabled = UDTTrackableSettingsEx.Instance && UDTTrackableSettingsEx.Instance.IsExtendedTrackingEnabled();
      if (isExtendedTrackingEnabled) {
        var stateManager = TrackerManager.Instance.GetStateManager();
        var trackableBehaviours = stateManager.GetTrackableBehaviours();
        foreach (var trackableBehaviour in trackableBehaviours) {
          var imageTargetBehaviour = trackableBehaviour as ImageTargetBehaviour;
          if(imageTargetBehaviour != null) {
            imageTargetBehaviour.ImageTarget.StopExtendedTracking();
          }
        }

        // Restart Extended Tracking on just one target (last one)
        var trackableBehavioursList = trackableBehaviours.ToList<TrackableBehaviour>();
        var imageTargetBehaviourLast = trackableBehavioursList[LastTargetIndex] as ImageTargetBehaviour;
        if (imageTargetBehaviourLast != null && imageTargetBehaviourLast.ImageTarget.StartExtendedTracking()) {
          Debug.Log("Extended Tracking successfully enabled for " + imageTargetBehaviourLast.name);
        }
      }
    }

    /// <summary>
    /// NONE gives a gray disabled button, LOW and MEDIUM give a red disabled one, and HIGH gives a
    /// green enabled one; any other value only logs.
    /// </summary>
    public override void OnFrameQualityChanged(ImageTargetBuilder.FrameQuality frameQuality) {
      Debug.Log("Frame quality changed: " + frameQuality.ToString());
      m_FrameQuality = frameQuality;

      if (m_FrameQuality == ImageTargetBuilder.FrameQuality.FRAME_QUALITY_NONE) {
        button.GetComponent<Image>().color = Color.gray;
        button.interactable = false;
      } else if (m_FrameQuality == ImageTargetBuilder.FrameQuality.FRAME_QUALITY_LOW || m_FrameQuality == ImageTargetBuilder.FrameQuality.FRAME_QUALITY_MEDIUM) {
        Debug.LogWarning("Low camera image quality");
        button.GetComponent<Image>().color = Color.red;
        button.interactable = false;
      } else if (m_FrameQuality == ImageTargetBuilder.FrameQuality.FRAME_QUALITY_HIGH) {
        button.GetComponent<Image>().color = Color.green;
        button.interactable = true;
      } else {
        Debug.LogError(string.Empty);
      }
    }

    public void OnClickBuildNewTarget() {
      Debug.Log("UDTEventHandlerEx.OnClickBuildNewTarget()");
      BuildNewTarget();
    }

    public override void BuildNewTarget() {
      // MEDIUM is accepted here too, so a direct call can build while the button is still
      // disabled.
      if (m_FrameQuality == ImageTargetBuilder.FrameQuality.FRAME_QUALITY_MEDIUM || m_FrameQuality == ImageTargetBuilder.FrameQuality.FRAME_QUALITY_HIGH) {
        // With template name Card and counter 2 this gives Card-2; the counter only advances when
        // the source arrives.
        var trackableName = string.Format("{0}-{1}", ImageTargetTemplate.TrackableName, m_TargetCounter);
        m_TargetBuildingBehaviour.BuildNewTarget(trackableName, ImageTargetTemplate.GetSize().x);
      } else {
        Debug.Log("Cannot build new target, due to poor camera image quality");
      }
    }

    public override void OnNewTrackableSource(TrackableSource trackableSource) {
      Debug.LogWarning("UDTEventHandlerEx.OnNewTrackableSource()");
      // Example: a build named Card-0 arrives, the counter becomes 1 and the copy is named
      // UserDefinedTarget_1; the next build is named Card-1.
      m_TargetCounter++;

      // The dataset stays inactive while the coroutine removes and adds trackables, and is
      // reactivated after CreateTrackable.
      m_ObjectTracker.DeactivateDataSet(m_UDT_DataSet);

      // create new gameObject and image target for the new trackable
      StartCoroutine(PostOnNewTrackableSource(trackableSource));
    }

    IEnumerator PostOnNewTrackableSource(TrackableSource trackableSource) {
      yield return null;

      // destroy the oldest target if the dataset is full or the dataset 
      // already contains the maximum number of user-defined targets.
      if (m_UDT_DataSet.HasReachedTrackableLimit() || m_UDT_DataSet.GetTrackables().Count() >= MAX_TARGETS) {
        IEnumerable<Trackable> trackables = m_UDT_DataSet.GetTrackables();
        Trackable oldest = null;
        // The trackable with the lowest ID is the one evicted.
        foreach (Trackable trackable in trackables)
          if (oldest == null || trackable.ID < oldest.ID)
            oldest = trackable;

        if (oldest != null) {
          Debug.Log("Destroying oldest trackable in UDT dataset: " + oldest.Name);
          m_UDT_DataSet.Destroy(oldest, true);

          yield return null; // wait 1frame

          // BaseTargetsHandler is told with null after the eviction, and then with the new copy
          // below.
          yield return StartCoroutine(BaseTargetsHandler.Instance.UpdateUserDefinedTarget(null));
        }
      }

      // get predefined target behaviour
      var imageTargetCopy = Instantiate(ImageTargetTemplate, BaseTargetsHandler.Instance.transform);
      imageTargetCopy.gameObject.name = "UserDefinedTarget_" + m_TargetCounter;

      yield return null; // wait 1frame

      yield return StartCoroutine(BaseTargetsHandler.Instance.UpdateUserDefinedTarget(imageTargetCopy.gameObject));

      // trigger new target to be added to image tracker
      m_UDT_DataSet.CreateTrackable(trackableSource, imageTargetCopy.gameObject);

      // Start extended tracking on the newly defined target
      // First we need to re-enable dataset because creating a new trackable deactivated it
      m_ObjectTracker.ActivateDataSet(m_UDT_DataSet);
      StopExtendedTracking();

      // Because of a known bug in Vuforia v5.0.9 and v5.5.9, we need to restart
      // trackers in order to be able to use extended tracking with UDT trackables
      m_ObjectTracker.Stop();
      m_ObjectTracker.ResetExtendedTracking();
      m_ObjectTracker.Start();

      // Resumes scanning for the next target and hides the builder UI.
      m_TargetBuildingBehaviour.StartScanning();
      UDTEnabler.Instance.SetVisibleTargetBuilderUI(false);
    }
  }
}
