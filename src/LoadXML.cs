/*
 * Runs only when the stored NETWORK setting is nonzero. It downloads an XML file from url and
 * stores the first COUNT found under a ROOM element as the ROOM COUNT player pref. A failed
 * request is only logged.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Xml;

public class LoadXML : MonoBehaviour
{		
		public string url = "https://www.game-server.example/LifeOfBlackTiger/Info/ServerInfo.xml";
		
		void Start()
		{
				Debug.Log("NETWORK: " + PlayerPrefs.GetInt("NETWORK"));
				if(PlayerPrefs.GetInt("NETWORK")== 0)
				{
						return;
				}
				
				StartCoroutine("StartLoadXML");
		}
		
		IEnumerator StartLoadXML()		
		{
				WWW www = new WWW( url );
                yield return www;
				
				if(www.error == null)
				{						
						XmlDocument xmlDoc = new XmlDocument();
						// A null resolver keeps LoadXml from fetching external resources such as
						// DTDs.
						xmlDoc.XmlResolver = null;
						xmlDoc.LoadXml(www.text.Trim());		
						
						XmlNodeList infoList = xmlDoc.GetElementsByTagName("ROOM"); //item의 갯수만큼 반복
						foreach (XmlNode info in infoList)
						{
								foreach (XmlNode infoItem in info.ChildNodes)
								{
										if(infoItem.Name == "COUNT")
										{
												// Convert.ToInt16 throws on non-numeric text or
												// values outside -32768 to 32767, which ends the
												// coroutine.
												int count = Convert.ToInt16(infoItem.InnerText);
												PlayerPrefs.SetInt("ROOM COUNT", count);
												Debug.Log("ROOM COUNT: " + count);
												// Only the first COUNT is used; the coroutine stops
												// here.
												yield break;
										}
								}
						}
				}
				else
				{
						Debug.Log("ERROR: "+www.error);
				}
		}
}
