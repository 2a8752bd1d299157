/*
 * Runs a periodic check in which the master client asks every other client for its saved character
 * data and tests the reply against fixed limits. Update counts up to hack_time and calls
 * Send_Player_Data. That RPC makes each other client read its ObscuredPrefs and send them back
 * through Net_Rcv_Player_Data. Out-of-range values make the master send Net_Player_Quit, which
 * stores PASS as 1 and quits that client. In the OS X editor, OnGUI buttons let a tester push
 * fixed data to, quit, or clear PASS for the player named in search_player_name.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class HackSearch : MonoBehaviour 
{	
		public float hack_time = 180.0f;
		public bool check_flag = false;
		
		PhotonView _PhotonView;
		
		float need_point;
		
		public string search_player_name;
		
		public float check_time;
		
	void Start()
	{	
			_PhotonView = GetComponent<PhotonView>();
			// Starting 30 seconds short of hack_time makes the first check fire 30 seconds after
			// start rather than after a full period.
			check_time = hack_time - 30.0f;
	}
		
	void Update()
	{
			// Only the master client, or any client running in the OS X editor, advances the
			// timer.
			if(Application.platform != RuntimePlatform.OSXEditor && PhotonNetwork.isMasterClient == false)
			{
					return;
			}
			
			check_time += Time.deltaTime;
			// The timer restarts at 0 after each send, so later checks come every hack_time
			// seconds.
			if(check_time > hack_time)
			{
					check_time = 0.0f;
					Send_Player_Data();
			}
	}
	
	void OnGUI ()
	{
			// The buttons appear only when check_flag is set and only in the OS X editor.
			if(check_flag == false)
			{
					return;
			}
			
			if(Application.platform == RuntimePlatform.OSXEditor)
			{
					if (GUI.Button (new Rect (Screen.width/2,10,200,100), "Player_Data"))
					{
							Send_Player_Data();
					}
					
					if (GUI.Button (new Rect (Screen.width/2,110,200,100), "Search_Player_Set_Data"))
					{
							Search_Player_Set_Data();
					}
					
					if (GUI.Button (new Rect (Screen.width/2,210,200,100), "Search_Player_Set_Hack"))
					{
							Search_Player_Set_Hack();
					}
					
					if (GUI.Button (new Rect (Screen.width/2,310,200,100), "Search_Player_Set_UnHack"))
					{
							Search_Player_Set_UnHack();
					}
			}
	}
	
	public void Search_Player_Set_UnHack()
	{
		// Targets the first player whose name equals search_player_name; if no name matches,
		// nothing is sent.
		foreach(PhotonPlayer _photonPlayer in PhotonNetwork.playerList)
			{ 		
					Debug.Log("_photonPlayer.name: " + _photonPlayer.name);
					if(_photonPlayer.name == search_player_name)
					{
							Debug.Log("Net_Player_UnHack OK==========================");
							// The receiver sets PASS back to 0, but only when the sender is the
							// master client.
							_PhotonView.RPC("Net_Player_UnHack", _photonPlayer);
							break;
					}
			}
	}
	       	
	public void Send_Player_Data()
	{
			Debug.Log("Send_Player_Data===================");
			
			// The local player is passed as an argument so that each receiver knows whom to
			// answer.
			_PhotonView.RPC("Net_Rcv_And_Send_Player_Data", PhotonTargets.Others, PhotonNetwork.player);
	}
		
		
	/// <summary>
	/// Same sum of per-level costs as in Level_NeedPoint below; levels below 1 add nothing.
	/// </summary>
	float LevelUP(int type, int level)
	{
			float value=0;
			for(int i=1; i<level + 1; i++)
			{
					value += Level_NeedPoint(type, i);
			}
						
			return value;
	}
	
	int Level_NeedPoint(int type, int level)
	{							
			int value = 1000 + (int)(1000 * (level+1) * (0.48 - (type * 0.1)));
			
			return value;
	}
	
	[PunRPC]
	void Net_Rcv_And_Send_Player_Data(PhotonPlayer player)
	{
			Debug.Log("Net_Rcv_And_Send_Player_Data: " + player);
			int _EFFECT_WOLF_FIRE = ObscuredPrefs.GetInt("PAYMENT_FLAG");
			// Keys use a zero-based character index made from the one-based START_CHARACTER value.
			int start_character = ObscuredPrefs.GetInt("START_CHARACTER") - 1;
			int _PLAYER_GRADE = ObscuredPrefs.GetInt("PLAYER_GRADE_" + start_character);
			string _USER_ID = ObscuredPrefs.GetString("USER_ID_" + start_character);
			int level_attack = ObscuredPrefs.GetInt("STATUS_LEVEL_0_" + start_character);
			int level_defence = ObscuredPrefs.GetInt("STATUS_LEVEL_1_" + start_character);
			int level_move = ObscuredPrefs.GetInt("STATUS_LEVEL_2_" + start_character);
			int level_strength = ObscuredPrefs.GetInt("STATUS_LEVEL_3_" + start_character);
			
			// The honor key is built from another stored int.
			int honor = ObscuredPrefs.GetInt("PLAYER_ASSIST_" + ObscuredPrefs.GetInt("WOLF_BLOOD"));
			
			float REPORT_HACK= ObscuredPrefs.GetFloat("REPORT_HACK");
			string PLAYER_START_TIME= ObscuredPrefs.GetString("PLAYER_START_TIME");
			
			// Replies only to the requester. The argument order must match the Net_Rcv_Player_Data
			// parameters, and Photon appends the PhotonMessageInfo itself.
			_PhotonView.RPC("Net_Rcv_Player_Data", player,  PhotonNetwork.player, _USER_ID, _EFFECT_WOLF_FIRE, _PLAYER_GRADE,level_attack, level_defence, level_move, level_strength,
			 honor, SystemInfo.deviceUniqueIdentifier, REPORT_HACK, PLAYER_START_TIME);
	}
	
	void Search_Player_Set_Data()
	{					
			foreach(PhotonPlayer _photonPlayer in PhotonNetwork.playerList)
			{ 		
					Debug.Log("_photonPlayer.name: " + _photonPlayer.name);
					if(_photonPlayer.name == search_player_name)
					{
							Debug.Log("Search_Player_Set_Data OK==========================");
					
							// Fixed values sent by the editor button; the receiver writes them
							// into its own prefs for its current character.
							int _EFFECT_WOLF_FIRE = 1;             
							int _PLAYER_GRADE = 47;
							int level_attack = 313;
							int level_defence = 200;
							int level_move = 130;
							int level_strength = 110;
														
							_PhotonView.RPC("Net_Player_Set_Data", _photonPlayer, _EFFECT_WOLF_FIRE, _PLAYER_GRADE
							, level_attack, level_defence, level_move, level_strength);
							
							GameObject _RaidManager = GameObject.FindWithTag("Raid_Manager");
							// The pet RPC is sent only when an object tagged Raid_Manager exists
							// in the scene.
							if(_RaidManager)
							{
									PhotonView _RaidPhotonView = _RaidManager.GetComponent<PhotonView>();
									_RaidPhotonView.RPC("Net_Set_Pet", _photonPlayer, 1);
							}
							
							break;
					}
			}
	}
	
	void Search_Player_Set_Hack()
	{			
			foreach(PhotonPlayer _photonPlayer in PhotonNetwork.playerList)
			{ 		
					Debug.Log("_photonPlayer.name: " + _photonPlayer.name);
					if(_photonPlayer.name == search_player_name)
					{
							Debug.Log("Search_Player_Set_Hack OK==========================");
							// The Set_Hack button reuses the quit RPC.
							_PhotonView.RPC("Net_Player_Quit", _photonPlayer);
							break;
					}
			}
	}
		
	[PunRPC]
	void Net_Rcv_Player_Data(PhotonPlayer player, string _USER_ID, int _EFFECT_WOLF_FIRE, 
			int _PLAYER_GRADE, int level_attack, int level_defence, int level_move, int level_strength, int honor, string deviceUniqueIdentifier,
			float REPORT_HACK, string PLAYER_START_TIME, PhotonMessageInfo info)
	{				
			// Drops replies whose claimed player differs from the actual sender.
			if(player != info.sender)
			{
					return;
			}
			
			Debug.Log( "_USER_ID: " + _USER_ID +
					" / PAYMENT: " + _EFFECT_WOLF_FIRE + 
					" / PLAYER_GRADE: " +_PLAYER_GRADE + 
					" / REPORT_HACK: " + REPORT_HACK + 
					" /PLAYER_START_TIME: " + PLAYER_START_TIME		
					);
					
			// Checks run in order: grade range, per-stat caps, total level, then cost thresholds.
			// The first failure sends Net_Player_Quit to that player and returns.
			if(_PLAYER_GRADE > 75 || _PLAYER_GRADE < 0 || honor > 1000000)
			{
					Debug.Log("+++++++++++++++++++++++HACK _PLAYER_GRADE OUT");
					_PhotonView.RPC("Net_Player_Quit", player);
					Debug.Log("+++++++++++++++++++++++HACK _PLAYER_GRADE OUT");
					return;
			}
			
			float total_level = level_attack + level_defence + 
					 level_move + level_strength;
				
			Debug.Log("total_level: " + total_level);
			
			if(level_attack >= 10000 || level_defence >= 5000 || level_move >= 8000 || level_strength >= 5000)
			{
					Debug.Log("+++++++++++++++++++++++HACK _PLAYER_LEVEL OUT");
					_PhotonView.RPC("Net_Player_Quit", player);
					Debug.Log("+++++++++++++++++++++++HACK _PLAYER_LEVEL OUT");
					return;
			}
			
			// A negative total can come only from negative stat values, which the per-stat caps
			// above do not reject.
			if(total_level >= 50000 || total_level < 0)
			{
					Debug.Log("+++++++++++++++++++++++HACK _PLAYER_TOTAL_LEVEL OUT");
					_PhotonView.RPC("Net_Player_Quit", player);
					Debug.Log("+++++++++++++++++++++++HACK _PLAYER_TOTAL_LEVEL OUT");
					return;
			}
							
			
			// need_point is a field, and each reply overwrites it.
			need_point = LevelUP(0, level_attack);
			need_point += LevelUP(1, level_defence);
			need_point += LevelUP(2, level_move);
			need_point += LevelUP(3, level_strength);
			
			Debug.Log("need_point: " + need_point);
			
			// A positive payment flag skips the grade thresholds. Otherwise the first bracket with
			// grade below 11, 21, 31 or 41 applies, so grade 15 is limited to 1426260, and grades
			// 41 to 75 have no threshold here.
			if(_EFFECT_WOLF_FIRE > 0)
			{
			}
			else if( 11 > _PLAYER_GRADE)
			{	
					if(need_point >= 117190)
					{
							_PhotonView.RPC("Net_Player_Quit", player);
							Debug.Log("11+++++++++++++++++++++++HACK _PLAYER_POINT OUT");
							return;
					}
			}
			else if( 21 > _PLAYER_GRADE)
			{		
					if(need_point >= 1426260)
					{
							_PhotonView.RPC("Net_Player_Quit", player);
							Debug.Log("11+++++++++++++++++++++++HACK _PLAYER_POINT OUT");
							return;
					}
			}
			else if( 31 > _PLAYER_GRADE)
			{		
					if(need_point >= 3707082)
					{
							_PhotonView.RPC("Net_Player_Quit", player);
							Debug.Log("11+++++++++++++++++++++++HACK _PLAYER_POINT OUT");
							return;
					}
			}				
			else if( 41 > _PLAYER_GRADE)
			{		
					if(need_point >= 17094646)
					{
							_PhotonView.RPC("Net_Player_Quit", player);
							Debug.Log("11+++++++++++++++++++++++HACK _PLAYER_POINT OUT");
							return;
					}
			}
			
			// This extra cap applies only when the checking client runs in the OS X editor, and it
			// also covers paying players.
			if(Application.platform == RuntimePlatform.OSXEditor)
			{
					if(need_point >= 30000000)
					{
							Debug.Log("+++++++++++++++++++++++HACK need_point OUT");
							_PhotonView.RPC("Net_Player_Quit", player);
							Debug.Log("+++++++++++++++++++++++HACK need_point OUT");
					}
			}							
	}
	
	[PunRPC]
	void Net_Player_Quit(PhotonMessageInfo info)
	{
			// Quit and unhack requests are obeyed only when the master client sent them.
			if(info.sender.isMasterClient == false)
			{
					return;
			}
			
			// PASS is written before the application ends.
			ObscuredPrefs.SetInt("PASS", 1);
			Application.Quit();
	}
	
	[PunRPC]
	void Net_Player_UnHack(PhotonMessageInfo info)
	{
			if(info.sender.isMasterClient == false)
			{
					return;
			}
			
			ObscuredPrefs.SetInt("PASS", 0);
	}
	
	[PunRPC]
	void Net_Player_Set_Data(int _EFFECT_WOLF_FIRE, int _PLAYER_GRADE, 
			int level_attack, int level_defence, int level_move, int level_strength)
	{
			Debug.Log("Net_Player_Set_Data===========================================");
			ObscuredPrefs.SetInt("PAYMENT_FLAG", _EFFECT_WOLF_FIRE);
			// Writes under the receiver's own character index, derived the same way as in
			// Net_Rcv_And_Send_Player_Data.
			int start_character = ObscuredPrefs.GetInt("START_CHARACTER") - 1;
			ObscuredPrefs.SetInt("PLAYER_GRADE_" + start_character, _PLAYER_GRADE);
			ObscuredPrefs.SetInt("STATUS_LEVEL_0_" + start_character, level_attack);
			ObscuredPrefs.SetInt("STATUS_LEVEL_1_" + start_character, level_defence);
			ObscuredPrefs.SetInt("STATUS_LEVEL_2_" + start_character, level_move);
			ObscuredPrefs.SetInt("STATUS_LEVEL_3_" + start_character, level_strength);
	}
}
