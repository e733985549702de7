// Stand-in for the VK plug-in (com.playGenesis.VkUnityPlugin): no VK account here; requests are printed and answered through the callback.
using System;
using UnityEngine;

namespace com.playGenesis.VkUnityPlugin {
	public class Error { public string error_msg; }
	public class VkResponseRaw { public string text; public Error ei; }
	public class VkApi : MonoBehaviour {
		/// <summary>
		/// Every call answers {"response":1} at once, never an error; the real plug-in waits on VK.
		/// </summary>
		public void Call(string requestString, Action<VkResponseRaw, object[]> callbackFunction, object[] data) {
			Host.Output.WriteLine("[vk] " + requestString);
			if (callbackFunction != null) callbackFunction(new VkResponseRaw { text = "{\"response\":1}" }, data);
		}
	}
}
