using UnityEngine;
using System.Threading;
using System.Collections.Generic;

/// <summary>
/// Owns one SQLite connection and a worker thread that drains queued jobs every threadSleepMillis.
/// </summary>
public abstract class DatabaseBase : MonoBehaviour {

	public static DatabaseBase _instance;

	[System.NonSerialized]
	public SQLite db;
	protected string filepath;

	[System.NonSerialized]
	public bool startupDone;
	[System.NonSerialized]
	public int startupError;

	protected Thread dbThread;

	protected List<Job> jobsWaiting;
	protected List<Job[]> jobsWaiting_transaction;
	protected List<Job> jobsDone;

	private List<Job> _jobs;
	private List<Job[]> _jobs_transaction;

	protected bool runThread = true;

	protected int threadSleepMillis = 500;

	void Awake(){

		jobsWaiting = new List<Job>(10);
		jobsWaiting_transaction = new List<Job[]>(5);
		jobsDone = new List<Job>(10);

		_jobs = new List<Job>(10);
		_jobs_transaction = new List<Job[]>(5);

		db = new SQLite();
		dbThread = new Thread(threadFunc);
		_instance = this;

		// init runs before the thread starts so subclasses can set filepath for openDatabase.
		init();

		dbThread.Start();
	}

	/*
	 * After starting the thread, call this function before terminating, which will
	 * close db & and ther thread
	 */
	public void OnApplicationQuit(){

		runThread = false;
		if(dbThread != null && dbThread.IsAlive){
			if(!dbThread.Join(5000)){
				// Abort is the fallback after 5 s so quitting never hangs; db is closed afterwards
				// either way.
				dbThread.Abort();
			}
		}
		_instance = null;

		if(db != null){
			db.close();
		}

		quitting();
	}
	protected abstract void quitting();
	protected abstract void init();
	protected abstract bool openDatabase();

	/*
		Checks whether all jobs are done or not.
		I.e
		Jobs were not done if
		a) they were waiting to be executed
		b) They were being executed, but didn't yet call back
		c) They've finished but not called back yet

		 Since they might send data to other jobs.
	 */
	public bool allJobsDone(){
		// Counts are read without locks, so the answer is a snapshot only.
		int len = jobsWaiting.Count+jobsWaiting_transaction.Count + _jobs.Count + _jobs_transaction.Count + jobsDone.Count;
		return len == 0;
	}

	/*
	 * Begins an SQL transaction, for performing mulitple queries without Automatic Transaction
	 */
	public Job begin(){
		JobWriteDummy job = new JobWriteDummy("BEGIN;");
		return job;
	}

	/*
	 *  Commits the current SQL transaction
	 */
	public Job commit(){
		JobWriteDummy job = new JobWriteDummy("COMMIT;");
		return job;
	}

	/*
	 * Executes Job asynchronously in the sql database, returns immediately
	 * 
	 * Job will be added to the end
	 */
	public void executeAsync(Job job){
		
		lock(jobsWaiting){
			jobsWaiting.Add(job);
		}
	}
	/*
	 * Executes a string asynchornously, returns job immediatly.
	 */
	public Job executeAsync(string statement){
		JobWriteDummy job = new JobWriteDummy(statement);
		
		lock(jobsWaiting){
			jobsWaiting.Add(job);
		}

		return job;
	}

