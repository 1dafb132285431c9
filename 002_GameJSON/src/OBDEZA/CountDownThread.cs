/*
 * Runs a callback after a whole number of seconds by sleeping one second at a time on a separate
 * thread. The outer class keeps the settings and gives them to a new MyThread worker on each
 * Start, so one instance can run again once the previous run has ended. The callback runs on the
 * worker thread, not on the thread that called Start.
 */
using System;
using UnityEngine;
using System.Threading;


namespace OBDEZA
{
	public class CountDownThread
	{
		Thread myThread;
		System.Action onComplete;
		int second;

		public class MyThread
		{
			int second;
			System.Action onComplete;
			public MyThread(int second, System.Action onComplete){
				this.onComplete = onComplete;
				this.second = second;
			}
			public void countdown()
			{
				// A zero or negative count skips the loop, so the callback fires at once.
				for (int i=0; i < second; i++) 
				{
					System.Threading.Thread.Sleep(1000);
				}
				if (onComplete != null)
				{
					onComplete();
				}
			}
		}

		public CountDownThread (int second, System.Action onComplete)
		{

			this.second = second;
			this.onComplete = onComplete;
		}
		public void Start(){
			// Start does nothing while a countdown is still running, so a second call does not add
			// a second callback.
			if (myThread == null || myThread.IsAlive == false) {
				MyThread o = new MyThread (this.second, this.onComplete);
				myThread = new System.Threading.Thread (o.countdown);
				myThread.Start ();
			}
		}

		public void Stop()
		{
			if (myThread != null && myThread.IsAlive == true) {
				// Join waits for the aborted thread to end, so the countdown is over when Stop
				// returns.
				myThread.Abort ();
				myThread.Join ();
			}
		}
	}
}
