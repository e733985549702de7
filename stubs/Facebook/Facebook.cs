// Stand-in for the Facebook Unity SDK (FB, FBResult, namespace Facebook): no account here; app requests are printed and answered through the callback.
using System.Collections.Generic;
using UnityEngine;

public delegate void FacebookDelegate(FBResult result);

public class FBResult {
	public FBResult(string text, string error = null) { Text = text; Error = error; }
	public string Text { get; private set; }
	public string Error { get; private set; }
}

public sealed class FB {
	public abstract class CompiledFacebookLoader {
		protected abstract Facebook.IFacebook fb { get; }
	}

	public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null) {
		string ids = to == null ? "" : string.Join(",", to);
		Host.Output.WriteLine("[facebook] request to " + ids + ": " + message);
		// The callback runs at once with a fixed result naming the ids in "to"; the real SDK calls
		// back only after its request dialog closes.
		if (callback != null) callback(new FBResult("{\"request\":\"1\",\"to\":\"" + ids + "\"}"));
	}
}

namespace Facebook {
	public interface IFacebook {}
	public class IOSFacebook : IFacebook {}
	public class FBComponentFactory {
		public enum IfNotExist { AddNew }
		public static T GetComponent<T>(IfNotExist ifNotExist) where T : new() { return new T(); }
	}
}
