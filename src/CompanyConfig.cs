/// <summary>
/// The company whose folder prefixes the client resource paths, e.g. "GartaLin/RemoteSettingsEx".
/// </summary>
public static class CompanyConfig
{
	public enum _Company
	{
		GartaLin
	}

	public static _Company Company = _Company.GartaLin;
}
