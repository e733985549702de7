/*
 * Opens the code-entry window when its own collider is pressed while mt.clickLock is off: it
 * instantiates the "code" prefab from Resources and calls SetWin on its codeEnter.
 */
using UnityEngine;

public class gift : MonoBehaviour {
	public string code1, code2, code3;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonDown(0)&&!mt.clickLock){
			RaycastHit2D h = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition),Vector3.forward);

			if(h.collider!=null)
			{	
				if(h.collider.gameObject == gameObject)
				{
					OpenCodeBox();
				}
			}
		}
	}

	void OpenCodeBox()
	{
		codeEnter ce = ((GameObject)Instantiate(Resources.Load("code"),Vector3.zero, new Quaternion())).GetComponent<codeEnter>();
		ce.SetWin();
	}
}
