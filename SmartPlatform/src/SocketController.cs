/*
 * Wraps connected sockets for a text exchange and keeps the wrappers in a list keyed by socket
 * handle. SocketClient runs a continuous asynchronous receive loop. It gathers ASCII text until no
 * more bytes are waiting, passes the accumulated text to the OnParser callback, and then starts
 * the next receive. Send writes ASCII text asynchronously and then invokes AcceptSever.
 * SocketClientList creates the wrappers, keeps at most one per socket handle, and removes a
 * wrapper once its disconnect completes.
 */
using System;
using System.Text;
using System.Net.Security;
using System.Net.Sockets;
using System.Threading;
using System.Collections.Generic;
using System.Web;
using System.Net.Http;
using System.Security.Principal;
using System.Text.Encodings.Web;
using System.Xml.Serialization;
using Microsoft.Win32.SafeHandles;
using Microsoft.Data.SqlClient;
using System.Data.Odbc;
using System.Diagnostics;
using System.Management;
using Microsoft.IdentityModel.Tokens;

/// <summary>
/// Holds state for an asynchronous call. Only Disconnect creates one, as the state object passed to
/// BeginDisconnect.
/// </summary>
public class StateObject
{
	public SocketClient workSocket;
	public const int BufferSize = 256;
	public byte[] buffer = new byte[256];
	public ActionResult sb = new ActionResult(ResultType.Success);
}

public class SocketClient : Disposable
{
	private SocketClientList Parent;

	public Socket Client;

	public HttpRun OnParser;

	/// <summary>
	/// Invoked after every Send.
	/// </summary>
	public AcceptSever AcceptSever;

	/// <summary>
	/// Matched without regard to case by SocketClientList.Find. It is empty until the caller sets
	/// it.
	/// </summary>
	public string UserKey = "";

	private ManualResetEvent receiveDone = new ManualResetEvent(false);

	private ManualResetEvent sendDone = new ManualResetEvent(false);

	private byte[] _buffer = new byte[1024];

	/// <summary>
	/// Text accumulated across receive callbacks until it is passed to OnParser. All callbacks of
	/// this instance share it.
	/// </summary>
	private string receivedText = "";

	public SocketClient(SocketClientList _Parent, Socket _Client)
	{
		Client = _Client;
		// Parent may remain null. DiscounnectCallback removes the wrapper inside a catch that
		// discards any exception.
		if (_Parent != null)
		{
			Parent = _Parent;
		}
	}

	public void Disconnect()
	{
		try
		{
			StateObject typeTobeRead = new StateObject();
			// Removal from the parent list happens in the completion callback, so the wrapper
			// stays listed until the disconnect finishes.
			Client.BeginDisconnect(reuseSocket: false, delegate(IAsyncResult ar)
			{
				DiscounnectCallback(ar);
			}, typeTobeRead);
		}
		catch (Exception ex)
		{
			Console.WriteLine(ex.ToString());
		}
	}

	private void DiscounnectCallback(IAsyncResult ar)
	{
		try
		{
			Parent.Remove(Client);
		}
		catch (Exception)
		{
		}
	}

	public void Receive(AdvUser User, RunOption RunOption)
	{
		try
		{
			// Starts the receive loop. ReceiveCallback issues each following receive itself, so
			// this needs to be called only once per connection.
			Client.BeginReceive(_buffer, 0, _buffer.Length, SocketFlags.None, new AsyncCallback(ReceiveCallback), Client);
		}
		catch (Exception ex)
		{
			Application.Savelog(User, RunOption, LogType.Error, ResultType.ErrorUnkonow, "Receive Socket", "Socket", ex.Message);
		}
	}

