/*
 * Downloads images by URL and turns them into sprites. The result goes onto a given renderer or
 * into mt.user1.ico or mt.user2.ico.
 */
using UnityEngine;
using System.Collections;

public class prepare : MonoBehaviour {

	public SpriteRenderer sp1;
	public SpriteRenderer sp2;

	void Awake()
	{
		// Registers this instance in mt.pre so that other code can start downloads through it.
		mt.pre = GetComponent<prepare>();
	}

	void Start () {
		
	}

	public void LoadImage(string url, SpriteRenderer sp)
	{
		// The coroutines are static, so they need this MonoBehaviour's StartCoroutine to run.
		StartCoroutine(LoadSpriteUrl(url, sp));
	}

	public void LoadImageUser1(string url)
	{
		StartCoroutine(LoadSpriteUrlUser1(url));
	}

	public void LoadImageUser2(string url)
	{
		StartCoroutine(LoadSpriteUrlUser2(url));
	}

	public static IEnumerator	LoadSpriteUrl(string url, SpriteRenderer sp) {
		WWW www= new WWW(url);
		
		yield return www;
		
		// On a failed request the target is left unchanged. The request is disposed either way.
		if (www.isDone && www.error == null)
		{
			sp.sprite = mt.CreateSpriteFromTexture(www.texture);
		}
		www.Dispose();
	}


	public static IEnumerator	LoadSpriteUrlUser1(string url) {
		WWW www= new WWW(url);
		
		yield return www;
		
		if (www.isDone && www.error == null)
		{
			mt.user1.ico = mt.CreateSpriteFromTexture(www.texture);
		}
		www.Dispose();
	}

	public static IEnumerator	LoadSpriteUrlUser2(string url) {
		WWW www= new WWW(url);
		
		yield return www;
		
		if (www.isDone && www.error == null)
		{
			mt.user2.ico = mt.CreateSpriteFromTexture(www.texture);
		}
		www.Dispose();
	}
}