	/*
	 * Executes a job array in one thread, one transaction.
	 * Note! Any select queries done in transaction behave as if they were async, and place in the done job queue
	 */
	public void executeAsync(Job [] jobs){
		
		lock(jobsWaiting_transaction){
			jobsWaiting_transaction.Add(jobs);
		}
	}
	/// <summary>
	/// startupDone is set even on a failed open so waiters stop blocking; then no jobs are ever
	/// processed.
	/// </summary>
	protected void threadFunc(){
		if(!openDatabase()){
			startupDone = true;
			return;
		}

		startupDone = true;
			startupError = 0;
		for(;;){

			threadFunc_checkJobs();

			// When runThread is cleared the queues get one last drain before the loop exits.
			if(runThread){
				Thread.Sleep(threadSleepMillis);
			}else{
				break;
			}
		}
	}
	private void threadFunc_checkJobs(){

		// Counts are read unlocked as a cheap check; the real move happens under each list's lock.
		int transactionLen = jobsWaiting_transaction.Count;
		int len = jobsWaiting.Count;

		if(len != 0){
			lock(jobsWaiting){
				_jobs.AddRange(jobsWaiting);
				jobsWaiting.Clear();
			}
		}

		if(transactionLen != 0){
			lock(jobsWaiting_transaction){
				_jobs_transaction.AddRange(jobsWaiting_transaction);
				jobsWaiting_transaction.Clear();

			}
		}

		len = _jobs.Count;
		transactionLen = _jobs_transaction.Count;

		if(len == 0 && transactionLen == 0){return;}

		for(int i = 0; i < transactionLen;++i){
			//Multiple jobs in one transaction
			Job [] transJobs = null;
			// Holding myLock for the whole array keeps other statements from interleaving with the
			// transaction.
			lock(db.myLock){
				transJobs = _jobs_transaction[i];

				for(int t=0;t<transJobs.Length;++t){
					Job job = transJobs[t];

					//Are statements writes or reads. execute whichever fits
					if(job.read){

						executeSelect_noLock(job);

					}else{
						executeNonSelect_noLock(job);
					}
					// returnRowid acts as a request flag: any nonzero value asks for the last
					// inserted rowid.
					if(!job.errors && job.done == 0 && job.returnRowid != 0){
						job.returnRowid = SQLite.sqlite3_last_insert_rowid(db._conn);
					}

					//Transaction done succesfully!

					if(job.done == 0){
						job.done = 1;
					}else{
						//Something failed.
						//either way we reached something that is not done.. so we need to fail & rollback
						//Go to the last not done, mark as fail, fail all rest, and rollback that way!
						int lastNotDone = t;

						//Fail rest
						for(;lastNotDone<transJobs.Length;++lastNotDone){
							transJobs[lastNotDone].done = (short)JobDoneBase.ExecuteFail;
						}

						//Now roll back database since data is inproper

						JobWriteDummy rollback = new JobWriteDummy("ROLLBACK;");
						// The ROLLBACK only undoes work if the array opened with a BEGIN job; then the
						// earlier jobs fail too.
						if(executeNonSelect(rollback)){
							for(int d = 0; d < t; ++d){
								transJobs[d].done = (short)JobDoneBase.ExecuteFail;
							}
						}

						break;
					}
				}
			}

			// The whole array goes to done together, failed or not, so callers see all results at
			// once.
			if(transJobs != null){
				lock(jobsDone){
					jobsDone.AddRange(transJobs);
				}
				transJobs = null;
			}
		}
		_jobs_transaction.Clear();

		for(int i = 0; i < len;++i){
			Job job = _jobs[i];

			//Are statements writes or reads. execute whichever fits
			lock(db.myLock){
				if(job.read){
					executeSelect(job);

				}else{
					executeNonSelect(job);
				}
				if(!job.errors && job.done == 1 && job.returnRowid != 0){
					job.returnRowid = SQLite.sqlite3_last_insert_rowid(db._conn);
				}
			}

			//Is this job finished?
			if(job.done == 0){
				job.done = 1;
			}

			//All jobs go to done queue
			lock(jobsDone){
				jobsDone.Add(job);
			}
		}

		_jobs.Clear();
	}

	/*
	 * Bool return is whether the statement resulted in user query error...
	 * Since this is for NonSelect, typically user error means something went wrong!
	 */
	public bool executeNonSelect(string statement){
		JobWriteDummy job = new JobWriteDummy(statement);
		return executeNonSelect(job);
	}

	/*
	 * Bool return is whether the statement resulted in user query error...
	 * Since this is for NonSelect, typically user error means something went wrong!
	 */
	public bool executeNonSelect(Job job){

		lock(db.myLock){
			bool result = executeNonSelect_noLock(job);
			if(job.done == 0){
				job.done = 1;
			}
			return result;
		}
	}


	/**
	 * 
	 * Writes job out to database manually. 
		The JobDone has to be overwritten to reflect a fails to user
	 */
	public bool executeNonSelect_noLock(Job job){

		if(db._conn == System.IntPtr.Zero){
			job.done = (short)JobDoneBase.DatabaseNotOpen;
			return false;
		}

		string statement = job.getStatement();

		if(string.IsNullOrEmpty(statement)){
			job.done = (short)JobDoneBase.PrepareFailed;
			return false;
		}

		System.IntPtr myStatement;

		int result =SQLite.sqlite3_prepare_v2(db._conn,statement,System.Text.Encoding.UTF8.GetByteCount(statement),out myStatement,System.IntPtr.Zero);

		if(result != SQLite.SQLITE_OK){

			SQLite.sqlite3_finalize(myStatement);
			job.done = (short)JobDoneBase.PrepareFailed;
			return false;
		}
		job.writeValues(myStatement);

		if(job.errors){
			SQLite.sqlite3_finalize(myStatement);
			job.done = (short)JobDoneBase.BindValuesFail;
			return false;
		}

		//We assume that the code issued a non-select statement, it has to return BUSY, DONE or ERROR
		int returnValue = SQLite.sqlite3_step(myStatement);
		// Anything other than DONE, including ROW or BUSY, counts as a failure.
		if(returnValue != SQLite.SQLITE_DONE)
		{

			SQLite.sqlite3_finalize(myStatement);
			job.done = (short)JobDoneBase.ExecuteFail;

			
			return false;
		}

		SQLite.sqlite3_finalize(myStatement);

		return true;
	}


