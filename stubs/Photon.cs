// Stand-in for Photon PUN: a room in this one process, which is its only player and, while isMasterClient holds, its master client.
// This process stands for every player in the room, so an RPC to others or to a player lands here.
using System;
using System.Linq;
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
	
	// Only the local player can be this room's master client.
	public bool isMasterClient
	{
		get { return this == PhotonNetwork.player && PhotonNetwork.isMasterClient; }
	}
	
	public override string ToString()
	{
		return name;
	}
}

public class PhotonMessageInfo
{
	public PhotonPlayer sender;
	
	public PhotonMessageInfo(PhotonPlayer sender)
	{
		this.sender = sender;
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
	
	// A receiver whose last parameter is a PhotonMessageInfo gets one too, sent by the local player.
	void Call(string methodName, object[] parameters)
	{
		object[] withInfo = parameters.Append(new PhotonMessageInfo(PhotonNetwork.player)).ToArray();
		if(gameObject.Call(methodName, parameters, method => method.IsDefined(typeof(PunRPC), false))
			+ gameObject.Call(methodName, withInfo, method => method.IsDefined(typeof(PunRPC), false)
				&& method.GetParameters().Last().ParameterType == typeof(PhotonMessageInfo)) == 0)
		{
			Debug.Log("RPC " + methodName + " has no [PunRPC] receiver on " + gameObject.name);
		}
	}
}
