// Stand-in for the Unity engine, which is not rebuilt here: only the members that LoadCDNConfigJSON
// calls, and the engine's part of the life cycle that it needs (scene objects, Awake, Start, OnDestroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine {
	public class Object {
		public static implicit operator bool(Object obj) {
			return obj != null;
		}

		// No scene is ever loaded here, so every object outlives the loads already.
		public static void DontDestroyOnLoad(Object target) {
		}

		public static void Destroy(Object obj) {
			obj.OnDestroyed();
		}

		internal virtual void OnDestroyed() {
		}
	}

	public class GameObject : Object {
		static readonly List<GameObject> scene = new List<GameObject>();
		readonly List<MonoBehaviour> components = new List<MonoBehaviour>();
		public string name;

		public GameObject(string name) {
			this.name = name;
			scene.Add(this);
		}

		public static GameObject Find(string name) {
			return scene.Find(obj => obj.name == name);
		}

		public T AddComponent<T>() where T : MonoBehaviour, new() {
			T component = new T();
			components.Add(component);
			component.Message("Awake");
			return component;
		}

		public T GetComponent<T>() where T : MonoBehaviour {
			return (T)components.Find(component => component is T);
		}

		internal override void OnDestroyed() {
			scene.Remove(this);
			components.ForEach(component => component.Message("OnDestroy"));
		}
	}

	public class MonoBehaviour : Object {
		// Runs the coroutine to its end; a WWW that it yields is waited for when it is read.
		public void StartCoroutine(string methodName) {
			IEnumerator routine = (IEnumerator)Message(methodName);
			while (routine.MoveNext()) {
			}
		}

		internal object Message(string methodName) {
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return method == null ? null : method.Invoke(this, null);
		}
	}

	public class WWW : IDisposable {
		readonly HttpClient client = new HttpClient();
		readonly Task<string> download;

		public WWW(string url) {
			download = client.GetStringAsync(url);
		}

		public string error {
			get {
				try {
					download.Wait();
					return null;
				} catch (AggregateException e) {
					return e.InnerException.Message;
				}
			}
		}

		public string data {
			get { return error == null ? download.Result : null; }
		}

		public void Dispose() {
			client.Dispose();
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}
	}
}
