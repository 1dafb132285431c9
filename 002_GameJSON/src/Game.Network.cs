using System;
using System.Collections.Generic;

/// <summary>
/// Game.WebRequests's request path: CreateMultiTasks wraps one request task so its runs are counted (the
/// waiting state lasts while any is running), and WebRequest sends a NetworkManager request and
/// hands its reply to the caller.
/// </summary>
public partial class Game
{
	/// <summary>
	/// Request tasks started by CreateMultiTasks and not yet answered.
	/// </summary>
	public static int runningTasks { get; private set; }

	/// <summary>
	/// An action that runs task once per call, counted in runningTasks until its request is
	/// answered (WebRequest counts the answer).
	/// </summary>
	public static Action CreateMultiTasks(Action task)
	{
		return () => {
			runningTasks++;
			try
			{
				RunAction(task);
			}
			catch (Exception)
			{
				runningTasks = Math.Max(0, runningTasks - 1);
				throw;
			}
		};
	}

	/// <summary>
	/// Sends request (made by NetworkManager.GetRequest) and passes the reply to onReply. The
	/// waiting state shows until the reply.
	/// </summary>
	public static void WebRequest(URLRequest request, Action<URLRequest> onReply)
	{
		NetworkManager.Send(request, (URLRequest reply) => {
			runningTasks = Math.Max(0, runningTasks - 1);
			if (onReply != null)
			{
				onReply(reply);
			}
		});
	}
}
