using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace _Platform
{
	/// <summary>
	/// Sits on the UI root; puts the word for each label's key into the UI's labels, at every
	/// parsing phase and again whenever Apply is called for labels made later.
	/// </summary>
	public class ApplySystemLanguage : MonoBehaviour
	{
		#region Singleton instance
		public static ApplySystemLanguage Instance { get; private set; }
		#endregion

		#region Variables
		/// <summary>
		/// Each label's key and the text last written for it; a label whose text was changed by
		/// other code since then takes that text as its new key.
		/// </summary>
		private Dictionary<UILabel, string> keys = new Dictionary<UILabel, string>();
		private Dictionary<UILabel, string> texts = new Dictionary<UILabel, string>();
		#endregion

		#region Awake(), OnDestroy()
		private void Awake()
		{
			if (Instance == null)
			{
				Debug.Log("_Platform.ApplySystemLanguage.Awake()");
				Instance = this;
				StartCoroutine(FollowParsingPhase());
			}
			else
			{
				Debug.LogError("");
				Destroy(this);
				return;
			}
		}

		private void OnDestroy()
		{
			if (Instance != this)
			{
				return;
			}

			Instance = null;
		}
		#endregion

		#region FollowParsingPhase(), Apply()
		private IEnumerator FollowParsingPhase()
		{
			while (XmlParser_Language.Instance == null)
			{
				yield return null;
			}

			XmlParser_Language._Phase applied = XmlParser_Language._Phase.None;
			while (applied != XmlParser_Language._Phase.Done)
			{
				XmlParser_Language._Phase phase = XmlParser_Language.Instance.ParsingPhase;
				if (phase != applied)
				{
					applied = phase;
					Apply(phase);
				}
				yield return null;
			}
		}

		public void Apply(XmlParser_Language._Phase phase)
		{
			UILabel[] labels = GetComponentsInChildren<UILabel>(true);
			Debug.Log("_Platform.ApplySystemLanguage.Apply(), phase:" + phase + ", labels:" + labels.Length);

			foreach (UILabel label in labels)
			{
				string key, text;
				if (!keys.TryGetValue(label, out key) || !texts.TryGetValue(label, out text) || text != label.text)
				{
					key = label.text;
					keys[label] = key;
				}
				if (string.IsNullOrEmpty(key))
				{
					continue;
				}
				label.text = XmlParser_Language.GetWord(key);
				texts[label] = label.text;
			}
		}
		#endregion
	}
}
