/*
 * Declares the two camera capture kinds, thumbnail or full-size photo, with fixed integer values.
 */
using UnityEngine;

public enum AN_CameraCaptureType {
	Thumbnail = 0,
	FullSizePhoto = 1
}
