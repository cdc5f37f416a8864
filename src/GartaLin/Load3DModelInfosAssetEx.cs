namespace GartaLin
{
	/// <summary>
	/// The client's model table; it reads the same company file, and its Info is the base's.
	/// </summary>
	public class Load3DModelInfosAssetEx : Load3DModelInfosAsset
	{
	}
}
