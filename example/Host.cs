// The start: plays the engine's part for the scripts in src/. It builds the scene that they look for, runs Awake and
// then Start, hands each click to the scene in a frame of its own, then runs frames of 1/60 s until 31 s of game time
// have passed or quitting was asked, and last prints the scene.
//   dotnet run --project example -- [PLATFORM] [KEY=VALUE]... [CLICK]...
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class Host
{
	public static void Main(string[] args)
	{
		int first = 0;
		RuntimePlatform platform;
		Application.platform = RuntimePlatform.Android;
		if(args.Length > 0 && Enum.TryParse(args[0], out platform) && Enum.IsDefined(platform))
		{
			Application.platform = platform;
			first = 1;
		}
		
		while(first < args.Length && args[first].Contains("="))
		{
			string[] pref = args[first++].Split('=', 2);
			PlayerPrefs.SetInt(pref[0], int.Parse(pref[1]));
		}
		
		Build(new Uri(Path.GetFullPath("stubs/ServerInfo.xml")).AbsoluteUri);
		Begin();
		for(; first < args.Length; first++)
		{
			Frame(args[first]);
		}
		
		for(int frame = 0; frame < 31 * 60 && !Application.quitRequested; frame++)
		{
			Frame(null);
		}
		
		if(Application.quitRequested)
		{
			Debug.Log("Application.Quit was asked");
		}
		foreach(GameObject go in GameObject.scene)
		{
			Debug.Log("scene: " + go.name + (go.transform.parent ? " under " + go.transform.parent.gameObject.name : ""));
		}
	}
	
	// The scene that the scripts look for, each script with its inspector values; url points at the server info XML.
	public static void Build(string url)
	{
		new GameObject("HUDRoot_Popup").AddComponent<HUDRoot_Popup>();
		new GameObject("Player") { tag = "Player" };
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		new GameObject("Joystick") { tag = "NGUI_JOYSTICK" }.AddComponent<UIJoystick>();
		new GameObject("GameUI").AddComponent<GameUI>();
		new GameObject("HackCheck").AddComponent<HackCheck>();
		
		HackTest hackTest = new GameObject("HackTest").AddComponent<HackTest>();
		hackTest.Attack_Level = 100;
		hackTest.Defence_Level = 50;
		hackTest.Speed_Level = 30;
		hackTest.Strngth_Level = 20;
		
		LoadSceneObject loadSceneObject = new GameObject("LoadSceneObject").AddComponent<LoadSceneObject>();
		loadSceneObject.load_object_name = "Monster";
		loadSceneObject.transform.position = new Vector3(10, 0, 5);
		
		new GameObject("LoadXML").AddComponent<LoadXML>().url = url;
		new GameObject("Load_Server_Info").AddComponent<Load_Server_Info>().url = url;
		
		GameObject hackSearch = new GameObject("HackSearch");
		hackSearch.AddComponent<PhotonView>();
		HackSearch search = hackSearch.AddComponent<HackSearch>();
		search.check_flag = true;
		search.search_player_name = PhotonNetwork.player.name;
	}
	
	public static void Begin()
	{
		Send("Awake", method => true);
		Send("Start", method => true);
	}
	
	// One frame of 1/60 s: Update, then OnGUI with click as the button pressed; a click that no button takes
	// calls the public method of that name on every object that has one.
	public static void Frame(string click)
	{
		Time.deltaTime = 1.0f / 60;
		Send("Update", method => true);
		GUI.click = click;
		Send("OnGUI", method => true);
		if(GUI.click != null && Send(click, method => method.IsPublic) == 0)
		{
			Debug.Log("No button or method takes " + click);
		}
		GUI.click = null;
	}
	
	static int Send(string methodName, Func<MethodInfo, bool> accept)
	{
		int called = 0;
		foreach(GameObject go in GameObject.scene.ToArray())
		{
			called += go.Call(methodName, new object[0], accept);
		}
		return called;
	}
}
