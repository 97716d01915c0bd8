using UnityEngine;
using System.Threading;
using System.Collections.Generic;

/// <summary>
/// Jobs are routed by id: at or below idMultistageEnd go to executeMultistage, below idNamedEnd
/// also call namedJobFinished.
/// </summary>
public abstract class DatabaseLegacy : MonoBehaviour {

	/**
	 * Event Ids below this value are treated as named events with Job.id field
	 * those with below 10K are executeMultiStage ids.
	 */
	public const int idMultistageEnd = 10000;
	/**
	 * Event ids below this value are named jobs, which are passed to namedJobFinished after execution
	 */
	public const int idNamedEnd = 20000;

	#region Fields

	const int threadSleepMillis = 500;
	protected Thread dbThread;

	protected List<Job> listJobsWaiting = new List<Job>(10);
	protected List<Job[]> listJobsWaiting_transaction = new List<Job[]>(3);

	protected List<Job> listJobsDone = new List<Job>(10);
	private List<Job> listCheckJobs = new List<Job>(10);
	private List<Job[]> listCheckJobs_transaction = new List<Job[]>(3);

	public sealed class Job{
		public bool errors;
		public string statement;
		public List<object> binds;
		public List<object[]> results;
		/// <summary>
		/// Starts at 20000 and increments before use, so generated ids begin at 20001, above the
		/// named range.
		/// </summary>
		private static int idCounter = idNamedEnd;

		/*
		 * Flag:
		 * 0 = not done
		 * 1 = done
		 */
		public byte done;

		public int id;


		public object customData;

		//Not for named jobs, but for queued jobs returns the rowid written in query
		//useful when querying guid primary key with sql set primary key autoincrement
		public long rowid;
		public Job()
		{
			//Curent id.
			idCounter++;
			id = Job.idCounter;
			errors = false;
			done = 0;
			rowid = 0;

			binds = null;
			results = null;
		}

		~Job(){
			//Collected but not done? Process it now
			if(done == 0){
				DatabaseLegacy db = DatabaseLegacy._instance;
				if(db != null){
					db.execute(this);
				}else{
					//Database killed on app close.. nothing we can do..
				}
			}
		}
	}

	//To close database connection properly we need to quit before real quit
	[System.NonSerialized]
	public SQLite db;
	protected string filepath;

	[System.NonSerialized]
	public bool startupDone;
	[System.NonSerialized]
	public int startupError;

	public static DatabaseLegacy _instance;

	protected bool runThread = true;


	/*
	 After starting the thread, call this function before terminating, which will
	 close db & and ther thread
	 */
	public void OnApplicationQuit(){

		// Stopping the thread before close keeps it from using a closed connection.
		runThread = false;
		if(dbThread != null && dbThread.IsAlive){
			if(!dbThread.Join(5000)){
				dbThread.Abort();
			}
		}
		//Since db thread was killed on close, thread before had lock on the database
		//with potenital dataloss. call close myself
		if(db != null){
			db.close();
		}

		quitting();
	}
	public abstract void quitting();

	protected abstract bool openDatabase();
	protected abstract void executeMultistage(Job job);
	protected abstract void namedJobFinished(ref Job job);
	protected abstract string idToString(int id);

	#endregion

	public bool allJobsDone{

		get{
			// Includes done jobs not yet collected; allWritesDone leaves them out.
			int len = listJobsWaiting.Count+listJobsWaiting_transaction.Count + listCheckJobs.Count + listCheckJobs_transaction.Count + listJobsDone.Count;
			return len == 0;
		}
	}
	public bool allWritesDone{
		get{
			int len = listJobsWaiting.Count+listJobsWaiting_transaction.Count + listCheckJobs.Count + listCheckJobs_transaction.Count;
			return len == 0;
		}
	}

	public void getFinishedJobs(ref List<Job> list){

		// Unlocked fast path; a job added just after this check is picked up on the next call.
		if(listJobsDone.Count == 0){return;}
		lock(listJobsDone){
			list.AddRange(listJobsDone);
			listJobsDone.Clear();

		}
	}

	/*
	 * Executes Job asynchronously in the sql database, returns immediately
	 * 
	 * Job will be added to the end
	 */
	public void executeAsync(Job job){
		
		lock(listJobsWaiting){
			listJobsWaiting.Add(job);
		}
	}

	/*
	 * Executes a job array in one thread, one transaction.
	 * Note! Any select queries done in transaction behave as if they were async, and place in the done job queue
	 */
	public void executeAsync(Job [] jobs){
		
		lock(listJobsWaiting_transaction){
			listJobsWaiting_transaction.Add(jobs);
		}
	}

