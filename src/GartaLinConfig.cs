/// <summary>
/// The client's product: it names the image-target table ("&lt;Product&gt;/&lt;Product&gt;"), the data
/// set and the ads timer key.
/// </summary>
public static class GartaLinConfig
{
	public enum _Product
	{
		App_Raise_and_Catch,
		DinoApp_B
	}

	public static _Product Product = _Product.DinoApp_B;

	/// <summary>
	/// Set by the remote settings for the device language; opened by the scan line's button.
	/// </summary>
	public static string ManualURL = null;
}
