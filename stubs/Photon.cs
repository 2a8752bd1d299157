// Stand-in for Photon PUN: a room in this one process, which is its only player and its master client.
// This process stands for every player in the room, so an RPC to others or to a player lands here.
using System;
using UnityEngine;

public class PunRPC : Attribute
{
}

public enum PhotonTargets { Others }

public class PhotonPlayer
{
	public string name;
	
	public PhotonPlayer(string name)
	{
		this.name = name;
	}
	
	public override string ToString()
	{
		return name;
	}
}

public static class PhotonNetwork
{
	public static bool isMasterClient = true;
	public static PhotonPlayer player = new PhotonPlayer("Player");
	
	public static PhotonPlayer[] playerList
	{
		get { return new PhotonPlayer[] { player }; }
	}
	
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		return (GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefabName), position, rotation);
	}
	
	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
	{
		return Instantiate(prefabName, position, rotation, group);
	}
}

public class PhotonView : MonoBehaviour
{
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		Call(methodName, parameters);
	}
	
	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		Call(methodName, parameters);
	}
	
	void Call(string methodName, object[] parameters)
	{
		if(gameObject.Call(methodName, parameters, method => method.IsDefined(typeof(PunRPC), false)) == 0)
		{
			Debug.Log("RPC " + methodName + " has no [PunRPC] receiver on " + gameObject.name);
		}
	}
}