	/*
	 * Executes untill finished on the calling thread.
	 */
	public void execute(Job job){

		// A null results list marks a write; callers must give a non-null list to get rows.
		if(job.id > idMultistageEnd){
			//Read query

			if(job.results == null){
				job.errors = !db.executeNonSelect(job.statement,ref job.binds);
			}else{
				job.errors = !db.executeSelect(job.statement,ref job.binds,ref job.results);
			}
			// rowid acts as a request flag; set it nonzero to receive the inserted rowid.
			if(job.rowid != 0){
				job.rowid = SQLite.sqlite3_last_insert_rowid(db._conn);
			}

			//Is it named job? free it
			if(job.id < idNamedEnd){
				namedJobFinished(ref job);
			}

		}else{
			executeMultistage(job);
		}

		
		job.done = 1;
	}
	/*
	 * Executes untill finished on the calling thread, holding the database lock.
	 */
	public void execute(Job [] jobs){

		// Holds the lock for the whole array so no other statement interleaves.
		lock(db.myLock){
			for(int c=0;c<jobs.Length;++c){
				Job job = jobs[c];
				if(job.id > idMultistageEnd){
					if(job.results == null){
						job.errors = !db.executeNonSelect_noLock(job.statement,ref job.binds);
					}else{
						job.errors = !db.executeSelect_noLock(job.statement,ref job.binds,ref job.results);
					}

					if(job.rowid != 0){
						job.rowid = SQLite.sqlite3_last_insert_rowid(db._conn);
					}

					if(job.id < idNamedEnd){
						namedJobFinished(ref job);
					}

				}else{
					executeMultistage(job);
				}

				job.done = 1;
			}
		}
	}

	protected void threadFunc(){
		if(!openDatabase()){
			startupDone = true;
			return;
		}

		startupDone = true;
			startupError = 0;
		for(;;){

			threadFunc_checkJobs();

			if(runThread){
				Thread.Sleep(threadSleepMillis);
			}else{
				break;
			}
		}
	}

	private void threadFunc_checkJobs(){

		int transactionLen = listJobsWaiting_transaction.Count;
		int len = listJobsWaiting.Count;

		if(len != 0){
			lock(listJobsWaiting){
				listCheckJobs.AddRange(listJobsWaiting);
				listJobsWaiting.Clear();
			}
		}

		if(transactionLen != 0){
			lock(listJobsWaiting_transaction){
				listCheckJobs_transaction.AddRange(listJobsWaiting_transaction);
				listJobsWaiting_transaction.Clear();

			}
		}

		len = listCheckJobs.Count;
		transactionLen = listCheckJobs_transaction.Count;

		if(len == 0 && transactionLen == 0){return;}

		// Here no rollback happens on failure; each job just records errors.
		for(int i = 0; i < transactionLen;++i){
			lock(db.myLock){
				//Multiple jobs in one transaction
				Job [] transJobs = listCheckJobs_transaction[i];

				for(int t=0;t<transJobs.Length;++t){
					Job job = transJobs[t];
					if(job.id > idMultistageEnd){

						//Are statements writes or reads. execute whichever fits
						if(job.results == null){
							job.errors = !db.executeNonSelect_noLock(job.statement,ref job.binds);
						}
						else{
							job.errors = !db.executeSelect_noLock(job.statement,ref job.binds,ref job.results);
						}

						if(job.rowid != 0)
						{
							job.rowid =SQLite.sqlite3_last_insert_rowid(db._conn);
						}

					}else{
						executeMultistage(job);
					}
					job.done = 1;
				}
				lock(listJobsDone){
					listJobsDone.AddRange(transJobs);
				}
			}
		}
		listCheckJobs_transaction.Clear();
		
		for(int i = 0; i < len;++i){
			Job job = listCheckJobs[i];

			if(job.id > idMultistageEnd){

				//Are statements writes or reads. execute whichever fits
				if(job.results == null){
					job.errors = !db.executeNonSelect(job.statement,ref job.binds);
				}else{
					job.errors = !db.executeSelect(job.statement,ref job.binds,ref job.results);
				}
				if(job.rowid != 0){
					job.rowid = SQLite.sqlite3_last_insert_rowid(db._conn);
				}

			}else{
				// Multistage jobs get the lock from here, since executeMultistage is not given
				// one.
				lock(db.myLock){
					executeMultistage(job);
				}
			}
			job.done = 1;

			lock(listJobsDone){
				listJobsDone.Add(job);
			}
		}

		listCheckJobs.Clear();
	}
}
