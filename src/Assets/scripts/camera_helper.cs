/*
 * Each frame, even in the editor, sets the orthographic size so the view spans targetWidth pixels:
 * targetWidth 640 on a 1280x720 screen gives 360 / 100 / 2 = 1.8.
 */
using UnityEngine;

[ExecuteInEditMode]
public class camera_helper : MonoBehaviour {
    public int targetWidth = 640;
    public float pixelsToUnits = 100f;

    void Start () { 
    }

    void Update () {
        int height = Mathf.RoundToInt((float)targetWidth / Screen.width * Screen.height);
        GetComponent<Camera>().orthographicSize = height / pixelsToUnits / 2;
    }
}
