/*
 * Keeps the player's saved progress in SQLite and mirrors it in public lists and dictionaries that
 * the game reads directly. openDatabase creates every table and then hands one load job per table
 * to execute, with id idLoadFirst plus its index in loads; namedJobFinished uses that offset to
 * pick the table and fill the matching collection. unlockCharacter, unlockLevel and
 * completeChallenge update the collections first and then queue their SQL through write, while
 * updateChallengeSet and saveRows return a Job for the caller to queue. Multi-row saves run in
 * executeMultistage inside one transaction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading;
using UnityEngine;

/// <summary>
/// The player's SQLite file under persistentDataPath. The DB thread opens it, creates the tables
/// and reads every table back into the lists below (then startupDone), then runs queued jobs.
/// The lists are the in-memory truth; the writers below change them and queue the SQL.
/// </summary>
public class DatabaseEscape : DatabaseLegacy {

	public static DatabaseEscape instance;

	public enum KeyValueUser { cartoonWatched, koins, energy, diamonds, playerLevel, numPlays, userID, gplayRegistered }
	public enum KeyValueDevice { quality, antialiasing }

	public class ChallengeValues {
		public int challengeId;
		public Gval.CHALLENGETYPE challengeType;
		public float score;
		public bool completed;
	}

	/// <summary>Multistage id: job.statement runs once per bind list in job.customData (List&lt;List&lt;object&gt;&gt;), in one transaction.</summary>
	const int idSaveRows = 1;
	/// <summary>
	/// Load ids start just past idMultistageEnd, so the eight loads run from idMultistageEnd + 1 to
	/// idMultistageEnd + 8.
	/// </summary>
	const int idLoadFirst = idMultistageEnd + 1;

	/// <summary>
	/// completed_challenges has no key, so every insert adds a row, even one for a challenge id
	/// already stored for that level.
	/// </summary>
	static readonly string[] tables = {
		"CREATE TABLE IF NOT EXISTS user_settings(key TEXT PRIMARY KEY, value TEXT)",
		"CREATE TABLE IF NOT EXISTS device_settings(key TEXT PRIMARY KEY, value TEXT)",
		"CREATE TABLE IF NOT EXISTS unlocked_characters(type INTEGER PRIMARY KEY)",
		"CREATE TABLE IF NOT EXISTS unlocked_levels(theme INTEGER, level INTEGER, PRIMARY KEY(theme, level))",
		"CREATE TABLE IF NOT EXISTS challenge_sets(theme INTEGER, level INTEGER, user INTEGER, challengeId INTEGER, challengeSet TEXT, PRIMARY KEY(theme, level))",
		"CREATE TABLE IF NOT EXISTS completed_challenges(theme INTEGER, level INTEGER, challengeId INTEGER, challengeType INTEGER, score REAL)",
		"CREATE TABLE IF NOT EXISTS achievements(id INTEGER PRIMARY KEY, completed INTEGER, score REAL)",
		"CREATE TABLE IF NOT EXISTS boosts(owner INTEGER, idx INTEGER, unlocked INTEGER, usesLeft INTEGER, currLevel INTEGER, PRIMARY KEY(owner, idx))" };
	// Named jobs idLoadFirst + i, in this order.
	static readonly string[] loads = {
		"SELECT key, value FROM user_settings",
		"SELECT key, value FROM device_settings",
		"SELECT type FROM unlocked_characters",
		"SELECT theme, level FROM unlocked_levels",
		"SELECT theme, level, challengeId, challengeSet FROM challenge_sets",
		"SELECT theme, level, challengeId, challengeType, score FROM completed_challenges",
		"SELECT id, completed, score FROM achievements",
		"SELECT owner, idx, unlocked, usesLeft, currLevel FROM boosts" };

	/// <summary>
	/// The same options serialize and deserialize challenge sets, and IncludeFields lets
	/// System.Text.Json handle public fields as well as properties.
	/// </summary>
	static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true, IgnoreReadOnlyProperties = true };

	[NonSerialized] public Dictionary<KeyValueUser, string> settingsUser = new Dictionary<KeyValueUser, string>();
	[NonSerialized] public Dictionary<KeyValueDevice, string> settingsDevice = new Dictionary<KeyValueDevice, string>();
	[NonSerialized] public List<Gval.GLOBALTYPE> listUnlockedCharacters = new List<Gval.GLOBALTYPE>();
	[NonSerialized] public List<KeyValuePair<ThemeInfo.THEME, short>> listUnlockedLevels = new List<KeyValuePair<ThemeInfo.THEME, short>>();
	[NonSerialized] public List<ResLoad.MapLevelChallengeSet> listChallengeSets = new List<ResLoad.MapLevelChallengeSet>();
	[NonSerialized] public Dictionary<KeyValuePair<ThemeInfo.THEME, short>, List<ChallengeValues>> dictChallenges = new Dictionary<KeyValuePair<ThemeInfo.THEME, short>, List<ChallengeValues>>();
	/// <summary>Stored state of ResLoad.levelAchievements.achievements; challengeId is the index.</summary>
	[NonSerialized] public List<ChallengeValues> listAchievements = new List<ChallengeValues>();
	/// <summary>(owner: a character, or None for the general boosts; boost index) → unlocked (0/1), usesLeft, currLevel.</summary>
	[NonSerialized] public Dictionary<KeyValuePair<Gval.GLOBALTYPE, int>, int[]> dictBoosts = new Dictionary<KeyValuePair<Gval.GLOBALTYPE, int>, int[]>();
	[NonSerialized] public List<PacketHandlerEscape.GatewayServerInfo> listGateways = new List<PacketHandlerEscape.GatewayServerInfo>();

	/// <summary>
	/// A buffer reused every frame by Update.
	/// </summary>
	private List<Job> finishedJobs = new List<Job>();

	void Awake(){
		instance = this;
		_instance = this;
		db = new SQLite();
		filepath = Path.Combine(Application.persistentDataPath, "escape.db");
		dbThread = new Thread(threadFunc);
		// As a background thread it does not keep the process alive when the app exits.
		dbThread.IsBackground = true;
		dbThread.Start();
	}

	/// <summary>Collects the finished jobs, so allJobsDone can become true (named jobs run only at the open).</summary>
	public void Update(){
		getFinishedJobs(ref finishedJobs);
		// Nothing here reads the collected jobs, so the buffer is emptied each frame to keep it
		// from growing.
		finishedJobs.Clear();
	}

	// Jobs collected after the close find no database to run on.
	public override void quitting(){
		if(_instance == this){
			_instance = null;
		}
	}

	protected override bool openDatabase(){
		// startupError is 1 when the file cannot be opened and 2 when a CREATE fails; the loop
		// stops at the first failing table.
		if(!db.open(filepath)){
			startupError = 1;
			return false;
		}
		List<object> noBinds = null;
		for(int i = 0; i < tables.Length; ++i){
			if(!db.executeNonSelect(tables[i], ref noBinds)){
				startupError = 2;
				return false;
			}
		}
		for(int i = 0; i < loads.Length; ++i){
			Job job = new Job();
			job.id = idLoadFirst + i;
			job.statement = loads[i];
			job.results = new List<object[]>();
			// Each load gets an empty results list for namedJobFinished to read.
			execute(job);
		}
		return true;
	}

	protected override void executeMultistage(Job job){
		// Any other customData type makes this cast throw InvalidCastException.
		List<List<object>> rows = (List<List<object>>)job.customData;
		List<object> noBinds = null;
		// Holding the lock from BEGIN to COMMIT keeps other statements from running inside the
		// transaction.
		lock(db.myLock){
			bool ok = db.executeNonSelect_noLock("BEGIN", ref noBinds);
			for(int i = 0; ok && i < rows.Count; ++i){
				List<object> binds = rows[i];
				ok = db.executeNonSelect_noLock(job.statement, ref binds);
			}
			// With three rows where the second fails, ok turns false, the third row is skipped,
			// COMMIT is never tried, errors is true and ROLLBACK undoes the first row; a failed
			// COMMIT also leads to ROLLBACK.
			job.errors = !(ok && db.executeNonSelect_noLock("COMMIT", ref noBinds));
			if(job.errors){
				db.executeNonSelect_noLock("ROLLBACK", ref noBinds);
			}
		}
	}

	protected override void namedJobFinished(ref Job job){
		// A failed or result-less job leaves the collections untouched.
		if(job.errors || job.results == null){
			return;
		}
		foreach(object[] r in job.results){
			// The case number is the statement's index in loads, so the order of loads must match
			// these cases.
			switch(job.id - idLoadFirst){
			case 0:
				KeyValueUser userKey;
				// Keys are stored as enum names; a name with no matching member is skipped.
				if(Enum.TryParse((string)r[0], out userKey)){
					settingsUser[userKey] = (string)r[1];
				}
				break;
			case 1:
				KeyValueDevice deviceKey;
				if(Enum.TryParse((string)r[0], out deviceKey)){
					settingsDevice[deviceKey] = (string)r[1];
				}
				break;
			case 2:
				listUnlockedCharacters.Add((Gval.GLOBALTYPE)Convert.ToInt32(r[0]));
				break;
			case 3:
				listUnlockedLevels.Add(levelKey(r[0], r[1]));
				break;
			case 4:
				// A NULL challengeSet column gives a null set.
				ThemeInfo.Challenge[] set = r[3] == null ? null : JsonSerializer.Deserialize<ThemeInfo.Challenge[]>((string)r[3], json);
				listChallengeSets.Add(new ResLoad.MapLevelChallengeSet(Convert.ToInt32(r[0]), Convert.ToInt32(r[1]), Convert.ToInt32(r[2]), set));
				break;
			case 5:
				// Rows in completed_challenges always load as completed.
				challengesOf(levelKey(r[0], r[1])).Add(new ChallengeValues { challengeId = Convert.ToInt32(r[2]), challengeType = (Gval.CHALLENGETYPE)Convert.ToInt32(r[3]), score = Convert.ToSingle(r[4]), completed = true });
				break;
			case 6:
				listAchievements.Add(new ChallengeValues { challengeId = Convert.ToInt32(r[0]), completed = Convert.ToInt32(r[1]) != 0, score = Convert.ToSingle(r[2]) });
				break;
			case 7:
				// The array order is unlocked, usesLeft, currLevel; a later row with the same
				// owner and index replaces an earlier one.
				dictBoosts[new KeyValuePair<Gval.GLOBALTYPE, int>((Gval.GLOBALTYPE)Convert.ToInt32(r[0]), Convert.ToInt32(r[1]))] = new int[] { Convert.ToInt32(r[2]), Convert.ToInt32(r[3]), Convert.ToInt32(r[4]) };
				break;
			}
		}
	}

	protected override string idToString(int id){
		return id.ToString();
	}

	/// <summary>
	/// The write of a level's challenge set, to queue with executeAsync; the set is taken when the job
	/// runs, the other values now. update == false inserts a new record and adds chalSet to listChallengeSets.
	/// </summary>
	public Job updateChallengeSet(int userId, ResLoad.MapLevelChallengeSet chalSet, bool update){
		Job job = new Job();
		job.statement = update
			? "UPDATE challenge_sets SET user = ?, challengeId = ?, challengeSet = ? WHERE theme = ? AND level = ?"
			: "INSERT OR REPLACE INTO challenge_sets(user, challengeId, challengeSet, theme, level) VALUES(?, ?, ?, ?, ?)";
		Func<object> set = () => chalSet.challengeSet == null ? null : JsonSerializer.Serialize(chalSet.challengeSet, json);
		// The binds are in the same order for both statements: user, challengeId, challengeSet,
		// then theme and level, which the UPDATE uses in its WHERE clause.
		job.binds = new List<object> { userId, chalSet.challengeId, set, chalSet.themeId, chalSet.levelId };
		if(!update){
			// An update does not add the set to the list.
			listChallengeSets.Add(chalSet);
		}
		return job;
	}

	/// <summary>A job (to queue with executeAsync) that runs statement once per bind list, all in one transaction.</summary>
	public Job saveRows(string statement, List<List<object>> rows){
		Job job = new Job();
		job.id = idSaveRows;
		job.statement = statement;
		job.customData = rows;
		return job;
	}

	public void unlockCharacter(Gval.GLOBALTYPE type){
		// The Contains check keeps the list free of duplicates, and INSERT OR IGNORE skips rows
		// that are already stored.
		if(!listUnlockedCharacters.Contains(type)){
			listUnlockedCharacters.Add(type);
			write("INSERT OR IGNORE INTO unlocked_characters(type) VALUES(?)", type);
		}
	}

	/// <summary>Records challengeId of that level (1-based) as completed.</summary>
	public void completeChallenge(ThemeInfo.THEME theme, short level, int challengeId){
		// The stored row gets challengeType NONE and score 0, while the in-memory entry leaves
		// challengeType at its default.
		challengesOf(new KeyValuePair<ThemeInfo.THEME, short>(theme, level)).Add(new ChallengeValues { challengeId = challengeId, completed = true });
		write("INSERT INTO completed_challenges(theme, level, challengeId, challengeType, score) VALUES(?, ?, ?, ?, ?)", theme, level, challengeId, Gval.CHALLENGETYPE.NONE, 0f);
	}

	/// <summary>level is 1-based.</summary>
	public void unlockLevel(ThemeInfo.THEME theme, short level){
		KeyValuePair<ThemeInfo.THEME, short> key = new KeyValuePair<ThemeInfo.THEME, short>(theme, level);
		// KeyValuePair compares by value, so an equal theme and level pair counts as already
		// unlocked.
		if(!listUnlockedLevels.Contains(key)){
			listUnlockedLevels.Add(key);
			write("INSERT OR IGNORE INTO unlocked_levels(theme, level) VALUES(?, ?)", theme, level);
		}
	}

	/// <summary>Stores boosts[index] of owner's boost asset (owner None: the general boosts).</summary>
	public void saveBoost(Gval.GLOBALTYPE owner, int index, BoostInfo.Boost boost){
		// dictBoosts is not updated here, so only the table changes.
		write("INSERT OR REPLACE INTO boosts(owner, idx, unlocked, usesLeft, currLevel) VALUES(?, ?, ?, ?, ?)", owner, index, boost.unlocked, boost.usesLeft, boost.currLevel);
	}

	private void write(string statement, params object[] binds){
		Job job = new Job();
		job.statement = statement;
		// The binds are copied into a list in the order of the ? placeholders.
		job.binds = new List<object>(binds);
		executeAsync(job);
	}

	private List<ChallengeValues> challengesOf(KeyValuePair<ThemeInfo.THEME, short> key){
		List<ChallengeValues> list;
		// On first use an empty list is stored under the key, so an Add on the returned list stays
		// in dictChallenges.
		if(!dictChallenges.TryGetValue(key, out list)){
			list = new List<ChallengeValues>();
			dictChallenges[key] = list;
		}
		return list;
	}

	private static KeyValuePair<ThemeInfo.THEME, short> levelKey(object theme, object level){
		// Convert.ToInt16 throws OverflowException for a level outside the short range.
		return new KeyValuePair<ThemeInfo.THEME, short>((ThemeInfo.THEME)Convert.ToInt32(theme), Convert.ToInt16(level));
	}
}
