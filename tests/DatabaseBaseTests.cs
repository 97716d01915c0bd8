/*
 * Runs DatabaseBase against a file in a new temporary directory. start resets the engine, points
 * DataPath at that directory and waits until the subclass reports startupDone. Jobs queued with
 * executeAsync finish over later frames. The test's ItemDatabase empties jobsDone in its Update,
 * which waitFor drives by running Engine.Frame, so allJobsDone can turn true. Each test calls
 * OnApplicationQuit in finally, so the database is shut down even when an assertion fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// DatabaseBase through a subclass of its caller's, on a temp file.
public class DatabaseBaseTests
{
	/// <summary>
	/// Overrides init to place the file under Engine.DataPath with a 10 ms sleep, and openDatabase
	/// to create the items table on every open. Creating the table on each open works because every
	/// test starts in a new directory.
	/// </summary>
	class ItemDatabase : DatabaseBase
	{
		public int finished;

		protected override void init()
		{
			filepath = Path.Combine(Engine.DataPath, "items.db");
			threadSleepMillis = 10;
		}

		protected override bool openDatabase()
		{
			// The && means a failed open skips the CREATE and reports false.
			return db.open(filepath) && executeNonSelect("CREATE TABLE items(name TEXT PRIMARY KEY, count INTEGER, weight REAL, data BLOB)");
		}

		protected override void quitting() { }

		// The caller collects the finished jobs, which lets allJobsDone become true.
		void Update()
		{
			lock (jobsDone)
			{
				finished += jobsDone.Count;
				jobsDone.Clear();
			}
		}
	}

	class Insert : DatabaseBase.Job
	{
		string name;
		public Insert(string name) : base(10, WRITE_ONLY) { this.name = name; returnRowid = 1; }
		public override string getStatement() { return "INSERT INTO items VALUES(?, ?, ?, ?)"; }
		/// <summary>
		/// Binds four values in statement order: the name, its length as count, half its length as
		/// weight and a two-byte blob. For "ab" that gives 2, 1.0 and 2 bytes.
		/// </summary>
		protected override void _writeValues() { writeString(name); writeInt32(name.Length); writeDouble(name.Length / 2.0); writeByteArray(new byte[] { 1, 2 }); }
		protected override void _readValues() { }
	}

	class ReadAll : DatabaseBase.Job
	{
		public List<string> rows = new List<string>();
		public ReadAll() : base(11, READ) { }
		public override string getStatement() { return "SELECT name, count, count, weight, data FROM items ORDER BY name"; }
		protected override void _writeValues() { }
		/// <summary>
		/// Reads the five selected columns in order, with count read twice at two widths. For "ab"
		/// this builds "ab 2 2 1 2": count 2 as Int16 and as Int64, weight 1.0 printed as 1, and a
		/// blob of length 2.
		/// </summary>
		protected override void _readValues() { rows.Add(readString() + " " + readInt16() + " " + readInt64() + " " + readFloat() + " " + readByteArray().Length); }
	}

	static ItemDatabase start()
	{
		Engine.Reset();
		Engine.DataPath = Directory.CreateTempSubdirectory().FullName;
		ItemDatabase db = new GameObject("db").AddComponent<ItemDatabase>();
		Assert.True(waitFor(() => db.startupDone));
		return db;
	}

	/// <summary>
	/// Checks up to 500 times, running a frame and sleeping 10 ms between checks (about 5 s in
	/// all), then returns the condition's final value for the caller to assert.
	/// </summary>
	static bool waitFor(Func<bool> condition)
	{
		for (int i = 0; i < 500 && !condition(); i++)
		{
			Engine.Frame();
			Thread.Sleep(10);
		}
		return condition();
	}

	[Fact]
	public void AsyncJobsWriteAndReadTypedValues()
	{
		ItemDatabase db = start();
		try
		{
			Insert insert = new Insert("ab");
			db.executeAsync(insert);
			db.executeAsync(new Insert("abcd"));
			ReadAll read = new ReadAll();
			db.executeAsync(read);
			Assert.True(waitFor(() => db.allJobsDone()));

			Assert.Equal(1, insert.returnRowid);
			// Rows come back ordered by name. "abcd" gives count 4 and weight 2.
			Assert.Equal(new[] { "ab 2 2 1 2", "abcd 4 4 2 2" }, read.rows);
			// Three jobs were queued, and Update counted each once as it emptied jobsDone.
			Assert.Equal(3, db.finished);

			Assert.True(db.executeNonSelect("UPDATE items SET name = 'café' WHERE name = 'ab'"));	// prepared whole: UTF-8 bytes, not chars
			ReadAll again = new ReadAll();
			Assert.True(db.executeSelect(again));
			// After the rename, "café" sorts after "abcd", and its count and weight are still
			// those of the "ab" row.
			Assert.Equal(new[] { "abcd 4 4 2 2", "café 2 2 1 2" }, again.rows);
			DatabaseBase.JobReadString nothing = new DatabaseBase.JobReadString("SELECT NULL");
			Assert.True(db.executeSelect(nothing));	// a NULL column reads as empty
			Assert.Equal("", nothing.value);
		}
		finally { db.OnApplicationQuit(); }
	}

	[Fact]
	public void AFailingJobRollsBackItsTransaction()
	{
		ItemDatabase db = start();
		try
		{
			db.executeAsync(new Insert("x"));
			Assert.True(waitFor(() => db.allJobsDone()));	// a cycle runs its transactions first
			DatabaseBase.Job kept = new Insert("a");
			DatabaseBase.Job duplicate = new Insert("x");
			DatabaseBase.Job commit = db.commit();
			// The four jobs go in as one array: begin, a new row "a", a second "x" that breaks the
			// name primary key, and commit.
			db.executeAsync(new DatabaseBase.Job[] { db.begin(), kept, duplicate, commit });
			Assert.True(waitFor(() => db.allJobsDone()));
			Assert.Equal((short)DatabaseBase.JobDoneBase.ExecuteFail, duplicate.done);
			// The duplicate fails and so does the commit after it, and the count of 1 below shows
			// that "a" was undone with them.
			Assert.Equal((short)DatabaseBase.JobDoneBase.ExecuteFail, commit.done);

			DatabaseBase.JobReadInt count = new DatabaseBase.JobReadInt("SELECT COUNT(*) FROM items");
			db.executeSelect(count);
			Assert.Equal(1, count.value);

			// A clean begin, insert, commit batch afterwards goes through, leaving x and b.
			db.executeAsync(new DatabaseBase.Job[] { db.begin(), new Insert("b"), db.commit() });
			Assert.True(waitFor(() => db.allJobsDone()));
			db.executeSelect(count);
			Assert.Equal(2, count.value);

			// finished jobs, the rollback's too, are not run again when collected
			Assert.True(db.executeNonSelect("BEGIN"));
			Assert.True(db.executeNonSelect("UPDATE items SET count = count + 1"));
			// A forced collection with pending finalizers runs between BEGIN and COMMIT. "x" and
			// "b" each have count 1 and the UPDATE makes each 2, so any job statement run again
			// here would move the sum away from 4.
			GC.Collect();
			GC.WaitForPendingFinalizers();
			Assert.True(db.executeNonSelect("COMMIT"));
			DatabaseBase.JobReadInt total = new DatabaseBase.JobReadInt("SELECT SUM(count) FROM items");
			db.executeSelect(total);
			Assert.Equal(4, total.value);	// x and b, once each
		}
		finally { db.OnApplicationQuit(); }
	}
}
