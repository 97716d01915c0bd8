using System.Threading;

/// <summary>Runs ThreadFunction on a background thread; the owner polls IsDone.</summary>
public class ThreadedJob {

	private volatile bool isDone;

	public bool IsDone{
		get{ return isDone; }
	}

	public void Start(){
		Thread thread = new Thread(() => { ThreadFunction(); isDone = true; });
		thread.IsBackground = true;
		thread.Start();
	}

	protected virtual void ThreadFunction(){}
}
