/*
 * Unit tests for DataUtils formatting, hashing, XOR and SHA512 puzzle solving, the Math2D and
 * Math3D helpers, the taxation share, ObjectDragList slots and LogView. Hash expectations are
 * computed independently with .NET's SHA512 and Base64, so they do not depend on DataUtils.
 */
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Xunit;

// The utilities' values, computed by their own code.
public class UtilityTests
{
	[Fact]
	public void NumberFormattingWritesDigitsTruncatesAndPads()
	{
		Assert.Equal("3.25", DataUtils.floatToString(3.25f, 2));
		Assert.Equal("-0.5", DataUtils.floatToString(-0.5f, 1));
		Assert.Equal("7.05", DataUtils.floatToString(7.05f, 2));
		// With 0 digits, 12.9 yields "12", so the fraction is cut off rather than rounded.
		Assert.Equal("12", DataUtils.floatToString(12.9f, 0));
		Assert.Equal("0", DataUtils.intToString(0));
		Assert.Equal("120", DataUtils.intToString(120));
		byte[] arr = new byte[8];
		// Writes the digits of 405 into arr starting at index 2 and returns the 3 bytes written.
		Assert.Equal(3, DataUtils.intToStringByteArr(405, arr, 2));
		Assert.Equal("405", Encoding.ASCII.GetString(arr, 2, 3));
		byte[] data = { 1, 2, 3, 4, 5 };
		// The 3 bytes from index 2 move to the front and the freed tail is zeroed: {1,2,3,4,5}
		// becomes {3,4,5,0,0}.
		DataUtils.cutDataFromArrayStart(ref data, 2, 3);
		Assert.Equal(new byte[] { 3, 4, 5, 0, 0 }, data);
	}

	[Fact]
	public void HashingAndXorRoundTrip()
	{
		string expected = System.Convert.ToBase64String(SHA512.HashData(Encoding.UTF8.GetBytes("secret")));
		Assert.Equal(expected, DataUtils.base64Hashed("secret"));
		// The salted hash must equal the plain hash of the text with the 8-character salt
		// appended.
		string salted = DataUtils.base64HashedSalted("secret", out string salt);
		Assert.Equal(8, salt.Length);
		Assert.Equal(DataUtils.base64Hashed("secret" + salt), salted);
		byte[] key = { 0x0F, 0xF0 };
		byte[] plain = Encoding.ASCII.GetBytes("hello");
		byte[] enc = DataUtils.encrypt_XOR(plain, key);
		// The key repeats every two bytes, so indexes 0 and 2 both use 0x0F.
		Assert.Equal((byte)('h' ^ 0x0F), enc[0]);
		Assert.Equal((byte)('l' ^ 0x0F), enc[2]);
		// Applying the same key again in place restores the plain bytes.
		DataUtils.encrypt_XOR_noAlloc(ref enc, key);
		Assert.Equal(plain, enc);
	}

	[Fact]
	public void PuzzleIsSolvedInlineAndOnTheWorkerThread()
	{
		// The challenge is the hash of "const" + "base" + "37", so the solver should find 37
		// within a limit of 100 and return 0 when the limit is 30.
		string challenge = System.Convert.ToBase64String(SHA512.HashData(Encoding.ASCII.GetBytes("constbase37")));
		Assert.Equal(37, DataUtils.solveSHA512Puzzle(challenge, "const", "base", 100));
		Assert.Equal(0, DataUtils.solveSHA512Puzzle(challenge, "const", "base", 30));

		var solver = new DataUtils.AsyncPuzzleSolver("const", "base", challenge, 100);
		solver.Start();
		var watch = System.Diagnostics.Stopwatch.StartNew();
		// Polls the worker-thread solver for up to 5 seconds.
		while (!solver.IsDone && watch.ElapsedMilliseconds < 5000)
			System.Threading.Thread.Sleep(5);
		Assert.True(solver.IsDone);
		Assert.Equal(37, solver.iters);
	}

	[Fact]
	public void GeometryHelpers()
	{
		float x = 1, y = 0;
		// Rotating (1,0) by a quarter turn gives (0,1) to 4 decimal places.
		Math2D.rotatef(ref x, ref y, Mathf.PI / 2);
		Assert.Equal(0f, x, 4);
		Assert.Equal(1f, y, 4);
		Assert.Equal(90f, Math2D.angleBetweenPoints(Vector2.zero, new Vector2(1, 0), new Vector2(0, 1)), 3);
		Vector2 p = Vector2.zero;
		// The x-axis segment (0,0)-(4,0) and the vertical segment (1,-1)-(1,1) meet at (1,0); the
		// parallel segments at y=0 and y=1 below never meet.
		Assert.True(Math2D.findIntersection_LineSegments(0, 0, 4, 0, 1, -1, 1, 1, ref p, 0));
		Assert.Equal(1f, p.x, 4);
		Assert.Equal(0f, p.y, 4);
		Assert.False(Math2D.findIntersection_LineSegments(0, 0, 4, 0, 0, 1, 4, 1, ref p, 0));
		Assert.True(Math2D.PointInsideTriangle(Vector2.zero, new Vector2(1, 0), new Vector2(0, 1), new Vector2(0.2f, 0.2f), 0));
		Assert.False(Math2D.PointInsideTriangle(Vector2.zero, new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1), 0));
		// The normal of the x and y unit vectors is +z.
		Vector3 n = Math3D.calcNormal(new Vector3(1, 0, 0), new Vector3(0, 1, 0));
		Assert.Equal(1f, n.z);
	}

	[Fact]
	public void TaxationShareFollowsTheModifierSide()
	{
		// A modifier of 0 gives 0.5, +5 gives 10/15 and -5 gives 5/15.
		Assert.Equal(0.5f, Calculations.resolveTaxationCalculation(10, 5, 10, 5, 0), 4);
		Assert.Equal(10f / 15f, Calculations.resolveTaxationCalculation(10, 5, 10, 5, 5), 4);
		Assert.Equal(5f / 15f, Calculations.resolveTaxationCalculation(10, 5, 10, 5, -5), 4);
		Assert.Equal(2, "a,b,c".CountMatch(','));
	}

	[Fact]
	public void DragListFillsFreeSlotsAndReleasesTheMouse()
	{
		Engine.Reset();
		var list = new ObjectDragList(2);
		// A finger touch after the mouse touch leaves no mouse entry, so only finger 5 counts.
		list.setNewTouch(null, ObjectDragList.fingerIdMouse, Vector3.zero);
		list.setNewTouch(null, 5, Vector3.one);
		Assert.Null(list.findWithId(ObjectDragList.fingerIdMouse));
		Assert.Equal(1, list.numDraggingObjects);
		list.setNewTouch(null, 6, Vector3.one);
		Assert.False(list.hasRoom);
		// With both slots used, touch 7 is not added; removing 5 frees a slot and keeps 6.
		list.setNewTouch(null, 7, Vector3.one);
		Assert.Null(list.findWithId(7));
		list.removeTouch(5);
		Assert.True(list.hasRoom);
		Assert.Null(list.findWithId(5));
		Assert.NotNull(list.findWithId(6));
	}

	[Fact]
	public void LogViewKeepsEntriesInOrder()
	{
		// LogView is static, so other entries may come first; only the end and relative order are
		// checked.
		Facebook.Unity.LogView.AddLog("first");
		Facebook.Unity.LogView.AddLog("second");
		Assert.EndsWith("second\n", Facebook.Unity.LogView.getLog(true));
		string all = Facebook.Unity.LogView.getLog(false);
		Assert.True(all.IndexOf("first") < all.IndexOf("second"));
	}
}
