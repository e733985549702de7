// Stand-in for Stan's Assets' SA_Singleton<T>: the plug-ins' singleton component, created on first use on a persistent GameObject.
using System;
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	static T _instance;
	public static T instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<T>();
			}
			return _instance;
		}
	}
}

// the plug-ins' static callbacks skip (and drop) handlers of components already destroyed, as after Host.Reset
public static class SA_Events {
	public static T Live<T>(ref T d) where T : Delegate {
		if (d != null) foreach (Delegate x in d.GetInvocationList()) if (x.Target is UnityEngine.Object o && o == null) d = (T)Delegate.Remove(d, x);
		return d;
	}
}