	private void ReceiveCallback(IAsyncResult ar)
	{
		Socket socket = (Socket)ar.AsyncState;
		if (!socket.Connected)
		{
			return;
		}
		using (AdvUser buser = new AdvUser())
		{
			using RunOption RunOption = new RunOption("Socket", ActType.none);
			try
			{
				// Each chunk holds at most 1024 bytes. It is decoded as ASCII and appended, and
				// bytes above 127 become '?'. Zero bytes means the peer has closed, so the socket
				// is closed and the loop ends.
				int bytesRead = socket.EndReceive(ar);
				if (bytesRead > 0)
				{
					byte[] received = new byte[bytesRead];
					Array.Copy(_buffer, received, bytesRead);
					receivedText += Encoding.ASCII.GetString(received);
				}
				else
				{
					socket.Close();
					return;
				}
			}
			catch (Exception ex)
			{
				Application.Savelog(buser, RunOption, LogType.Error, ResultType.ErrorUnkonow, "Receive Text", "Socket", ex.Message);
				return;
			}
			// If more bytes are already waiting, another receive is issued and parsing is put off,
			// so OnParser gets the whole burst at once. This receive goes through Receive, which
			// uses the Client field.
			if (socket.Available > 0)
			{
				Receive(buser, RunOption);
				return;
			}
			// The text is cleared after parsing even when OnParser throws, so the same text is
			// never passed to the parser twice.
			if (OnParser != null && !string.IsNullOrEmpty(receivedText))
			{
				try
				{
					Application.Savelog(buser, RunOption, LogType.Debug, ResultType.ErrorUnkonow, "Socket", "Receive Data", "Receive Length:" + receivedText.Length);
					OnParser(this, receivedText);
				}
				catch (Exception ex)
				{
					Application.Savelog(buser, RunOption, LogType.Error, ResultType.ErrorUnkonow, "Socket", "Receive Parsder:", ex.Message);
				}
				receivedText = string.Empty;
			}
			// The loop pauses for 100 ms and then starts a new receive on the same socket, so it
			// keeps running for as long as reads return data.
			Thread.Sleep(100);
			socket.BeginReceive(_buffer, 0, _buffer.Length, SocketFlags.None, new AsyncCallback(ReceiveCallback), socket);
		}
	}

	public void Send(AdvUser User, RunOption RunOption, string noidung)
	{
		Application.Savelog(User, RunOption, LogType.Debug, ResultType.ErrorUnkonow, "Socket", "Send Data", "Send Length:" + noidung.Length);
		byte[] bytes = Encoding.ASCII.GetBytes(noidung);
		// BeginSend returns before the data has gone out, and AcceptSever is invoked right away
		// rather than after SendCallback.
		Client.BeginSend(bytes, 0, bytes.Length, SocketFlags.None, new AsyncCallback(SendCallback), Client);
		if (AcceptSever != null)
		{
			AcceptSever();
		}
	}

	private void SendCallback(IAsyncResult AR)
	{
		try
		{
			((Socket)AR.AsyncState).EndSend(AR);
		}
		catch (Exception ex)
		{
			Console.WriteLine(ex.ToString());
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (!disposed)
		{
			disposed = true;
		}
		base.Dispose(true);
	}
}

public class SocketClientList : Disposable
{
	private DisposableList<SocketClient> Items = new DisposableList<SocketClient>();

	public SocketClient Add(Socket Client)
	{
		// Any existing wrapper for the same socket handle is removed first, so each socket is
		// listed once.
		Remove(Client);
		SocketClient socketClient = new SocketClient(this, Client);
		Items.Add(socketClient);
		return socketClient;
	}

	public int Count
	{
		get
		{
			if (Items != null)
			{
				return Items.Count;
			}
			return 0;
		}
	}

	public SocketClient this[int index]
	{
		get
		{
			// Returns null, and ignores a set, when the index is at or beyond Count.
			if (index < Count)
			{
				return Items[index];
			}
			return null;
		}
		set
		{
			if (index < Count)
			{
				Items[index] = value;
			}
		}
	}

	/// <summary>
	/// Returns the first client whose UserKey matches regardless of case, or null when none
	/// matches.
	/// </summary>
	public SocketClient Find(string UserKey)
	{
		UserKey = UserKey.ToLower();
		for (int i = 0; i < Items.Count; i++)
		{
			if (Items[i] != null && Items[i].UserKey != null && string.Equals(Items[i].UserKey, UserKey, StringComparison.OrdinalIgnoreCase))
			{
				return Items[i];
			}
		}
		return null;
	}

	public SocketClient this[string Handle]
	{
		get
		{
			for (int i = 0; i < Items.Count; i++)
			{
				// Handles are compared as strings, the same form that Remove(Socket) builds from
				// Client.Handle.
				if (Items[i] != null && Items[i].Client != null && Items[i].Client.Handle.ToString() == Handle)
				{
					return Items[i];
				}
			}
			return null;
		}
	}

	public void Remove(SocketClient Client)
	{
		if (Client != null)
		{
			Items.Remove(Client);
		}
	}

	/// <summary>
	/// Finds the wrapper by the socket's handle. A socket with no wrapper in the list is ignored.
	/// </summary>
	public void Remove(Socket Client)
	{
		SocketClient socketClient = this[Client.Handle.ToString()];
		if (socketClient != null)
		{
			Items.Remove(socketClient);
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (!disposed)
		{
			// Items.Dispose is called and the field is cleared, after which Count reports 0.
			if (disposing && Items != null)
			{
				Items.Dispose();
				Items = null;
			}
			disposed = true;
		}
		base.Dispose(true);
	}
}
