// Stand-in for the game server (a SmartFoxServer 2X zone with the game's extension), on loopback: login (a guest
// name when none is given), random rooms per level that pair two players, private rooms for invites, room
// messages relayed to the other player, leave notices, users online and user search.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

public class GameServer {
	class Client { public TcpClient tcp; public BinaryWriter w; public string name; public int id; public Room room; }
	class Room { public int id, level; public List<Client> users = new List<Client> (); }

	readonly TcpListener listener;
	readonly object lk = new object ();
	readonly List<Client> clients = new List<Client> ();
	readonly SortedDictionary<string, int> known = new SortedDictionary<string, int> ();	// every name logged in, with its last id
	readonly Dictionary<int, Room> rooms = new Dictionary<int, Room> (), waiting = new Dictionary<int, Room> ();
	int ids;
	public TextWriter Log = TextWriter.Null;

	public GameServer (int port) { listener = new TcpListener (IPAddress.Loopback, port); }
	public int Port { get { return ((IPEndPoint) listener.LocalEndpoint).Port; } }

	public GameServer Start () {
		listener.Start ();
		Accept (listener, Serve);
		return this;
	}

	public void Stop () {
		listener.Stop ();
		lock (lk) foreach (Client c in clients) c.tcp.Close ();
	}

	public static void Accept (TcpListener l, Action<TcpClient> serve) {
		new Thread (() => {
			try {
				while (true) {
					TcpClient t = l.AcceptTcpClient ();
					new Thread (() => serve (t)) { IsBackground = true }.Start ();
				}
			} catch (Exception) { }
		}) { IsBackground = true }.Start ();
	}

	void Serve (TcpClient tcp) {
		Client c = new Client { tcp = tcp, w = new BinaryWriter (tcp.GetStream ()) };
		BinaryReader r = new BinaryReader (tcp.GetStream ());
		lock (lk) clients.Add (c);
		try {
			while (true) {
				// Each message here is a little-endian Int32 length, then the SFSObject bytes,
				// read whole; SmartFoxServer 2X puts a header byte before the length.
				SFSObject m = SFSObject.NewFromBinaryData (new ByteArray (r.ReadBytes (r.ReadInt32 ())));
				lock (lk) Handle (c, m);
			}
		} catch (Exception) { }
		lock (lk) {
			Leave (c);
			clients.Remove (c);
			if (c.name != null) Log.WriteLine (c.name + " left the server");
		}
		tcp.Close ();
	}

	static void Emit (Client c, string e, params object[] kv) {
		SFSObject o = new SFSObject ();
		o.PutUtfString ("e", e);
		for (int i = 0; i < kv.Length; i += 2) o.Put ((string) kv[i], kv[i + 1]);
		byte[] b = o.ToBinary ().Bytes;
		try { c.w.Write (b.Length); c.w.Write (b); c.w.Flush (); } catch (Exception) { }
	}

	Client Online (string name) { return clients.Find (o => o.name == name); }

	void Handle (Client c, SFSObject m) {
		string r = m.GetUtfString ("r");
		if (r == "login") {
			string n = m.GetUtfString ("name");
			c.id = ++ids;
			// An empty name, or one already online, becomes "guest" plus the new id;
			// SmartFoxServer 2X names its guests "Guest#" and an id instead.
			c.name = n == "" || Online (n) != null ? "guest" + c.id : n;
			known[c.name] = c.id;
			Log.WriteLine (c.name + " logged in, id " + c.id);
			Emit (c, SFSEvent.LOGIN, "name", c.name, "id", c.id);
		}
		if (c.name == null) return;
		if (r == "leave") Leave (c);
		if (r == "msg" && c.room != null)
			foreach (Client o in c.room.users) if (o != c) Emit (o, SFSEvent.OBJECT_MESSAGE, "sender", c.name, "message", m.GetSFSObject ("message"));
		if (r == "ext") Extension (c, m.GetUtfString ("cmd"), m.GetSFSObject ("params"));
	}

	void Join (Client c, Room r) {
		Leave (c);
		r.users.Add (c);
		c.room = r;
		Log.WriteLine (c.name + " joined room " + r.id + " (" + r.users.Count + " in)");
		Emit (c, SFSEvent.ROOM_JOIN, "room", r.id, "users", r.users.Count);
		foreach (Client o in r.users) if (o != c) Emit (o, SFSEvent.USER_ENTER_ROOM, "user", c.name, "room", r.id);
	}

	void Leave (Client c) {
		Room r = c.room;
		if (r == null) return;
		r.users.Remove (c);
		c.room = null;
		Log.WriteLine (c.name + " left room " + r.id);
		foreach (Client o in r.users) Emit (o, SFSEvent.USER_EXIT_ROOM, "user", c.name, "room", r.id);
		if (r.users.Count == 0) {
			rooms.Remove (r.id);
			if (waiting.TryGetValue (r.level, out Room w) && w == r) waiting.Remove (r.level);
		}
	}

