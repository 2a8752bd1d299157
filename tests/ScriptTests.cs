/*
 * Each test resets the shared statics, builds the scene with Awake and Start, and then drives it
 * as the host does: clicks and empty frames through Host.Frame, or a direct call on a script.
 * Results are read back from scene objects, from both prefs stores and from the quit flag. Find,
 * Popup, Serve and SavePlayer keep the tests short. The expected numbers in the theories mark
 * limits: each pair of cases puts a bound between two neighbouring values.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the scripts in the scene that the host in example/ builds; the scene and the saved prefs are all the state there is.
public class ScriptTests
{
	static readonly string serverInfo = new Uri(Path.Combine(AppContext.BaseDirectory, "ServerInfo.xml")).AbsoluteUri;
	
	/// <summary>
	/// xUnit makes a new instance for each test, so this runs before every test. All the state is
	/// static, so anything left unreset here would leak from one test into the next; the assembly
	/// attribute above keeps tests from running at the same time on these statics.
	/// </summary>
	public ScriptTests()
	{
		GameObject.scene.Clear();
		PlayerPrefs.DeleteAll();
		ObscuredPrefs.DeleteAll();
		// Android is the host's default too; tests that need another platform set it after this,
		// before Start when Awake or Start read it.
		Application.platform = RuntimePlatform.Android;
		Application.quitRequested = false;
		Admob.bannerView = null;
		PhotonNetwork.isMasterClient = true;
	}
	
	/// <summary>
	/// Build then Begin, so every object gets Awake and then Start once, before any frame.
	/// </summary>
	static void Start(string url)
	{
		Host.Build(url);
		Host.Begin();
	}
	
	static T Find<T>() where T : Component
	{
		// The first match in scene order; First throws if no object has a T, so a missing script
		// fails the test there.
		return GameObject.scene.Select(go => go.GetComponent<T>()).First(c => c != null);
	}
	
	static GameObject Popup(string tag)
	{
		// Gives null when no object has the tag and throws when two do, so a popup opened twice
		// fails the test. Prefabs from the Resources stub are tagged by their path, and clones
		// keep the tag.
		return GameObject.scene.SingleOrDefault(go => go.tag == tag);
	}
	
	static string Serve(string xml)
	{
		// Every call overwrites the same file, so each test serves only its own XML.
		string path = Path.Combine(AppContext.BaseDirectory, "served.xml");
		File.WriteAllText(path, xml);
		return new Uri(path).AbsoluteUri;
	}
	
	// The local player's saved data, as Net_Rcv_And_Send_Player_Data reads it.
	static void SavePlayer(int payment, int grade, int honor, int attack, int defence, int move, int strength)
	{
		ObscuredPrefs.SetInt("START_CHARACTER", 1);
		ObscuredPrefs.SetInt("PAYMENT_FLAG", payment);
		ObscuredPrefs.SetInt("PLAYER_GRADE_0", grade);
		ObscuredPrefs.SetInt("PLAYER_ASSIST_0", honor);
		// The four stat keys run i = 0 to 3 in the order attack, defence, move, strength, the same
		// order that AdminButtonsActOnTheNamedPlayer reads back.
		ObscuredPrefs.SetInt("STATUS_LEVEL_0_0", attack);
		ObscuredPrefs.SetInt("STATUS_LEVEL_1_0", defence);
		ObscuredPrefs.SetInt("STATUS_LEVEL_2_0", move);
		ObscuredPrefs.SetInt("STATUS_LEVEL_3_0", strength);
	}
	
	/// <summary>
	/// Records each call in got with no separator, so an exact match also proves the call came
	/// once. Private methods are reached because GameObject.Call searches non-public ones.
	/// </summary>
	class Receiver : MonoBehaviour
	{
		public string got = "";
		
		void AttackOFF()
		{
			got += "AttackOFF";
		}
		
		void CharacterHUD_SetOnOff(bool on)
		{
			got += "CharacterHUD " + on;
		}
		
		/// <summary>
		/// The PhotonView stub calls only methods marked PunRPC, so without this attribute the RPC
		/// would not land.
		/// </summary>
		[PunRPC]
		void Net_Set_Pet(int pet)
		{
			got += "Pet " + pet;
		}
	}
	
	[Fact]
	public void HudButtonOpensItsPopupOnce()
	{
		Start(serverInfo);
		// Added after Start, so these receivers need no Awake or Start of their own.
		Receiver player = GameObject.FindWithTag("Player").AddComponent<Receiver>();
		Receiver camera = Camera.main.gameObject.AddComponent<Receiver>();
		Admob.bannerView = new BannerView();
		Find<UIJoystick>().stick = new Vector3(1, 0, 0);
		
		Host.Frame("Create_Map");
		// The second click must not open a second popup, or Popup throws, and the player must get
		// AttackOFF only once.
		Host.Frame("Create_Map");
		
		// The stub NGUITools.AddChild_NoCreateObject sets this parent.
		Assert.Same(HUDRoot_Popup.go.transform, Popup("Popup_Map").transform.parent);
		Assert.Equal("AttackOFF", player.got);
		Assert.Equal("CharacterHUD False", camera.got);
		Assert.Equal(Vector3.zero, Find<UIJoystick>().stick);
		Assert.False(Admob.bannerView.visible);
	}
	
	[Fact]
	public void HudButtonOpensNothingWithoutPlayer()
	{
		Start(serverInfo);
		// Once Player is off the scene list, FindWithTag("Player") returns null.
		GameObject.scene.Remove(GameObject.FindWithTag("Player"));
		Host.Frame("Create_Info");
		Assert.Null(Popup("Popup_Info"));
	}
	
	[Theory]
	[InlineData(0, 0f, 350, true)]
	[InlineData(0, 0f, 349, false)]
	[InlineData(0, 20000000f, 286, true)]
	[InlineData(0, 10000000f, 286, false)]
	[InlineData(2, 0f, 350, false)]
	public void CheckHackFlagsSavedLevelsAtTheLimit(int wolfFire, float hackPoint, int attack, bool hack)
	{
		Start(serverInfo);
		ObscuredPrefs.SetInt("EFFECT_WOLF_FIRE", wolfFire);
		ObscuredPrefs.SetFloat("HACK_POINT", hackPoint);
		ObscuredPrefs.SetInt("STATUS_LEVEL_0", attack);
		Host.Frame("Check_Hack");
		Assert.Equal(hack, Find<HackCheck>().hack_flag);
		Assert.Equal(hack ? 1 : 0, ObscuredPrefs.GetInt("PASS"));
	}
	
	[Theory]
	[InlineData(76, true)]
	[InlineData(75, false)]
	public void SweepAfterThirtySecondsQuitsAPlayerOutOfBounds(int grade, bool quit)
	{
		Start(serverInfo);
		SavePlayer(0, grade, 0, 0, 0, 0, 0);
		// 29 × 60 = 1740 frames of 1/60 s make 29 s of game time with no quit yet; 120 more reach
		// 31 s, so the sweep is expected between 29 and 31 s, with grade 76 out of bounds and 75
		// within.
		for(int frame = 0; frame < 29 * 60; frame++)
		{
			Host.Frame(null);
		}
		Assert.False(Application.quitRequested);
		for(int frame = 0; frame < 2 * 60; frame++)
		{
			Host.Frame(null);
		}
		Assert.Equal(quit, Application.quitRequested);
		Assert.Equal(quit ? 1 : 0, ObscuredPrefs.GetInt("PASS"));
	}
	
	/// <summary>
	/// On Android with no payment, each of honor 1000001, attack 10000, defence 5000, move 8000 and
	/// strength 5000 quits alone, while one below each passes. Grade 10 with attack 19 quits unpaid
	/// but not paid, and grade 11 passes. The editor quits a paid grade 41 at attack 350 where
	/// Android does not.
	/// </summary>
	[Theory]
	[InlineData(RuntimePlatform.Android, 0, -1, 0, 0, 0, 0, 0, true)]
	[InlineData(RuntimePlatform.Android, 0, 75, 1000001, 0, 0, 0, 0, true)]
	[InlineData(RuntimePlatform.Android, 0, 75, 0, 10000, 0, 0, 0, true)]
	[InlineData(RuntimePlatform.Android, 0, 75, 0, 0, 5000, 0, 0, true)]
	[InlineData(RuntimePlatform.Android, 0, 75, 0, 0, 0, 8000, 0, true)]
	[InlineData(RuntimePlatform.Android, 0, 75, 0, 0, 0, 0, 5000, true)]
	[InlineData(RuntimePlatform.Android, 0, 75, 1000000, 9999, 4999, 7999, 4999, false)]
	[InlineData(RuntimePlatform.Android, 0, 75, 0, -1, 0, 0, 0, true)]
	[InlineData(RuntimePlatform.Android, 0, 10, 0, 19, 0, 0, 0, true)]
	[InlineData(RuntimePlatform.Android, 1, 10, 0, 19, 0, 0, 0, false)]
	[InlineData(RuntimePlatform.Android, 0, 11, 0, 19, 0, 0, 0, false)]
	[InlineData(RuntimePlatform.Android, 0, 20, 0, 74, 0, 0, 0, true)]
	[InlineData(RuntimePlatform.Android, 0, 30, 0, 121, 0, 0, 0, true)]
	[InlineData(RuntimePlatform.Android, 0, 40, 0, 264, 0, 0, 0, true)]
	[InlineData(RuntimePlatform.Android, 0, 41, 0, 350, 0, 0, 0, false)]
	[InlineData(RuntimePlatform.OSXEditor, 1, 41, 0, 350, 0, 0, 0, true)]
	public void SweepBounds(RuntimePlatform platform, int payment, int grade, int honor, int attack, int defence, int move, int strength, bool quit)
	{
		Start(serverInfo);
		Application.platform = platform;
		SavePlayer(payment, grade, honor, attack, defence, move, strength);
		// Called directly, with no frame, so only this send can set the quit flag.
		Find<HackSearch>().Send_Player_Data();
		Assert.Equal(quit, Application.quitRequested);
	}
	
	[Fact]
	public void AdminButtonsActOnTheNamedPlayer()
	{
		// Set before Start, since the admin buttons are expected only in the editor.
		Application.platform = RuntimePlatform.OSXEditor;
		Start(serverInfo);
		// A tagged Raid_Manager with a PhotonView, so the pet RPC lands on the Receiver's
		// Net_Set_Pet.
		GameObject raidManager = new GameObject("Raid_Manager") { tag = "Raid_Manager" };
		raidManager.AddComponent<PhotonView>();
		Receiver raid = raidManager.AddComponent<Receiver>();
		ObscuredPrefs.SetInt("START_CHARACTER", 1);
		
		Host.Frame("Search_Player_Set_Data");
		Assert.Equal(1, ObscuredPrefs.GetInt("PAYMENT_FLAG"));
		Assert.Equal(47, ObscuredPrefs.GetInt("PLAYER_GRADE_0"));
		Assert.Equal(new[] { 313, 200, 130, 110 }, Enumerable.Range(0, 4).Select(i => ObscuredPrefs.GetInt("STATUS_LEVEL_" + i + "_0")));
		Assert.Equal("Pet 1", raid.got);
		Assert.False(Application.quitRequested);
		
		// Reset nothing here, since Player_Data is the first click expected to quit.
		Host.Frame("Player_Data");
		Assert.True(Application.quitRequested);
		Host.Frame("Search_Player_Set_UnHack");
		Assert.Equal(0, ObscuredPrefs.GetInt("PASS"));
		// Cleared so that the next assertion sees only the quit that Set_Hack causes.
		Application.quitRequested = false;
		Host.Frame("Search_Player_Set_Hack");
		Assert.True(Application.quitRequested);
		Assert.Equal(1, ObscuredPrefs.GetInt("PASS"));
		
		// Only the master client's quit and unhack are taken.
		PhotonNetwork.isMasterClient = false;
		Application.quitRequested = false;
		Host.Frame("Search_Player_Set_UnHack");
		Host.Frame("Search_Player_Set_Hack");
		Assert.False(Application.quitRequested);
		// PASS is still the 1 saved above, since the UnHack click from a client that is not master
		// must not clear it.
		Assert.Equal(1, ObscuredPrefs.GetInt("PASS"));
	}
	
	[Theory]
	[InlineData(RuntimePlatform.OSXEditor, false)]
	[InlineData(RuntimePlatform.Android, true)]
	public void AdminButtonsOnlyInTheEditorWithCheckFlag(RuntimePlatform platform, bool check_flag)
	{
		Application.platform = platform;
		Start(serverInfo);
		Find<HackSearch>().check_flag = check_flag;
		// Neither case shows the buttons (Android with the flag on, or the editor with it off), so
		// the click is expected to cause no quit.
		Host.Frame("Search_Player_Set_Hack");
		Assert.False(Application.quitRequested);
	}
	
	[Fact]
	public void HackTestLogsTheNeedPointsOfItsLevels()
	{
		Host.Build(serverInfo);
		HackTest hackTest = Find<HackTest>();
		// Set between Build and Begin, so Start reads these 1s instead of the inspector values
		// that Build gives.
		hackTest.Attack_Level = hackTest.Defence_Level = hackTest.Speed_Level = hackTest.Strngth_Level = 1;
		Host.Begin();
		Assert.Equal(6638f, hackTest.need_point);
	}
	
	[Fact]
	public void CreateSceneObjectPutsThePrefabAtItsPosition()
	{
		Start(serverInfo);
		Host.Frame("Create_SceneObject");
		// The Instantiate stub names the clone with the suffix (Clone); Single also proves only
		// one was made.
		GameObject clone = GameObject.scene.Single(go => go.name == Find<LoadSceneObject>().load_object_name + "(Clone)");
		Assert.Equal(Find<LoadSceneObject>().transform.position, clone.transform.position);
	}
	
	[Theory]
	[InlineData(1, 20)]
	[InlineData(0, 0)]
	public void LoadXMLSavesTheRoomCountWithNetworkOn(int network, int count)
	{
		// Set before Start, which is where the room count is expected to be saved.
		PlayerPrefs.SetInt("NETWORK", network);
		Start(serverInfo);
		Assert.Equal(count, PlayerPrefs.GetInt("ROOM COUNT"));
	}
	
	[Fact]
	public void LoadServerInfoSavesFlagsAndLimits()
	{
		Start(serverInfo);
		Assert.Equal(1.0f, ObscuredPrefs.GetFloat("SERVER_VERSION_ANDROID"));
		Assert.Equal(new[] { 1, 1, 1, 1, 2 }, new[] { "SERVER_COMBINE", "UNITY3D_ADS_FLAG", "ADMOB_INTERTITIAL_FLAG", "ADMOB_BANNER_FLAG", "SERVER_PERFORMANCE" }.Select(ObscuredPrefs.GetInt));
		Assert.Equal(new[] { 1426260f, 3707082f, 17094646f, 30000000f, 30000000f }, new[] { "HACK_FREE_MAX_POINT", "HACK_FREE_MAX_POINT_21", "HACK_FREE_MAX_POINT_41", "HACK_FREE_MAX_POINT_71", "HACK_PAY_MAX_POINT" }.Select(ObscuredPrefs.GetFloat));
		Assert.True(Find<Load_Server_Info>().end_flag);
		Assert.Null(Popup("Popup_Server"));
	}
	
	[Fact]
	public void LoadServerInfoQuitsOnAnotherPlatform()
	{
		Application.platform = RuntimePlatform.LinuxPlayer;
		Start(serverInfo);
		Assert.True(Application.quitRequested);
		Assert.Equal(0f, ObscuredPrefs.GetFloat("SERVER_VERSION_ANDROID"));
		Assert.False(Find<Load_Server_Info>().end_flag);
	}
	
	[Theory]
	[InlineData(RuntimePlatform.Android, "2.0", "1.0", true)]
	[InlineData(RuntimePlatform.Android, "1.0", "2.0", false)]
	[InlineData(RuntimePlatform.IPhonePlayer, "1.0", "2.0", true)]
	[InlineData(RuntimePlatform.IPhonePlayer, "2.0", "1.0", false)]
	public void LoadServerInfoOpensUpdatePopupForANewerVersionOfItsPlatform(RuntimePlatform platform, string android, string ios, bool popup)
	{
		Application.platform = platform;
		// Only the two versions are served, to test the comparison apart from the rest of the
		// file.
		Start(Serve("<INFO><FORCE_ONLINE><SERVER_VERSION_ANDROID>" + android + "</SERVER_VERSION_ANDROID><SERVER_VERSION_IOS>" + ios + "</SERVER_VERSION_IOS></FORCE_ONLINE></INFO>"));
		Assert.Equal(popup, Find<Load_Server_Info>().Popup_Server_flag);
		// Popup is null-safe here: the implicit bool of Object gives false for null, and && then
		// skips the parent check.
		Assert.Equal(popup, Popup("Popup_Server") && Popup("Popup_Server").transform.parent == HUDRoot_Popup.go.transform);
	}
	
	[Fact]
	public void LoadServerInfoReadsDottedVersionsWhereTheDecimalMarkIsAComma()
	{
		// In de-DE the decimal mark is a comma; the dotted versions in ServerInfo.xml must still
		// give no update popup.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		Start(serverInfo);
		Assert.False(Find<Load_Server_Info>().Popup_Server_flag);
	}
	
	[Fact]
	public void LoadServerInfoEndsWithNothingSavedWhenTheUrlFails()
	{
		// The WWW stub catches the missing file and fills error, so the loader is expected to end
		// with no value saved.
		Start(new Uri(Path.Combine(AppContext.BaseDirectory, "missing.xml")).AbsoluteUri);
		Assert.True(Find<Load_Server_Info>().end_flag);
		Assert.Equal(0, ObscuredPrefs.GetInt("SERVER_COMBINE"));
	}
}
