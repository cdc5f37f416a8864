/*
 * SFXManager subclass with no added members; BGMManagerEx attaches it.
 */
using UnityEngine;

namespace GartaLin
{
	public class SFXManagerEx : _Platform.SFXManager
	{
	}
}
