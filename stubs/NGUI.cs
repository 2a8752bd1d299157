// Stand-in for NGUI: the two members that the scripts call.
using UnityEngine;

public static class NGUITools
{
	public static void AddChild_NoCreateObject(GameObject parent, GameObject go)
	{
		go.transform.parent = parent.transform;
	}
}

public class UIJoystick : MonoBehaviour
{
	public Vector3 stick;
	
	public void ResetJoystick()
	{
		stick = Vector3.zero;
	}
}
