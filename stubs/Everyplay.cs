// Stand-in for the Everyplay SDK: ready once initialized (a late subscriber is told at once); each call raises its events.
using System;

public class Everyplay {
	static bool ready;
	static Action<bool> readyForRecording;
	public static event Action<bool> ReadyForRecording {
		add { readyForRecording += value; if (ready) value(true); }
		remove { readyForRecording -= value; }
	}
	public static Action RecordingStarted, RecordingStopped;
	public static Action<int> UploadDidStart, UploadDidComplete;
	public static Action<int, float> UploadDidProgress;
	static int video;

	public static void Initialize() { ready = true; SA_Events.Live(ref readyForRecording)?.Invoke(true); }
	public static void Show() { UnityEngine.Host.Output.WriteLine("[everyplay] show"); }
	public static void StartRecording() { SA_Events.Live(ref RecordingStarted)?.Invoke(); }
	public static void StopRecording() { SA_Events.Live(ref RecordingStopped)?.Invoke(); }
	/// <summary>
	/// Raises upload start, full progress and completion at once, where Everyplay's sharing modal
	/// waits for the player to share.
	/// </summary>
	public static void ShowSharingModal() {
		video++;
		SA_Events.Live(ref UploadDidStart)?.Invoke(video);
		SA_Events.Live(ref UploadDidProgress)?.Invoke(video, 100f);
		SA_Events.Live(ref UploadDidComplete)?.Invoke(video);
	}
}
