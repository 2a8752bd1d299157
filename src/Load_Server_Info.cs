/*
 * Reads a server configuration XML at startup and stores its flags and limits in ObscuredPrefs. It
 * shows an update popup when the server version for the current platform is newer than the
 * build's. Start quits on any platform other than Android, iOS or the OS X editor, stores the
 * build versions, then runs StartLoadXML as a coroutine, which StartLoad can start again. Each
 * child of a FORCE_ONLINE element is matched by name and written to a pref. end_flag is set once
 * the coroutine reaches its end.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Xml;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;

public class Load_Server_Info : MonoBehaviour 
{		
		/// <summary>
		/// Build versions compared with the server values; Start also stores them in prefs.
		/// </summary>
		public float SERVER_VERSION_ANDROID = 1.0f;
		public float SERVER_VERSION_IOS = 1.0f;
		
		public int server_combine;
		public int unity3d_ads;
		public int admob_institial;
		public int admob_banner;
		
		/// <summary>
		/// Set when StartLoadXML reaches its end, including after a failed download.
		/// </summary>
		public bool end_flag;
		public bool Popup_Server_flag = false;
		
		public string url = "https://www.game-server.example/Dinos_Online/Dinos_Online_ServerInfo.xml";
		
		void Start()
		{		
				if(Application.platform != RuntimePlatform.Android && 
						Application.platform != RuntimePlatform.IPhonePlayer && 
						Application.platform != RuntimePlatform.OSXEditor)
				{
						Application.Quit();
						return;
				}
			
				ObscuredPrefs.SetFloat("SERVER_VERSION_ANDROID", SERVER_VERSION_ANDROID);
				ObscuredPrefs.SetFloat("SERVER_VERSION_IOS", SERVER_VERSION_IOS);
				Debug.Log("SERVER_VERSION_ANDROID: " + ObscuredPrefs.GetFloat("SERVER_VERSION_ANDROID"));
				Debug.Log("SERVER_VERSION_IOS: " + ObscuredPrefs.GetFloat("SERVER_VERSION_IOS"));
				
				StartLoad();
		}

		public void StartLoad ()
		{		
				StartCoroutine("StartLoadXML");
		}		

		IEnumerator StartLoadXML()
		{
				WWW www = new WWW( url );
                yield return www;
				
				if(www.error == null)
				{						
						XmlDocument xmlDoc = new XmlDocument();
						xmlDoc.XmlResolver = null;
						
						// A parse error is logged rather than ending the coroutine, so end_flag is
						// still set.
						try
						{
								xmlDoc.LoadXml(www.text.Trim());		
						}
						catch (Exception e)
						{
								Debug.Log("StartLoadXML Error: " + e);
						}

						XmlNodeList infoList = xmlDoc.GetElementsByTagName("FORCE_ONLINE"); //item의 갯수만큼 반복
						foreach (XmlNode info in infoList)
						{
								foreach (XmlNode infoItem in info.ChildNodes)
								{
										if(infoItem.Name == "SERVER_VERSION_ANDROID")
										{
												// InvariantCulture makes the dot the decimal
												// separator on any device locale, so "1.2" always
												// parses as 1.2.
												float server_version_android = Convert.ToSingle(infoItem.InnerText, CultureInfo.InvariantCulture);
												Debug.Log("SERVER_VERSION_ANDROID: " + server_version_android);
												// Only a strictly greater version opens the popup:
												// 1.1 against 1.0 does, but 1.0 against 1.0 does
												// not.
												if(Application.platform == RuntimePlatform.Android && server_version_android > SERVER_VERSION_ANDROID)
												{					
														Popup_Update();
												}
										}											
										else if(infoItem.Name == "SERVER_VERSION_IOS")
										{
												float server_version_ios = Convert.ToSingle(infoItem.InnerText, CultureInfo.InvariantCulture);
												Debug.Log("SERVER_VERSION_IOS: " + server_version_ios);
												if(Application.platform == RuntimePlatform.IPhonePlayer && server_version_ios > SERVER_VERSION_IOS)
												{																											
														Popup_Update();
												}
										}
																				
										else if(infoItem.Name == "SERVER_COMBINE")
										{
												// Convert.ToInt16 accepts -32768 to 32767; other
												// text throws and stops the coroutine before
												// end_flag is set.
												server_combine = Convert.ToInt16(infoItem.InnerText);
												Debug.Log("server_combine: " + server_combine);	
												ObscuredPrefs.SetInt("SERVER_COMBINE", server_combine);	
										}									
										else if(infoItem.Name == "UNITY3D_ADS")
										{
												unity3d_ads = Convert.ToInt16(infoItem.InnerText);
												Debug.Log("UNITY3D_ADS: " + unity3d_ads);		
												ObscuredPrefs.SetInt("UNITY3D_ADS_FLAG", unity3d_ads);		
										}										
										else if(infoItem.Name == "ADMOB_INTERTITIAL")
										{
												admob_institial = Convert.ToInt16(infoItem.InnerText);
												Debug.Log("ADMOB_INTERTITIAL: " + admob_institial);		
												ObscuredPrefs.SetInt("ADMOB_INTERTITIAL_FLAG", admob_institial);		
										}										
										else if(infoItem.Name == "ADMOB_BANNER")
										{
												admob_banner = Convert.ToInt16(infoItem.InnerText);
												Debug.Log("ADMOB_BANNER: " + admob_banner);		
												ObscuredPrefs.SetInt("ADMOB_BANNER_FLAG", admob_banner);		
										}
										
										else if(infoItem.Name == "SERVER_PERFORMANCE")
										{
												int SERVER_PERFORMANCE = Convert.ToInt16(infoItem.InnerText);
												Debug.Log("SERVER_PERFORMANCE: " + SERVER_PERFORMANCE);		
												ObscuredPrefs.SetInt("SERVER_PERFORMANCE", SERVER_PERFORMANCE);		
										}
										else if(infoItem.Name == "HACK_FREE_MAX_POINT")
										{
												// Parsed as a 64-bit integer and then stored as a
												// float, so values above 16777216 may round
												// (16777217 becomes 16777216), and text with
												// decimals throws.
												float HACK_FREE_MAX_POINT = Convert.ToInt64(infoItem.InnerText);
												Debug.Log("HACK_FREE_MAX_POINT: " + HACK_FREE_MAX_POINT);												
												ObscuredPrefs.SetFloat("HACK_FREE_MAX_POINT", HACK_FREE_MAX_POINT);		
										}										
										else if(infoItem.Name == "HACK_FREE_MAX_POINT_21")
										{
												float HACK_FREE_MAX_POINT_21 = Convert.ToInt64(infoItem.InnerText);
												Debug.Log("HACK_FREE_MAX_POINT_21: " + HACK_FREE_MAX_POINT_21);												
												ObscuredPrefs.SetFloat("HACK_FREE_MAX_POINT_21", HACK_FREE_MAX_POINT_21);		
										}																				
										else if(infoItem.Name == "HACK_FREE_MAX_POINT_41")
										{
												float HACK_FREE_MAX_POINT_41 = Convert.ToInt64(infoItem.InnerText);
												Debug.Log("HACK_FREE_MAX_POINT_41: " + HACK_FREE_MAX_POINT_41);												
												ObscuredPrefs.SetFloat("HACK_FREE_MAX_POINT_41", HACK_FREE_MAX_POINT_41);		
										}					
										else if(infoItem.Name == "HACK_FREE_MAX_POINT_71")
										{
												float HACK_FREE_MAX_POINT_71 = Convert.ToInt64(infoItem.InnerText);
												Debug.Log("HACK_FREE_MAX_POINT_71: " + HACK_FREE_MAX_POINT_71);												
												ObscuredPrefs.SetFloat("HACK_FREE_MAX_POINT_71", HACK_FREE_MAX_POINT_71);		
										}					
										else if(infoItem.Name == "HACK_PAY_MAX_POINT")
										{
												float HACK_PAY_MAX_POINT = Convert.ToInt64(infoItem.InnerText);
												Debug.Log("HACK_PAY_MAX_POINT: " + HACK_PAY_MAX_POINT);												
												ObscuredPrefs.SetFloat("HACK_PAY_MAX_POINT", HACK_PAY_MAX_POINT);		
										}
								}
						}
				}
				else
				{
						Debug.Log("ERROR: "+www.error);
				}
				
				end_flag = true;
		}
		
		void Popup_Update()
		{
				// Records that the update popup was shown; the popup is created under the popup
				// HUD root.
				Popup_Server_flag = true;
				
				GameObject _prefab = Instantiate(Resources.Load("Popup_Server"), Vector3.zero, Quaternion.identity) as GameObject;
				NGUITools.AddChild_NoCreateObject(HUDRoot_Popup.go, _prefab);
		}
}
