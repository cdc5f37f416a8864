using UnityEngine;
using Vuforia;
using _Platform;

/// <summary>
/// Added to each trackable by the targets handler: keeps VuforiaSDKHandler.TrackingObjList up to
/// date first and then reports found and lost to BaseTargetsHandler.
/// </summary>
public class DefaultTrackableEventHandlerEx : MonoBehaviour, ITrackableEventHandler
{
	#region Variables
	protected TrackableBehaviour mTrackableBehaviour;
	#endregion

	#region Awake(), OnDestroy()
	/// <summary>
	/// Registers at once, so a target turned on and found within the same frame is not missed.
	/// </summary>
	protected virtual void Awake()
	{
		mTrackableBehaviour = GetComponent<TrackableBehaviour>();
		if (mTrackableBehaviour != null)
		{
			mTrackableBehaviour.RegisterTrackableEventHandler(this);
		}
		else
		{
			Debug.LogError("DefaultTrackableEventHandlerEx.Awake(), no TrackableBehaviour, name:" + name);
		}
	}

	protected virtual void OnDestroy()
	{
		if (mTrackableBehaviour != null)
		{
			mTrackableBehaviour.UnregisterTrackableEventHandler(this);
		}

		// A destroyed target must not stay the top tracked object.
		if (VuforiaSDKHandler.Instance != null)
		{
			VuforiaSDKHandler.Instance.TrackingObjList.Remove(gameObject);
		}
	}
	#endregion

	#region ITrackableEventHandler
	/// <summary>
	/// Only a change between lost and found is reported; a change between found states (for
	/// example TRACKED to EXTENDED_TRACKED) is not a new detection.
	/// </summary>
	public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
	{
		Debug.Log("DefaultTrackableEventHandlerEx.OnTrackableStateChanged(), name:" + name + ", " + previousStatus + " -> " + newStatus);

		bool wasFound = IsFound(previousStatus);
		bool found = IsFound(newStatus);
		if (found && !wasFound)
		{
			OnTrackingFound();
		}
		else if (!found && wasFound)
		{
			OnTrackingLost();
		}
	}
	#endregion

	#region OnTrackingFound(), OnTrackingLost()
	private static bool IsFound(TrackableBehaviour.Status status)
	{
		return status == TrackableBehaviour.Status.DETECTED || status == TrackableBehaviour.Status.TRACKED || status == TrackableBehaviour.Status.EXTENDED_TRACKED;
	}

	protected virtual void OnTrackingFound()
	{
		// The newest found target goes to the end, which makes it the top one.
		var list = VuforiaSDKHandler.Instance.TrackingObjList;
		list.Remove(gameObject);
		list.Add(gameObject);

		if (BaseTargetsHandler.Instance != null)
		{
			BaseTargetsHandler.Instance.ReceiveTrackingFound(gameObject);
		}
		else
		{
			Debug.LogError("");
		}
	}

	protected virtual void OnTrackingLost()
	{
		VuforiaSDKHandler.Instance.TrackingObjList.Remove(gameObject);

		if (BaseTargetsHandler.Instance != null)
		{
			BaseTargetsHandler.Instance.ReceiveTrackingLost(gameObject);
		}
		else
		{
			Debug.LogError("");
		}
	}
	#endregion
}
