// Stand-in for the SmartFoxServer 2X client's data classes (Sfs2X.Entities.Data, Sfs2X.Util): SFSObject, SFSArray,
// ByteArray, and the binary form that the client stand-in and the game server stand-in send each other.
using System.Collections.Generic;
using System.IO;
using Sfs2X.Util;

namespace Sfs2X.Util {
	public class ByteArray {
		public ByteArray (byte[] data) { Bytes = data; }
		public byte[] Bytes { get; }
	}
}

namespace Sfs2X.Entities.Data {
	public interface ISFSArray {
		int Size ();
		bool GetBool (int index);
		int GetInt (int index);
		string GetUtfString (int index);
		ByteArray GetByteArray (int index);
		ISFSArray GetSFSArray (int index);
	}

	public class SFSArray : ISFSArray {
		internal readonly List<object> items = new List<object> ();
		public int Size () { return items.Count; }
		public void AddBool (bool value) { items.Add (value); }
		public void AddInt (int value) { items.Add (value); }
		public void AddUtfString (string value) { items.Add (value); }
		public void AddByteArray (ByteArray value) { items.Add (value); }
		public void AddSFSArray (ISFSArray value) { items.Add (value); }
		public bool GetBool (int index) { return (bool) items[index]; }
		public int GetInt (int index) { return (int) items[index]; }
		public string GetUtfString (int index) { return (string) items[index]; }
		public ByteArray GetByteArray (int index) { return (ByteArray) items[index]; }
		public ISFSArray GetSFSArray (int index) { return (ISFSArray) items[index]; }
	}

	public class SFSObject {
		internal readonly Dictionary<string, object> map = new Dictionary<string, object> ();
		public IEnumerable<string> GetKeys () { return map.Keys; }
		public object Get (string key) { return map[key]; }
		public void Put (string key, object value) { map[key] = value; }
		public void PutBool (string key, bool value) { map[key] = value; }
		public void PutInt (string key, int value) { map[key] = value; }
		public void PutUtfString (string key, string value) { map[key] = value; }
		public void PutSFSArray (string key, ISFSArray value) { map[key] = value; }
		public bool GetBool (string key) { return (bool) map[key]; }
		public int GetInt (string key) { return (int) map[key]; }
		public string GetUtfString (string key) { return (string) map[key]; }
		public ISFSArray GetSFSArray (string key) { return (ISFSArray) map[key]; }
		public SFSObject GetSFSObject (string key) { return (SFSObject) map[key]; }

		/// <summary>
		/// These bytes are this stub's own tagged format, which only NewFromBinaryData reads back,
		/// not the binary protocol the real ToBinary produces.
		/// </summary>
		public ByteArray ToBinary () {
			MemoryStream m = new MemoryStream ();
			Write (new BinaryWriter (m), this);
			return new ByteArray (m.ToArray ());
		}

		public static SFSObject NewFromBinaryData (ByteArray data) {
			return (SFSObject) Read (new BinaryReader (new MemoryStream (data.Bytes)));
		}

		static void Write (BinaryWriter w, object o) {
			// Only bool, int, string, ByteArray, SFSArray and SFSObject values get written here;
			// the real SFSObject also holds types such as long, double and null.
			switch (o) {
			case bool b: w.Write ((byte) 0); w.Write (b); break;
			case int i: w.Write ((byte) 1); w.Write (i); break;
			case string s: w.Write ((byte) 2); w.Write (s); break;
			case ByteArray a: w.Write ((byte) 3); w.Write (a.Bytes.Length); w.Write (a.Bytes); break;
			case SFSArray a:
				w.Write ((byte) 4); w.Write (a.items.Count);
				foreach (object x in a.items) Write (w, x);
				break;
			case SFSObject d:
				w.Write ((byte) 5); w.Write (d.map.Count);
				foreach (KeyValuePair<string, object> kv in d.map) { w.Write (kv.Key); Write (w, kv.Value); }
				break;
			}
		}

		static object Read (BinaryReader r) {
			switch (r.ReadByte ()) {
			case 0: return r.ReadBoolean ();
			case 1: return r.ReadInt32 ();
			case 2: return r.ReadString ();
			case 3: return new ByteArray (r.ReadBytes (r.ReadInt32 ()));
			case 4:
				SFSArray a = new SFSArray ();
				for (int n = r.ReadInt32 (); n > 0; n--) a.items.Add (Read (r));
				return a;
			default:
				SFSObject d = new SFSObject ();
				for (int n = r.ReadInt32 (); n > 0; n--) d.map[r.ReadString ()] = Read (r);
				return d;
			}
		}
	}
}
