using System.Collections;
using UnityEngine;

namespace _Platform
{
	/// <summary>
	/// Menu mover whose touch handling runs as a coroutine started every frame.
	/// </summary>
	public class MainMoverEx : MainMover
	{
		#region Update(), touchManager()
		protected virtual void Update()
		{
			StartCoroutine(touchManager());
		}

		protected virtual IEnumerator touchManager()
		{
			yield break;
		}
		#endregion
	}
}