	/*
	 * Bool return is whether the statement resulted in user query error...
	 */
	public bool executeSelect(Job job){
		lock(db.myLock){
			bool result = executeSelect_noLock(job);
			if(job.done == 0){
				job.done = 1;
			}
			return result;
		}
	}
	/**
	 * 
	 * Writes job out to database manually. 
		The JobDone has to be overwritten to reflect a fails to user
	 */
	//Uses statement from job.getstatement!
	public bool executeSelect_noLock(Job job){

		if(db._conn == System.IntPtr.Zero){
			job.done = (short)JobDoneBase.DatabaseNotOpen;
			return false;
		}
		string statement = job.getStatement();

		if(string.IsNullOrEmpty(statement)){
			job.done = (short)JobDoneBase.PrepareFailed;
			return false;
		}

		System.IntPtr myStatement;

		int result =SQLite.sqlite3_prepare_v2(db._conn,statement,System.Text.Encoding.UTF8.GetByteCount(statement),out myStatement,System.IntPtr.Zero);

		if(result != SQLite.SQLITE_OK){
			SQLite.sqlite3_finalize(myStatement);
			job.done = (short)JobDoneBase.PrepareFailed;
			return false;
		}
		job.writeValues(myStatement);

		if(job.errors){
			SQLite.sqlite3_finalize(myStatement);
			job.done = (short)JobDoneBase.BindValuesFail;
			return false;
		}

		// At most 10001 rows are read per select; extra rows are dropped silently.
		int limit = 10000;
		int counter = 0;
		while(counter<=limit){
			counter++;
			int returnValue = SQLite.sqlite3_step(myStatement);

			//Things went good
			if(returnValue == SQLite.SQLITE_ROW){

				job.readValues(myStatement);

				// A read error stops reading but still returns true, with done set to
				// ReadValuesFail.
				if(job.errors){
					job.done = (short)JobDoneBase.ReadValuesFail;
					break;
				}

			}else if(returnValue == SQLite.SQLITE_OK || returnValue == SQLite.SQLITE_DONE){
				//We are done.
				break;

			}else{
				SQLite.sqlite3_finalize(myStatement);
				job.done = (short)JobDoneBase.ExecuteFail;
				return false;
			}
		}

		SQLite.sqlite3_finalize(myStatement);

		return true;
	}


	public enum JobDoneBase : short{
		NotDone = 0,		//Not done, duh
		Done = 1,				//Job is done, QUery was succesful... Code has user errors..
		DatabaseNotOpen = 2,		//Databse not open, job failed
		PrepareFailed = 3,			//Preparation failed. -> rollback
		BindValuesFail = 4,			//write values failed -> rollback
		ReadValuesFail = 5,			//Success, did not return a row. you've set some onError flag to return, error is on you.
		ExecuteFail = 6				//Whole thing failed, constraint violation etc. Need to rollback
	};



	public class JobWriteDummy : Job{
		public string statement;

		public JobWriteDummy(string statement) : base(1,false){
			this.statement = statement;
		}

		public override string getStatement()
		{
			return statement;
		}

		protected override void _writeValues()
		{
		}

		protected override void _readValues()
		{
		}
	}
	public class JobReadInt : Job {
		public string statement;
		public int value;
		public JobReadInt(string statement) : base(2,true){
			this.statement = statement;
		}
		public override string getStatement(){
			return statement;
		}
		protected override void _readValues(){
			value = readInt32();
		}
		protected override void _writeValues()
		{
			//No binds
		}

	}
	public class JobReadString : Job {
		public string statement;
		public string value;
		public JobReadString(string statement) : base(3,true){
			this.statement = statement;
		}
		public override string getStatement()
		{
			return statement;
		}
		protected override void _readValues()
		{
			value = readString();
		}
		protected override void _writeValues()
		{
		}
	}

	public delegate void OnDoneDelegate(Job job);

	/// <summary>
	/// Column indexes start at 0 for reads and 1 for binds, matching SQLite's column and parameter
	/// numbering.
	/// </summary>
	public abstract class Job {

		protected const bool READ = true;
		protected const bool WRITE_ONLY = false;

		public short id;
		public bool read;

		public int instanceID;

		public long returnRowid;

		/*
		 * Values of JobDoneBase
		 */
		public short done;

		public OnDoneDelegate onDone;
		public bool errors;

		public abstract string getStatement();

