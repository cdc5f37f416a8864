/// <summary>
/// The toolbox's toggle: NGUI's UIToggle as it is.
/// </summary>
public class UIToggleEx : UIToggle
{
}
