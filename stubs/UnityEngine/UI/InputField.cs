// Stand-in for UnityEngine.UI (Unity UI): InputField keeps its text.
namespace UnityEngine.UI {
	public class InputField : MonoBehaviour {
		string value = "";
		public string text { get => value; set => this.value = value ?? ""; }
	}
}
