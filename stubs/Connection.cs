// Stand-in for the game's multiplayer network SDK: line-based TCP client of the multiplayer server stand-in (stubs/Servers).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class Connection {
	TcpClient client;
	StreamWriter writer;
	ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
	volatile bool open;

	public bool Connect(string hostPort) {
		Disconnect();
		var c = new TcpClient();
		try {
			string hp = UnityEngine.Engine.Map(hostPort);
			int i = hp.LastIndexOf(':');
			if (!c.ConnectAsync(hp.Substring(0, i), int.Parse(hp.Substring(i + 1))).Wait(2000)) throw new TimeoutException();
		}
		catch (Exception) {
			c.Close();
			return false;
		}
		var utf8 = new UTF8Encoding(false);
		var q = lines = new ConcurrentQueue<string>();
		var r = new StreamReader(c.GetStream(), utf8);
		writer = new StreamWriter(c.GetStream(), utf8) { NewLine = "\n", AutoFlush = true };
		client = c;
		open = true;
		new Thread(() => {
			try {
				for (string l; (l = r.ReadLine()) != null; ) q.Enqueue(l);
			}
			catch (Exception) { }
			if (client == c) open = false;
		}) { IsBackground = true }.Start();
		return true;
	}

	public bool isConnected() {
		return open;
	}

	public void Send(string line) {
		var w = writer;
		if (!open || w == null) return;
		lock (w) try { w.WriteLine(line); } catch (Exception) { open = false; }
	}

	public string Receive() {
		return lines.TryDequeue(out string l) ? l : null;
	}

	public void Disconnect() {
		open = false;
		client?.Close();
		client = null;
		writer = null;
	}
}
