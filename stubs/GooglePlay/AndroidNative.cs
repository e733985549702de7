// Stand-in for the Android Native plug-in's dialogs, messages and Google+ button: printed to Host.Output, answered by the host.
using System;
using UnityEngine;

public enum AndroidDialogResult { YES, NO }

public class AndroidDialog {
	public static AndroidDialog last;
	public Action<AndroidDialogResult> OnComplete = delegate {};
	public static AndroidDialog Create(string title, string message, string yes, string no) {
		Host.Output.WriteLine("[dialog] " + title + ": " + message + " (" + yes + " / " + no + ")");
		return last = new AndroidDialog();
	}
	// host side: the player answers the open dialog
	public static void Answer(bool yes) {
		AndroidDialog d = last;
		last = null;
		d.OnComplete(yes ? AndroidDialogResult.YES : AndroidDialogResult.NO);
	}
}

public class AndroidMessage {
	public static AndroidMessage Create(string title, string message) {
		Host.Output.WriteLine("[message] " + title + ": " + message);
		return new AndroidMessage();
	}
}

public enum AN_PlusBtnSize { SIZE_STANDARD }
public enum AN_PlusBtnAnnotation { ANNOTATION_BUBBLE }

public class AN_PlusButton {
	public static AN_PlusButton last;
	public Action ButtonClicked = delegate {};
	public string url;
	public int x, y;
	public AN_PlusButton(string url, AN_PlusBtnSize size, AN_PlusBtnAnnotation annotation) { this.url = url; last = this; }
	public void SetPosition(int x, int y) { this.x = x; this.y = y; }
	// host side: the player presses the button
	public void Press() { ButtonClicked(); }
}
