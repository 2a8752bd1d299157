/*
 * Awake saves this object in the static go, reachable without lookup.
 */
using UnityEngine;

public class HUDRoot_Popup : MonoBehaviour 
{
		public static GameObject go;
		
		void Awake()
		{
				go = gameObject;
		}
}
