/*
 * Wraps one native SQLite connection. open sets _conn and close releases it. Every execute method
 * goes through run, which does four steps: it compiles one statement, binds the list's values in
 * order to parameters 1 to n, steps the statement, and finalizes it. Failures come back as false
 * rather than as exceptions. Callers that must keep several statements together can take myLock
 * themselves and then use the _noLock variants. Each row comes back as an object array typed by
 * each column's storage class.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// One SQLite connection over the native library (P/Invoke, UTF-8 strings). Binds and reads
/// values by their runtime type; the locked methods take myLock, the _noLock ones expect the
/// caller to hold it.
/// </summary>
public class SQLite {

	const string lib = "e_sqlite3";

	public const int SQLITE_OK = 0;
	public const int SQLITE_ROW = 100;
	public const int SQLITE_DONE = 101;

	/// <summary>
	/// Tells SQLite to copy bound text and blobs before the bind call returns; the marshalled UTF-8
	/// buffer and pinned array do not outlive that call.
	/// </summary>
	public static readonly IntPtr SQLITE_TRANSIENT = (IntPtr)(-1);

	/// <summary>
	/// Zero means closed; run refuses to prepare on it and returns false.
	/// </summary>
	public IntPtr _conn = IntPtr.Zero;
	/// <summary>
	/// Public so callers can hold it across a sequence of _noLock calls.
	/// </summary>
	public object myLock = new object();

	[DllImport(lib)] static extern int sqlite3_open([MarshalAs(UnmanagedType.LPUTF8Str)] string filename, out IntPtr db);
	[DllImport(lib)] static extern int sqlite3_close(IntPtr db);
	[DllImport(lib)] static extern int sqlite3_column_count(IntPtr stmt);
	[DllImport(lib)] static extern int sqlite3_column_type(IntPtr stmt, int iCol);
	[DllImport(lib)] static extern IntPtr sqlite3_column_blob(IntPtr stmt, int iCol);
	[DllImport(lib)] static extern int sqlite3_bind_null(IntPtr stmt, int idx);

	[DllImport(lib)] public static extern int sqlite3_prepare_v2(IntPtr db, [MarshalAs(UnmanagedType.LPUTF8Str)] string zSql, int nByte, out IntPtr ppStmt, IntPtr pzTail);
	[DllImport(lib)] public static extern int sqlite3_step(IntPtr stmt);
	[DllImport(lib)] public static extern int sqlite3_finalize(IntPtr stmt);
	[DllImport(lib)] public static extern long sqlite3_last_insert_rowid(IntPtr db);
	[DllImport(lib)] public static extern int sqlite3_column_int(IntPtr stmt, int iCol);
	[DllImport(lib)] public static extern long sqlite3_column_int64(IntPtr stmt, int iCol);
	[DllImport(lib)] public static extern double sqlite3_column_double(IntPtr stmt, int iCol);
	[DllImport(lib)] public static extern IntPtr sqlite3_column_text(IntPtr stmt, int iCol);
	[DllImport(lib)] public static extern int sqlite3_column_bytes(IntPtr stmt, int iCol);
	[DllImport(lib)] public static extern int sqlite3_bind_int(IntPtr stmt, int idx, int value);
	[DllImport(lib)] public static extern int sqlite3_bind_int64(IntPtr stmt, int idx, long value);
	[DllImport(lib)] public static extern int sqlite3_bind_double(IntPtr stmt, int idx, double value);
	[DllImport(lib)] public static extern int sqlite3_bind_blob(IntPtr stmt, int idx, byte[] value, int n, IntPtr destructor);
	[DllImport(lib)] public static extern int sqlite3_bind_text(IntPtr stmt, int idx, [MarshalAs(UnmanagedType.LPUTF8Str)] string value, int n, IntPtr destructor);

	/// <summary>Opens (or creates) the file; false when it can't.</summary>
	public bool open(string path){
		lock(myLock){
			// sqlite3_open can hand back a handle even when it fails, so the failure path still
			// closes it and resets _conn to zero.
			if(sqlite3_open(path, out _conn) == SQLITE_OK){
				return true;
			}
			close();
			return false;
		}
	}

	public void close(){
		lock(myLock){
			if(_conn != IntPtr.Zero){
				sqlite3_close(_conn);
				_conn = IntPtr.Zero;
			}
		}
	}

	public bool executeNonSelect(string statement, ref List<object> binds){
		lock(myLock){
			return run(statement, binds, null);
		}
	}

	/// <summary>
	/// Rows are appended to the caller's list, so anything already in it is kept.
	/// </summary>
	public bool executeSelect(string statement, ref List<object> binds, ref List<object[]> results){
		lock(myLock){
			return run(statement, binds, results);
		}
	}

	public bool executeNonSelect_noLock(string statement, ref List<object> binds){
		return run(statement, binds, null);
	}

	public bool executeSelect_noLock(string statement, ref List<object> binds, ref List<object[]> results){
		return run(statement, binds, results);
	}

	// results == null: a write, which must step to DONE; else every row is appended.
	bool run(string statement, List<object> binds, List<object[]> results){
		IntPtr stmt;
		// Length -1 reads the SQL up to its terminator; only the first statement in the string is
		// compiled, since the tail pointer is not requested.
		if(_conn == IntPtr.Zero || sqlite3_prepare_v2(_conn, statement, -1, out stmt, IntPtr.Zero) != SQLITE_OK){
			return false;
		}
		bool ok = bind(stmt, binds);
		// Stays DONE when binding fails; the result is false anyway through ok.
		int step = SQLITE_DONE;
		// step is assigned before results is tested, so a write steps exactly once. Example: a
		// SELECT passed to executeNonSelect gets ROW on that step, the loop stops, and run returns
		// false.
		while(ok && (step = sqlite3_step(stmt)) == SQLITE_ROW && results != null){
			results.Add(readRow(stmt));
		}
		// Runs on every path after a successful prepare, including failed binds and step errors.
		sqlite3_finalize(stmt);
		// Any step code other than DONE, such as a constraint error, gives false; rows read before
		// it stay in results.
		return ok && step == SQLITE_DONE;
	}

	static bool bind(IntPtr stmt, List<object> binds){
		if(binds == null){
			return true;
		}
		for(int i = 0; i < binds.Count; ++i){
			object v = binds[i] is Func<object> ? ((Func<object>)binds[i])() : binds[i];	// a value taken when the job runs
			int r;
			if(v == null){
				// SQLite parameter indices start at 1, so list item i binds parameter i + 1.
				r = sqlite3_bind_null(stmt, i + 1);
			}else if(v is string){
				string s = (string)v;
				// The length is in UTF-8 bytes, not chars: "é" is 1 char but 2 bytes, and s.Length
				// would cut the text short.
				r = sqlite3_bind_text(stmt, i + 1, s, Encoding.UTF8.GetByteCount(s), SQLITE_TRANSIENT);
			}else if(v is byte[]){
				byte[] b = (byte[])v;
				r = sqlite3_bind_blob(stmt, i + 1, b, b.Length, SQLITE_TRANSIENT);
			}else if(v is float || v is double){
				// A float is widened to double, so SQLite stores REAL either way.
				r = sqlite3_bind_double(stmt, i + 1, Convert.ToDouble(v));
			}else{
				// ints, shorts, longs, bools and enums
				r = sqlite3_bind_int64(stmt, i + 1, Convert.ToInt64(v));
			}
			// The first failing bind stops the loop; the statement is then finalized without being
			// stepped.
			if(r != SQLITE_OK){
				return false;
			}
		}
		return true;
	}

	// Columns as long, double, string, byte[] or null.
	static object[] readRow(IntPtr stmt){
		object[] row = new object[sqlite3_column_count(stmt)];
		for(int c = 0; c < row.Length; ++c){
			// Codes 1 to 4 are SQLite's INTEGER, FLOAT, TEXT and BLOB. NULL (5) matches no case
			// and leaves the slot null.
			switch(sqlite3_column_type(stmt, c)){
			case 1:
				row[c] = sqlite3_column_int64(stmt, c);
				break;
			case 2:
				row[c] = sqlite3_column_double(stmt, c);
				break;
			case 3:
				IntPtr text = sqlite3_column_text(stmt, c);
				// The byte count is read after sqlite3_column_text, so it measures the UTF-8 text
				// just produced.
				row[c] = Marshal.PtrToStringUTF8(text, sqlite3_column_bytes(stmt, c));
				break;
			case 4:
				IntPtr blob = sqlite3_column_blob(stmt, c);
				byte[] bytes = new byte[sqlite3_column_bytes(stmt, c)];
				// A zero-length blob can give a null pointer, so the copy is skipped and an empty
				// array is stored.
				if(bytes.Length > 0){
					Marshal.Copy(blob, bytes, 0, bytes.Length);
				}
				row[c] = bytes;
				break;
			}
		}
		return row;
	}
}
