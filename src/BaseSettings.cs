using UnityEngine;

/// <summary>
/// Program-wide settings read by the platform code.
/// </summary>
public static class BaseSettings
{
	/// <summary>
	/// Observe mode (the model viewer with orbit gestures) is part of this program.
	/// </summary>
	public static readonly bool SupportARObserveMode = true;

	/// <summary>
	/// Set by the Prerequiste scene's handler.
	/// </summary>
	public static Font myFont = null;

	/// <summary>
	/// Read on every use, so a change of the device language is seen.
	/// </summary>
	public static SystemLanguage mySystemLanauage { get { return Application.systemLanguage; } }
}
