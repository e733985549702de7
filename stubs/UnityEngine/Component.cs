// Stand-in for UnityEngine (Unity 4 engine API): Component, Behaviour, MonoBehaviour, coroutines.
using System;
using System.Collections;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public override string name { get => go?.name; set { if (go != null) go.name = value; } }
		public string tag { get => go.tag; set => go.tag = value; }
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public Rigidbody2D rigidbody2D => go.rigidbody2D;
		public Collider2D collider2D => go.collider2D;
		public Renderer renderer => go.renderer;
		public void SendMessage(string methodName) => go.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
	}

	public class Behaviour : Component {
		internal bool on = true;
		public bool enabled { get => on; set { if (on != value) { on = value; Host.EnabledChanged(this); } } }
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, live, started;
		public static void print(object message) => Debug.Log(message);
		public void Invoke(string methodName, float time) => Host.AddInvoke(this, methodName, time, -1);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Host.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => Host.invokes.RemoveAll(i => i.owner == (object)this);
		public void CancelInvoke(string methodName) => Host.invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName);
		public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal bool done;
		internal int frame;
	}
}
