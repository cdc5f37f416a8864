using UnityEngine;

/// <summary>
/// Gesture hub with a counted disable: gestures are off (this component disabled) while more
/// disable requests than enable requests are outstanding.
/// </summary>
public class IT_GestureEx : IT_Gesture
{
	#region Singleton instance
	public static IT_GestureEx Instance { get { return instance as IT_GestureEx; } }
	#endregion

	#region Variables
	[SerializeField]
	private int disableCount = 0;
	#endregion

	#region Awake()
	protected override void Awake()
	{
		if (instance == null)
		{
			Debug.Log("IT_GestureEx.Awake()");
			base.Awake();
		}
		else
		{
			Debug.LogError("");
			Destroy(this);
		}
	}
	#endregion

	#region SetDisable()
	/// <summary>
	/// Each true adds one and each false removes one; gestures come back only when the count is
	/// back to 0. For example, true, true, false leaves it at 1, still disabled.
	/// </summary>
	public void SetDisable(bool disable)
	{
		if (disable)
		{
			++disableCount;
			enabled = false;
		}
		else
		{
			--disableCount;
			if (disableCount == 0)
			{
				enabled = true;
			}
			else if (disableCount < 0)
			{
				Debug.LogError("IT_GestureEx.SetDisable(), disableCount:" + disableCount);
			}
		}
		Debug.Log("IT_GestureEx.SetDisable(), disable:" + disable + ", disableCount:" + disableCount);
	}
	#endregion
}