		protected abstract void _readValues();
		protected abstract void _writeValues();

		static int _instanceID = 0;
		protected Job(short id,bool read){
			// The first instance gets 1, so 0 never names a job.
			instanceID = Interlocked.Increment(ref _instanceID);

			this.id = id;
			this.read = read;
		}
		System.IntPtr ptr;
		int c;
		public void readValues(System.IntPtr ptr){
			this.ptr = ptr;
			c = 0;
			_readValues();
			this.ptr = System.IntPtr.Zero;
		}
		public void writeValues(System.IntPtr ptr){
			this.ptr = ptr;
			c = 1;
			_writeValues();
			this.ptr = System.IntPtr.Zero;
		}
		/// <summary>
		/// A job dropped before running is run from the finalizer thread, taking db.myLock there.
		/// </summary>
		~Job(){
			//Collected but not done? Process it now
			if(done == 0){
				DatabaseBase db = DatabaseBase._instance;
				if(db != null){
					if(read){
						db.executeSelect(this);
					}else{
						db.executeNonSelect(this);
					}
				}else{
					//Database killed on app close.. nothing we can do..
				}
			}
		}
		//Retun int16
		public short readInt16(){
			int val = SQLite.sqlite3_column_int(ptr, c++);
			// Clamps out-of-range column values to the short range instead of wrapping.
			if(val > short.MaxValue){
				val = short.MaxValue;
			}else if(val < short.MinValue){
				val = short.MinValue;
			}
			return (short) val;
		}
		//return int32
		public int readInt32(){
			int val = SQLite.sqlite3_column_int(ptr, c++);
			return val;
		}

		//Return integer64
		public long readInt64(){
			long val = SQLite.sqlite3_column_int64(ptr, c++);
			return val;
		}
		//return float32
		public float readFloat(){
			double val = SQLite.sqlite3_column_double(ptr, c++);
			return (float)val;
		}
		//return double in C#
		public double readDouble(){
			double val = SQLite.sqlite3_column_double(ptr, c++);
			return val;
		}
		//return string
		public string readString(){
			System.IntPtr utf8begin = SQLite.sqlite3_column_text(ptr, c);
			int nbytes = SQLite.sqlite3_column_bytes(ptr,c++);
			byte [] bytes = new byte[nbytes];
			// A NULL column has no text pointer and reads as empty.
			if(nbytes > 0){
				System.Runtime.InteropServices.Marshal.Copy(utf8begin,bytes,0,nbytes);
			}

			return System.Text.Encoding.UTF8.GetString(bytes);
		}
		//return  length + byte []
		public byte[] readByteArray(){
			// Reads through the text accessor, so a blob column is converted to text first.
			System.IntPtr utf8begin = SQLite.sqlite3_column_text(ptr, c);
			int nbytes = SQLite.sqlite3_column_bytes(ptr,c++);
			byte [] bytes = new byte[nbytes];
			// A NULL column has no text pointer and reads as empty.
			if(nbytes > 0){
				System.Runtime.InteropServices.Marshal.Copy(utf8begin,bytes,0,nbytes);
			}

			return bytes;
		}
		public void writeInt16(short value){
			if( SQLite.sqlite3_bind_int(ptr, c++, value) != SQLite.SQLITE_OK){
				errors = true;
			}
		}
		public void writeInt32(int value){
			if( SQLite.sqlite3_bind_int(ptr, c++, value) != SQLite.SQLITE_OK){
				errors = true;
			}
		}
		public void writeInt64(long value){
			if( SQLite.sqlite3_bind_int64(ptr, c++, value) != SQLite.SQLITE_OK){
				errors = true;
			}
		}
		public void writeFloat(float value){
			if( SQLite.sqlite3_bind_double(ptr, c++, value) != SQLite.SQLITE_OK){
				errors = true;
			}
		}
		public void writeDouble(double value){
			if( SQLite.sqlite3_bind_double(ptr, c++, value) != SQLite.SQLITE_OK){
				errors = true;
			}
		}
		public void writeByteArray(byte [] value){
			// -1 as the destructor asks SQLite to copy the data, so the managed array may move
			// afterwards.
			if( SQLite.sqlite3_bind_blob(ptr, c++, value, value.Length,SQLite.SQLITE_TRANSIENT) != SQLite.SQLITE_OK){
				errors = true;
			}
		}
		public void writeString(string value){
			// Byte count, not char count, since SQLite needs the UTF-8 length.
			int byteCount = System.Text.Encoding.UTF8.GetByteCount(value);
			if( SQLite.sqlite3_bind_text(ptr, c++, value, byteCount,SQLite.SQLITE_TRANSIENT) != SQLite.SQLITE_OK){
				errors = true;
			}
		}


	}
}
