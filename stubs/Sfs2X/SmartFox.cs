// Stand-in for the SmartFoxServer 2X C# client (Sfs2X): connects over TCP to the game server stand-in
// (stubs/server), sends requests as SFSObjects and, as the real client does in ThreadSafeMode, reads on a
// background thread and hands the server's events to the listeners when the game calls ProcessEvents.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;

namespace Sfs2X.Entities { }

namespace Sfs2X.Core {
	public delegate void EventListenerDelegate (BaseEvent evt);

	public class BaseEvent {
		public BaseEvent (string type, Dictionary<string, object> args) { Type = type; Params = args; }
		public string Type { get; }
		public Dictionary<string, object> Params { get; }
	}

	public static class SFSEvent {
		public const string CONNECTION = "connection", CONNECTION_LOST = "connectionLost", LOGIN = "login",
			ROOM_JOIN = "roomJoin", USER_ENTER_ROOM = "userEnterRoom", USER_EXIT_ROOM = "userExitRoom",
			OBJECT_MESSAGE = "objectMessage", EXTENSION_RESPONSE = "extensionResponse";
	}
}

namespace Sfs2X.Requests {
	public interface IRequest {
		SFSObject Message { get; }
	}

	public abstract class BaseRequest : IRequest {
		protected BaseRequest (string type) { Message.PutUtfString ("r", type); }
		public SFSObject Message { get; } = new SFSObject ();
	}

	public class LoginRequest : BaseRequest {
		public LoginRequest (string userName) : base ("login") { Message.PutUtfString ("name", userName); }
	}

	public class LeaveRoomRequest : BaseRequest {
		public LeaveRoomRequest () : base ("leave") { }
	}

	// to the other users of the room
	public class ObjectMessageRequest : BaseRequest {
		public ObjectMessageRequest (SFSObject obj) : base ("msg") { Message.Put ("message", obj); }
	}

	// to the zone's extension: the game's own commands
	public class ExtensionRequest : BaseRequest {
		public ExtensionRequest (string extCmd, SFSObject prms) : base ("ext") {
			Message.PutUtfString ("cmd", extCmd);
			Message.Put ("params", prms);
		}
	}
}

namespace Sfs2X {
	public class SmartFox {
		readonly Dictionary<string, EventListenerDelegate> listeners = new Dictionary<string, EventListenerDelegate> ();
		readonly Queue<BaseEvent> events = new Queue<BaseEvent> ();
		TcpClient tcp;
		BinaryWriter writer;
		bool closed;

		public void AddEventListener (string eventType, EventListenerDelegate listener) {
			listeners.TryGetValue (eventType, out EventListenerDelegate d);
			listeners[eventType] = d + listener;
		}

		public void Connect (string host, int port) {
			new Thread (() => {
				bool connected = false;
				try {
					tcp = new TcpClient (host, port);
					if (closed) tcp.Close ();
					writer = new BinaryWriter (tcp.GetStream ());
					connected = true;
					Dispatch (SFSEvent.CONNECTION, "success", true);
					BinaryReader r = new BinaryReader (tcp.GetStream ());
					while (true) {
						SFSObject m = SFSObject.NewFromBinaryData (new ByteArray (r.ReadBytes (r.ReadInt32 ())));
						Dictionary<string, object> args = new Dictionary<string, object> ();
						// Every key of the server's message becomes an event parameter as it
						// stands, with "e" naming the event, so events carry whatever plain values
						// the server puts there instead of the real client's User and Room
						// objects.
						foreach (string k in m.GetKeys ()) args[k] = m.Get (k);
						lock (events) events.Enqueue (new BaseEvent (m.GetUtfString ("e"), args));
					}
				} catch (Exception) {
					if (connected) Dispatch (SFSEvent.CONNECTION_LOST, "reason", "closed");
					else Dispatch (SFSEvent.CONNECTION, "success", false);
				}
			}) { IsBackground = true }.Start ();
		}

		void Dispatch (string type, string key, object value) {
			lock (events) events.Enqueue (new BaseEvent (type, new Dictionary<string, object> { { key, value } }));
		}

		public void Send (IRequest request) {
			if (writer == null) return;
			byte[] b = request.Message.ToBinary ().Bytes;
			try {
				lock (writer) { writer.Write (b.Length); writer.Write (b); writer.Flush (); }
			} catch (IOException) { }
		}

		public void ProcessEvents () {
			while (true) {
				BaseEvent e;
				lock (events) {
					if (events.Count == 0) return;
					e = events.Dequeue ();
				}
				if (listeners.TryGetValue (e.Type, out EventListenerDelegate d)) d (e);
			}
		}

		public void Disconnect () {
			closed = true;
			if (tcp != null) tcp.Close ();
		}
	}
}
