using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test starts the game afresh: an empty engine, its own PlayerPrefs file, mt's statics as at start-up,
// and the scenes and prefabs as the example registers them.
public abstract class GameTest : IDisposable {

	protected readonly StringWriter Log = new StringWriter ();
	/// <summary>
	/// Each test gets its own temp prefs file, deleted in Dispose, so saved values never carry
	/// between tests.
	/// </summary>
	readonly string prefs = Path.GetTempFileName ();

	/// <summary>
	/// mt and Host are static and shared by every test, which is why the assembly turns off
	/// parallel runs and this resets them first.
	/// </summary>
	protected GameTest () {
		Host.Reset ();
		Host.Output = Log;
		Host.UsePrefs (prefs);
		// A fixed seed makes the AI's random choices repeat from run to run.
		UnityEngine.Random.seed = 1;
		PlayerPrefs.SetInt ("firstgame", 1);	// the first-run gift of 1000 coins is had
		mt.money = mt.total_exp = mt.current_exp = mt.level_exp = 0;
		mt.user1 = new mt.user (); mt.user2 = new mt.user ();
		mt.mode = mt.fmode = gameModes.emodes.none;
		mt.player = mt.eplayer.none;
		mt.sreturn = null;
		mt.online = mt.clickLock = mt.AI = mt.kick = mt.motion = mt.findVel = false;
		mt.scoreP1 = mt.scoreP2 = mt.countkick = mt.bid = mt.maxGoals = 0;
		Scenes.RegisterAll ();
	}

	/// <summary>
	/// Virtual so a subclass can stop what it started before the host is reset.
	/// </summary>
	public virtual void Dispose () {
		Host.Reset ();
		File.Delete (prefs);
	}

	protected static T Find<T> () where T : UnityEngine.Object {
		return UnityEngine.Object.FindObjectOfType<T> ();
	}

	protected static GameObject Obj (string name) {
		return GameObject.Find (name);
	}

	protected static Vector2 At (string name) {
		return GameObject.Find (name).transform.position;
	}

	// loads a scene as the game does and lets its objects start
	protected static void Load (string scene) {
		Host.Load (scene);
		Host.Run (0.1f);
	}

	// taps an object by name and lets its Invokes run
	protected static void Tap (string name, float after = 0.5f) {
		Host.Tap (At (name));
		Host.Run (after);
	}
}
