using System.Threading;

/// <summary>
/// Runs ThreadFunction on a background thread; the owner polls Update(), which calls OnFinished
/// on the polling thread once the work is done.
/// </summary>
public class ThreadedJob {

	private bool isDone;
	private bool aborted;
	private object handle = new object();
	private Thread thread;

	public bool IsDone{
		get{ lock(handle){ return isDone; } }
		set{ lock(handle){ isDone = value; } }
	}

	public virtual void Start(){
		thread = new Thread(run);
		thread.IsBackground = true;
		thread.Start();
	}

	// .NET can't abort a thread: the work runs on in the background and its result is dropped.
	public virtual void Abort(){
		lock(handle){ aborted = true; }
	}

	protected virtual void ThreadFunction(){}

	protected virtual void OnFinished(){}

	public virtual bool Update(){
		lock(handle){
			if(!isDone || aborted){
				return false;
			}
		}
		OnFinished();
		return true;
	}

	private void run(){
		ThreadFunction();
		IsDone = true;
	}
}