	Room NewRoom (int level) {
		Room r = new Room { id = ++ids, level = level };
		rooms[r.id] = r;
		return r;
	}

	void Extension (Client c, string cmd, SFSObject p) {
		SFSObject res = new SFSObject ();
		switch (cmd) {
		case "rand": // a random game: the room of this level where someone waits, else a new one to wait in
			int level = p.GetInt ("level");
			if (waiting.TryGetValue (level, out Room r) && !r.users.Contains (c)) waiting.Remove (level);
			else waiting[level] = r = NewRoom (level);
			Join (c, r);
			return;
		case "invite": // a private room to wait in; the invited user is asked
			Client to = clients.Find (o => o.id == p.GetInt ("id") && o.name != null);
			Room pr = NewRoom (-1);
			Join (c, pr);
			Log.WriteLine (c.name + " invites " + (to == null ? "nobody" : to.name));
			res.PutInt ("room", pr.id);
			res.PutUtfString ("name", c.name);
			if (to == null) Emit (c, SFSEvent.EXTENSION_RESPONSE, "cmd", "decline", "params", res);
			else Emit (to, SFSEvent.EXTENSION_RESPONSE, "cmd", "invite", "params", res);
			return;
		case "answer":
			if (!rooms.TryGetValue (p.GetInt ("room"), out Room ir) || ir.users.Count != 1) return;
			if (p.GetBool ("yes")) Join (c, ir);
			else Emit (ir.users[0], SFSEvent.EXTENSION_RESPONSE, "cmd", "decline", "params", res);
			return;
		case "online": // [name, id, online] for each name asked that the server has seen
			SFSArray a = new SFSArray ();
			ISFSArray names = p.GetSFSArray ("names");
			for (int i = 0; i < names.Size (); i++) {
				string name = names.GetUtfString (i);
				if (!known.TryGetValue (name, out int id)) continue;
				SFSArray e = new SFSArray ();
				e.AddUtfString (name);
				e.AddInt (id);
				e.AddBool (Online (name) != null);
				a.AddSFSArray (e);
			}
			res.PutSFSArray ("users", a);
			break;
		case "find": // [online, id, name, picture] of the users whose names hold the text, 20 from offset
			string text = p.GetUtfString ("text").ToLowerInvariant ();
			int offset = p.GetInt ("offset");
			List<string> found = known.Keys.Where (n => n.ToLowerInvariant ().Contains (text)).ToList ();
			SFSArray us = new SFSArray ();
			foreach (string n in found.Skip (offset).Take (20)) {
				SFSArray e = new SFSArray ();
				e.AddBool (Online (n) != null);
				e.AddUtfString (n);
				e.AddUtfString (n);
				e.AddByteArray (new ByteArray (new byte[0]));
				us.AddSFSArray (e);
			}
			res.PutSFSArray ("users", us);
			res.PutInt ("findcount", found.Count);
			res.PutInt ("offset", offset);
			res.PutInt ("count", us.Size ());
			break;
		}
		Emit (c, SFSEvent.EXTENSION_RESPONSE, "cmd", cmd, "params", res);
	}
}

// Stand-in for the update host that connection.cs asks: serves promotion/minihserver.txt (the game server's
// address) and promotion/version.txt (the current version) over plain HTTP on loopback.
public class UpdateHost {
	readonly TcpListener listener;
	readonly string server, version;

	public UpdateHost (int port, string server, string version) {
		listener = new TcpListener (IPAddress.Loopback, port);
		this.server = server;
		this.version = version;
	}

	public int Port { get { return ((IPEndPoint) listener.LocalEndpoint).Port; } }

	public UpdateHost Start () {
		listener.Start ();
		GameServer.Accept (listener, Serve);
		return this;
	}

	public void Stop () { listener.Stop (); }

	void Serve (TcpClient t) {
		using (t) {
			NetworkStream s = t.GetStream ();
			StreamReader rd = new StreamReader (s);
			string path = rd.ReadLine ()?.Split (' ')[1];
			while (!string.IsNullOrEmpty (rd.ReadLine ())) { }
			string body = path == "/promotion/minihserver.txt" ? server : path == "/promotion/version.txt" ? version : null;
			byte[] b = System.Text.Encoding.UTF8.GetBytes (body ?? "not found");
			s.Write (System.Text.Encoding.ASCII.GetBytes ("HTTP/1.1 " + (body == null ? "404 Not Found" : "200 OK")
				+ "\r\nContent-Type: text/plain\r\nContent-Length: " + b.Length + "\r\nConnection: close\r\n\r\n"));
			s.Write (b);
		}
	}
}
