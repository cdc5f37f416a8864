/// <summary>
/// Build configuration shared by the platform code.
/// </summary>
public static class BaseConfig
{
	/// <summary>
	/// Set from the remote settings prefab one frame after its Awake.
	/// </summary>
	public static string AssetBundleURL = null;

	public static GartaLinConfig._Product Product { get { return GartaLinConfig.Product; } }

	/// <summary>
	/// Screenshots are saved to an album named after the product.
	/// </summary>
	public static string albumName { get { return Product.ToString(); } }

	/// <summary>
	/// Must equal the ads service's game id of this build.
	/// </summary>
	public static string Advertisement_gameId = "1000000";
}
