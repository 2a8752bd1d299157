// Stand-in for the Unity engine: the members that the scripts in src/ call, and those that the host in example/
// needs to play the engine's part. The scene is a plain list of objects; nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		
		public override string ToString()
		{
			return name;
		}
		
		/// <summary>
		/// Only a null reference gives false here; in Unity a destroyed object also converts to
		/// false.
		/// </summary>
		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null);
		}
		
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = (GameObject)original;
			// The clone copies only the name, tag, position and rotation, with no components or
			// children, unlike Unity, which copies the whole object.
			GameObject clone = new GameObject(source.name + "(Clone)");
			clone.tag = source.tag;
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return clone;
		}
	}
	
	public class GameObject : Object
	{
		public static List<GameObject> scene = new List<GameObject>();
		
		public string tag = "Untagged";
		public Transform transform;
		List<Component> components = new List<Component>();
		
		public GameObject(string name) : this(name, true)
		{
		}
		
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			if(inScene)
			{
				scene.Add(this);
			}
		}
		
		public static GameObject FindWithTag(string tag)
		{
			return scene.Find(go => go.tag == tag);
		}
		
		public T AddComponent<T>() where T : Component, new()
		{
			// No Awake runs on the new component here, unlike Unity, which runs it at once on an
			// active object; the host sends Awake itself.
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}
		
		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}
		
		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Send(methodName, new object[0], options);
		}
		
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Send(methodName, new object[] { value }, options);
		}
		
		void Send(string methodName, object[] args, SendMessageOptions options)
		{
			if(Call(methodName, args, method => true) == 0 && options == SendMessageOptions.RequireReceiver)
			{
				Debug.Log("SendMessage " + methodName + " has no receiver on " + name);
			}
		}
		
		// Calls the method of that name that accept allows, private ones too, on each component; returns how many were called.
		public int Call(string methodName, object[] args, Func<MethodInfo, bool> accept)
		{
			int called = 0;
			foreach(Component component in components.ToArray())
			{
				MethodInfo method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length && accept(m));
				if(method != null)
				{
					method.Invoke(component, args);
					called++;
				}
			}
			return called;
		}
	}
	
	public class Component : Object
	{
		public GameObject gameObject;
		
		public Transform transform
		{
			get { return gameObject.transform; }
		}
		
		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
		
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			gameObject.SendMessage(methodName, value, options);
		}
	}
	
	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Transform parent;
	}
	
	public class MonoBehaviour : Component
	{
		// Runs the named coroutine to its end; each WWW that it yields has finished already.
		public void StartCoroutine(string methodName)
		{
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			IEnumerator routine = (IEnumerator)method.Invoke(this, null);
			// The whole routine runs inside this call, unlike Unity, which runs the first step at
			// once and later steps on later frames.
			while(routine.MoveNext())
			{
			}
		}
	}
	
	public class Camera : Component
	{
		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindWithTag("MainCamera");
				return go ? go.GetComponent<Camera>() : null;
			}
		}
	}
	
	public struct Vector3
	{
		public static readonly Vector3 zero = new Vector3(0, 0, 0);
		public float x, y, z;
		
		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}
	
	public struct Quaternion
	{
		public static readonly Quaternion identity = new Quaternion { w = 1 };
		public float x, y, z, w;
	}
	
	public struct Rect
	{
		public float x, y, width, height;
		
		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}
	
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	
	public enum RuntimePlatform { OSXEditor, IPhonePlayer, Android, LinuxPlayer }
	
	public static class Screen
	{
		public static int width = 1280;
	}
	
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}
	
	public static class Resources
	{
		// Missing art: a blank prefab, named and tagged by its path, that joins the scene only when it is instantiated.
		public static Object Load(string path)
		{
			return new GameObject(path, false) { tag = path };
		}
	}
	
	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static bool quitRequested;
		
		public static void Quit()
		{
			// Only a flag is set and the program goes on, unlike Unity, which ends a player build.
			quitRequested = true;
		}
	}
	
	public static class Time
	{
		public static float deltaTime;
	}
	
	public static class GUI
	{
		// The label of the button that the host has clicked, until a button takes it.
		public static string click;
		
		/// <summary>
		/// The position is ignored and nothing is drawn; true comes only when text equals the label
		/// the host clicked.
		/// </summary>
		public static bool Button(Rect position, string text)
		{
			if(click != text)
			{
				return false;
			}
			click = null;
			return true;
		}
	}
	
	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get { return Environment.MachineName; }
		}
	}
	
	public static class PlayerPrefs
	{
		static Dictionary<string, int> ints = new Dictionary<string, int>();
		
		public static int GetInt(string key)
		{
			int value;
			ints.TryGetValue(key, out value);
			return value;
		}
		
		public static void SetInt(string key, int value)
		{
			ints[key] = value;
		}
		
		public static void DeleteAll()
		{
			ints.Clear();
		}
	}
	
	public class WWW
	{
		static HttpClient http = new HttpClient();
		
		public string text;
		public string error;
		
		// Fetches url (http, or file://) at once; error holds why it failed.
		public WWW(string url)
		{
			try
			{
				Uri uri = new Uri(url);
				text = uri.IsFile ? File.ReadAllText(uri.LocalPath) : http.GetStringAsync(uri).Result;
			}
			catch(Exception e)
			{
				error = e.GetBaseException().Message;
			}
		}
	}
}
