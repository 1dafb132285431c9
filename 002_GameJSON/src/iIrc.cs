/*
 * Callbacks for IRC private messages, channel messages, connects and disconnects.
 */
using System.Net.Security;

public interface iIrc
{
	void OnPm(string  user,string message);
	void OnMessage(string message,bool buffering);
	void OnConnected(string host,int port,string nick,string channel);
	void OnDisconnected();
}
