using UnityEngine;

public class soundGoalFoal : MonoBehaviour {

    public AudioClip sound;
    public float volume = 0.3f;

    public void PlaySound()
    {
        if (sound != null)
        { AudioSource.PlayClipAtPoint(sound, Vector3.zero, volume); }
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
