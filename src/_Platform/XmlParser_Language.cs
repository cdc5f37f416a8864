/*
 * Loads translated words from two XML text assets into a static dictionary from key to text in the
 * device language, which GetWord reads. Awake registers the single instance, falls back to
 * Resources assets when none are assigned, and parses the early file at once. A coroutine then
 * parses the late file, waiting a frame before each word. ParsingPhase moves through None, Early,
 * Late and Done so other code can wait for words. OnDestroy on the registered instance empties the
 * dictionary and resets the phase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace _Platform {
    public class XmlParser_Language : MonoBehaviour {
        #region Private Static Data Members
        /// <summary>
        /// A key repeated in the early file makes Add throw and stops EarlyParse; in the late file
        /// the duplicate is logged and the first text kept.
        /// </summary>
        private static Dictionary<string, string> IndexDictionary = new Dictionary<string, string>();
        #endregion
        
        #region Private Data Members
        /// <summary>
        /// Callers compare phases with &lt; and &gt;, so declaration order is the progress order,
        /// from None lowest to Done highest.
        /// </summary>
        public enum _Phase {
            None,

            Early,
            Late,

            Done
        }
        #endregion
       
    
        #region Public Data Members
		public static XmlParser_Language Instance {
			get;
			private set;
		}

        public TextAsset EarlyLanguageXml;
        public TextAsset LateLanguageXml;

        private _Phase _phase;
        public _Phase ParsingPhase {
            get {
                return this._phase;
            }
        }
        #endregion
	

		#region Public Static Methods
        /// <summary>
        /// Falls back to the key itself, e.g. an unknown key comes back unchanged, so untranslated
        /// labels show their keys; a null key makes TryGetValue throw.
        /// </summary>
        public static string GetWord(string key) {
            string ret;
            
            bool found = XmlParser_Language.IndexDictionary.TryGetValue(key, out ret);
            if (!found) {
                return key;
            } else {
                return ret;
            }
        }
        #endregion

        #region Public Methods
	    protected virtual void Awake() {
			if (XmlParser_Language.Instance == null) {
				XmlParser_Language.Instance = this;
				
				// Inspector-assigned assets take precedence; if Resources.Load finds nothing the
				// field stays null and parsing fails on ToString.
				if (this.EarlyLanguageXml == null) {
					this.EarlyLanguageXml = Resources.Load("XML/Language1Database", typeof(TextAsset)) as TextAsset;
				}
				if (this.LateLanguageXml == null) {
					this.LateLanguageXml = Resources.Load("XML/Language2Database", typeof(TextAsset)) as TextAsset;
				}

				// Runs synchronously inside Awake, so early words exist before Start runs on
				// objects loaded with this one.
				EarlyParse();

			} else {
				Debug.LogError("");
				GameObject.Destroy(this);
				return;
			}
		}

		/// <summary>
		/// Only the registered instance clears the shared words and the phase.
		/// </summary>
		private void OnDestroy() {
			if (XmlParser_Language.Instance != this) {
				return;
			}
            XmlParser_Language.Instance = null;

			Debug.LogWarning("XmlParser_Language.OnDestroy()");

			XmlParser_Language.IndexDictionary.Clear();
			this._phase = XmlParser_Language._Phase.None;
	    }
		#endregion

        #region Private Methods
        private void EarlyParse() {
            Debug.LogWarning("----------XmlParser_Language.EarlyParse()----------");
            // Setting the phase to Early before parsing makes any second call return here.
            if (this.ParsingPhase != XmlParser_Language._Phase.None) {
                Debug.LogError("XmlParser_Language.ParsingPhase is not _Phase.None, ParsingPhase:"+this.ParsingPhase);
                return;
            }
            this._phase = XmlParser_Language._Phase.Early;
            
            XmlDocument doc = new XmlDocument();
            // A null XmlResolver keeps LoadXml from resolving external resources such as DTDs.
            doc.XmlResolver = null;
            doc.LoadXml(this.EarlyLanguageXml.ToString());
            
            XmlNodeList wordNodes = doc.GetElementsByTagName("Word");
            if (wordNodes.Count <= 0) {
                Debug.LogError("");
            } else {
                for (int i = 0; i < wordNodes.Count; i++) {
                    XmlNode wordNode = wordNodes[i];
                    
                    string keyword = null;
                    string eng = null;
                    string kor = null;
                    string chn = null;
                    
                    // Unknown child elements are logged and ignored; a Word without Key leaves
                    // keyword null, which makes Add throw.
                    foreach (XmlNode childNode in wordNode.ChildNodes) {
                        if (childNode.Name == "Key") {
                            keyword = childNode.InnerText;
                        } else if (childNode.Name == "Eng") {
                            eng = childNode.InnerText;
                        } else if (childNode.Name == "Kor") {
                            kor = childNode.InnerText;
                        } else if (childNode.Name == "Chn") {
                            chn = childNode.InnerText;
                        } else {
                            Debug.LogError("childNode.Name:" + childNode.Name);
                        }
                    }
                    
                    // Korean, English and Chinese pick their own column, and every other language
                    // uses the English text; a missing column stores null.
                    if (BaseSettings.mySystemLanauage == SystemLanguage.Korean) {
                        XmlParser_Language.IndexDictionary.Add(keyword, kor);
                    } else if (BaseSettings.mySystemLanauage == SystemLanguage.English) {
                        XmlParser_Language.IndexDictionary.Add(keyword, eng);
                    } else if (BaseSettings.mySystemLanauage == SystemLanguage.Chinese) {
                        XmlParser_Language.IndexDictionary.Add(keyword, chn);
                    } else {
                        XmlParser_Language.IndexDictionary.Add(keyword, eng);
                    }
                }

                if (XmlParser_Language.IndexDictionary.Count == 0) {
                    Debug.LogError("There is no Word");
                }
            }

            // LateParse is started even when the early file had no words.
            StartCoroutine(this.LateParse());
        }

        /// <summary>
        /// Waits one frame, then yields before every word so a large file spreads over many frames;
        /// e.g. 200 words take at least 201 frames.
        /// </summary>
        private IEnumerator LateParse() {
            yield return null;
            Debug.LogWarning("----------XmlParser_Language.LateParse()----------");
            this._phase = XmlParser_Language._Phase.Late;

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(this.LateLanguageXml.ToString());
            
            XmlNodeList wordNodes = doc.GetElementsByTagName("Word");
            if (wordNodes.Count <= 0) {
                Debug.LogError("");
            } else {
                for (int i=0; i<wordNodes.Count; i++) {
                    yield return null;
          
                    XmlNode wordNode = wordNodes[i];
                    
                    string keyword = null;
                    string eng = null;
                    string kor = null;
                    string chn = null;

                    // Unlike EarlyParse, unknown child elements are skipped without logging.
                    foreach (XmlNode childNode in wordNode.ChildNodes) {
                        if (childNode.Name == "Key") {
                            keyword = childNode.InnerText;
                        } else if (childNode.Name == "Eng") {
                            eng = childNode.InnerText;
                        } else if (childNode.Name == "Kor") {
                            kor = childNode.InnerText;
                        } else if (childNode.Name == "Chn") {
                            chn = childNode.InnerText;
                        }
                    }
                    
					// A failing Add, such as a duplicate or null key, is logged with its key and
					// the loop goes on.
					try {
	                    if (BaseSettings.mySystemLanauage == SystemLanguage.Korean) {
	                        XmlParser_Language.IndexDictionary.Add(keyword, kor);
	                    } else if (BaseSettings.mySystemLanauage == SystemLanguage.English) {
	                        XmlParser_Language.IndexDictionary.Add(keyword, eng);
	                    } else if (BaseSettings.mySystemLanauage == SystemLanguage.Chinese) {
	                        XmlParser_Language.IndexDictionary.Add(keyword, chn);
	                    } else {
	                        XmlParser_Language.IndexDictionary.Add(keyword, eng);
	                    }
					} catch (System.Exception e) {
						Debug.LogError("keyword:"+keyword+", "+e.ToString());
					}
                }
            }
            
            // Done is set even if the late file had no words, so code waiting on it still
            // proceeds.
            this._phase = XmlParser_Language._Phase.Done;
            Debug.LogWarning("++++++++++XmlParser_Language.LateParse() ++++++++++, ParsingPhase:"+this.ParsingPhase);
        }
        #endregion
    }
}
