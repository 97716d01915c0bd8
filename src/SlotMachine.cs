/*
 * Runs a three-reel slot machine with scrolling light panels. lever starts spin, which swings the
 * lever down and back and then starts stopWheels; stopWheels turns all reels and brakes them one
 * after another onto 45-degree steps, then clears spinning and calls checkWinnings, which raycasts
 * each reel, throws coin objects and credits coins. Update clears the thrown coins once they have
 * all landed and fallen away, and each frame scrolls the low and high light materials set up by
 * setPattern.
 */
using UnityEngine;
using System.Collections;

public class SlotMachine : MonoBehaviour 
{
	/// <summary>
	/// Guards lever so only one spin sequence runs at a time; it is cleared only at the end of
	/// stopWheels.
	/// </summary>
	private bool spinning = false;
	public Rigidbody wheel1, wheel2, wheel3;
	public Transform leverHolder;
	public Transform[] rewardSlingers;
	public Transform rewardItem;
	public Transform rewardCollector;
	public Texture[] wheelIconTextures;

	[System.Serializable] public enum Pattern {NONE, Rainbow, RainbowAllSameColor, QuarterOff, AllOn, AllOff}
	public enum SetMode {BOTH, LOW, HIGH}
	public PatternData[] patternDatas;
	public MeshRenderer lightsLow, lightsHigh;

	private Material materialLow, materialHigh;
	private PatternData patternLow, patternHigh;
	private int patternTexWidth, patternTexHeight;
	private Vector2 patternSizeBlocks;
	public int colorBlockSize = 5;
	Vector3 dir = Vector3.forward;
	RaycastHit hit;
	Vector3 pos;

	string firstItem = null, secondItem = null, thirdItem = null;
	int reward = 20;

	[System.Serializable]
	public class PatternData
	{
		public Pattern pattern;
		public byte widthBlocks, heightBlocks;
		public float tilingX, tilingY;
		public byte offsetColorsFromRight, offsetColorsFromTop;
		public Vector2 speed;
		[System.NonSerialized]
		public Vector2	currentOffset;

		public PatternData(Pattern pattern, byte widthBlocks, byte heightBlocks, float tilingX, float tilingY, byte offsetColorsFromRight, byte offsetColorsFromTop, Vector2 speed)
		{
			this.pattern = pattern;
			this.widthBlocks = widthBlocks;
			this.heightBlocks = heightBlocks;
			this.tilingX = tilingX;
			this.tilingY = tilingY;
			this.offsetColorsFromRight = offsetColorsFromRight;
			this.offsetColorsFromTop = offsetColorsFromTop;
			this.speed = speed;
			this.currentOffset = Vector2.zero;
		}

		/// <summary>
		/// Copies every setting but restarts the scroll offset at zero, so the inspector entry
		/// itself is never advanced.
		/// </summary>
		public PatternData(PatternData orig)
		{
			this.pattern = orig.pattern;
			this.widthBlocks = orig.widthBlocks;
			this.heightBlocks = orig.heightBlocks;
			this.tilingX = orig.tilingX;
			this.tilingY = orig.tilingY;
			this.offsetColorsFromRight = orig.offsetColorsFromRight;
			this.offsetColorsFromTop = orig.offsetColorsFromTop;
			this.speed = orig.speed;
			this.currentOffset = Vector2.zero;
		}
	}

	void Awake()
	{
		// Renderer.material gives each light its own material instance, so the two panels scroll
		// independently.
		this.materialLow = this.lightsLow.material;
		this.materialHigh = this.lightsHigh.material;
		Texture tex = this.materialLow.mainTexture;
		this.patternTexWidth = tex.width;
		this.patternTexHeight = tex.height;
		// Block counts come from the low material's texture and serve both panels; a 100-pixel
		// texture with blocks of 5 gives 20 blocks.
		this.patternSizeBlocks = new Vector2((float) this.patternTexWidth / (float) this.colorBlockSize, (float) this.patternTexHeight / (float) this.colorBlockSize);

		this.setPattern(Pattern.Rainbow, SetMode.BOTH);
		// Set after setPattern, so this vertical scale overrides the tiling the pattern gave the
		// high panel.
		this.materialHigh.mainTextureScale = new Vector2(1f, 0.5f);


		Transform tWheel1 = wheel1.transform;
		Transform tWheel2 = wheel2.transform;
		Transform tWheel3 = wheel3.transform;

		Shader myShader = Shader.Find("Mobile/VertexLit");

		// Every reel needs as many children as the first, and wheelIconTextures at least that many
		// entries; face i on each reel gets texture i, so an icon's index is its child index on
		// all three reels.
		for (int i = 0, c = tWheel1.childCount; i < c; i++) 
		{
			MeshRenderer mesh1 = tWheel1.GetChild (i).GetChild (0).GetComponent<MeshRenderer> ();
			MeshRenderer mesh2 = tWheel2.GetChild (i).GetChild (0).GetComponent<MeshRenderer> ();
			MeshRenderer mesh3 = tWheel3.GetChild (i).GetChild (0).GetComponent<MeshRenderer> ();

			Material mat1 = new Material (myShader);
			Material mat2 = new Material (myShader);
			Material mat3 = new Material (myShader);

			mat1.mainTexture = wheelIconTextures [i];
			mat2.mainTexture = wheelIconTextures [i];
			mat3.mainTexture = wheelIconTextures [i];

			mesh1.material = mat1;
			mesh2.material = mat2;
			mesh3.material = mat3;
		}
	}

	void Update()
	{
		//if there have already been as many items collected as the _possible_ reward, start cleaning up _everything_
		if (rewardCollector.childCount-1 == reward) 
		{
			// Child index reward is the last collected coin; once it drops below y -8 every
			// collector child is destroyed, from the last index down.
			if (rewardCollector.GetChild (reward).position.y < -8f) 
			{
				int childCount = rewardCollector.childCount;
				for (int i = childCount - 1; i >= 0; i--) 
				{
					Destroy (rewardCollector.GetChild (i).gameObject);
				} 
			}
		}

		updatePatternOffset (this.patternLow);
		updatePatternOffset (this.patternHigh);
		updateMaterialOffset (this.materialLow, this.patternLow);
		updateMaterialOffset (this.materialHigh, this.patternHigh);
	}

	void checkWinnings()
	{
		// Each probe starts 10 units toward -Z from the reel's centre and looks 11 units along +Z;
		// the hit collider's parent name is kept, and a miss leaves the previous spin's name.
		pos = new Vector3 (wheel1.position.x, wheel1.position.y, wheel1.position.z - 10);
		if (Physics.Raycast (pos, dir, out hit, 11)) 
		{
			firstItem = hit.collider.transform.parent.name;
		} 
		else 
		{
			Debug.Log ("RaycastHit == null");
		}

		pos = new Vector3 (wheel2.position.x, wheel2.position.y, wheel2.position.z - 10);
		if (Physics.Raycast (pos, dir, out hit, 11)) 
		{
			secondItem = hit.collider.transform.parent.name;
		} 
		else 
		{
			Debug.Log ("RaycastHit == null");
		}

		pos = new Vector3 (wheel3.position.x, wheel3.position.y, wheel3.position.z - 10);
		if (Physics.Raycast (pos, dir, out hit, 11)) 
		{
			thirdItem = hit.collider.transform.parent.name;
		} 
		else 
		{
			Debug.Log ("RaycastHit == null");
		}

		StartCoroutine(slingReward());
	
		ScoreCounter.instance.playerCoins += reward;
		Settings.setSettingUser (DatabaseEscape.KeyValueUser.koins, ScoreCounter.instance.playerCoins.ToString ());
		Settings.saveSettingsUserAsync ();
		ProgressPanelsV2.instance.updateCoinValue ();
	}

	IEnumerator slingReward()
	{
		// The loop ends only when coinCount goes below zero, so reward 20 spawns 21 objects, one
		// each 0.1 seconds, which matches the childCount-1 check in Update.
		int coinCount = reward;

		while (true) 
		{
			int slingerIndex = Random.Range (0, rewardSlingers.Length);
			float slingSpeed = Random.Range (10f, 15f);

			if (coinCount < 0) 
			{
				break;
			}

			Transform instance = Instantiate (rewardItem, rewardSlingers [slingerIndex].position, Quaternion.identity);
			instance.GetComponent<Rigidbody> ().AddForce (rewardSlingers [slingerIndex].forward * slingSpeed, ForceMode.VelocityChange);
			instance.GetComponent<Rigidbody> ().AddRelativeTorque (Random.Range (-10.0f, 10.0f), 0.0f, Random.Range (-50.0f, 50.0f), ForceMode.VelocityChange);

			coinCount--;
			yield return new WaitForSeconds (0.1f);
		}
	}

	public void lever() 
	{
		if (!spinning) 
		{
			spinning = true;
			StartCoroutine (spin ());
		}
	}

	IEnumerator spin()
	{
		while (true) 
		{
			// Angle is measured from the identity rotation; the lever turns 2 degrees per frame
			// toward -90 on X until 50 degrees away, then returns at the same rate.
			float angle = Quaternion.Angle (new Quaternion (0, 0, 0, 1), leverHolder.localRotation);
			if (angle >= 50)
				break;

			leverHolder.localRotation = Quaternion.RotateTowards (leverHolder.localRotation, Quaternion.Euler (-90, 0, 0), 2);
			yield return null;
		}

		while (true) 
		{
			float angle = Quaternion.Angle (new Quaternion (0, 0, 0, 1), leverHolder.localRotation);
			if (angle <= 0) 
			{
				StartCoroutine (stopWheels ());
				break;
			}

			leverHolder.localRotation = Quaternion.RotateTowards (leverHolder.localRotation, Quaternion.Euler (0, 0, 0), 2);
			yield return null;
		}
	}

	IEnumerator stopWheels()
	{

		// Integer Range excludes its upper bound, so the braking factor is 1 to 7, redrawn per
		// reel.
		int rand = Random.Range (1, 8);

		float rotationLeft = 0;
		bool[] wheelsSpinning = new bool[3];
		wheelsSpinning [0] = true;
		wheelsSpinning [1] = true;
		wheelsSpinning [2] = true;
		float[] wheelTorques = new float[3];
		wheelTorques [0] = 300.0f;
		wheelTorques [1] = 300.0f;
		wheelTorques [2] = 300.0f;
		Rigidbody[] wheels = new Rigidbody[3];
		wheels [0] = wheel1;
		wheels [1] = wheel2;
		wheels [2] = wheel3;

		int currentWheel = 0;
	
		// For the first half second every reel turns at 300 degrees per second before any braking.
		float startSpinTime = 0.5f;
		while (startSpinTime > 0.0f) 
		{
			for (int i = 0; i < 3; i++) 
			{
				float change = wheelTorques [i] * Time.deltaTime;

				wheels [i].rotation = wheels [i].rotation * Quaternion.Euler (change, 0, 0);
			}	

			startSpinTime -= Time.deltaTime;
			yield return null;
		}
			

		while (wheelsSpinning [0] || wheelsSpinning [1] || wheelsSpinning [2]) 
		{
			for (int i = 0; i < 3; i++) 
			{
				float torqueLeft = wheelTorques [i];

				// Only currentWheel brakes; the others keep their stored speed, and a stopped
				// reel's speed is 0 so it stays put.
				if (currentWheel == i) 
				{

					if (torqueLeft > 40) 
					{
						// Speed falls by rand times 20 degrees per second each second: at rand 7,
						// going from 300 to 40 takes about 1.9 seconds, and at rand 1 about 13.
						torqueLeft -= rand * Time.deltaTime * 20;

						if (torqueLeft <= 40) 
						{
							if (torqueLeft<10) torqueLeft = 10;

							// calculate wheel rotation left to be used for next spin
							Vector3 currentForward = wheels[i].transform.forward;
							// Turns the Atan2 result into degrees wrapped to 0 to 360, then finds
							// the turn left to the next 45-degree step: angle 100 leaves 10, so
							// rotationLeft is 35 and the reel stops at 135.
							float angle = -Mathf.Atan2(currentForward.y, currentForward.z) * 57.29578f;
							if (angle < 0.0f) 
							{
								angle = 360.0f + angle;
							}
							rotationLeft = 45 - (angle % 45);
						}

						wheelTorques [i] = torqueLeft;
					}

					float change = torqueLeft * Time.deltaTime;

					if (torqueLeft <= 40) 
					{
						// The final step is clipped to rotationLeft so the reel lands exactly on
						// the step, then braking passes to the next reel with a fresh rand.
						if (change > rotationLeft) 
						{
							change = rotationLeft;
							rotationLeft = 0;
							wheelTorques [i] = 0.0f;
							wheelsSpinning [i] = false;
							rand = Random.Range (1, 8);
							Debug.Log ("wheel " + (i + 1) + " stopped spinning");
							currentWheel++;

						} 
						else 
						{
							rotationLeft -= change;
						}
					}

					wheels [i].rotation = wheels [i].rotation * Quaternion.Euler (change, 0, 0);

				} 
				else 
				{
					float change = wheelTorques [i] * Time.deltaTime;

					wheels [i].rotation = wheels [i].rotation * Quaternion.Euler (change, 0, 0);
				}
			}

			yield return null;
		}


		// Cleared before winnings are handled, so the lever can be pulled again while coins are
		// still flying.
		spinning = false;
		checkWinnings ();
	}

	/// <summary>
	/// High mode means the upper two panels and Low mode means the lowest pair of lights.
	/// </summary>
	/// <param name="pattern">Pattern.</param>
	/// <param name="mode">Mode.</param>
	public void setPattern(Pattern pattern, SetMode mode)
	{
		// Every matching entry is loaded, so among duplicates the last wins, and with no match the
		// current patterns stay.
		for (int i = 0, c = this.patternDatas.Length; i < c; i++) 
		{
			if (this.patternDatas[i].pattern == pattern) 
			{
				this.loadPattern (this.patternDatas[i], mode);
			}
		}
	}

	private void loadPattern(PatternData patternData, SetMode mode)
	{
		if (mode == SetMode.LOW || mode == SetMode.BOTH) 
		{
			this.patternLow = new PatternData (patternData);
			this.updateMaterial (this.materialLow, this.patternLow);
		}
		if (mode == SetMode.HIGH || mode == SetMode.BOTH) 
		{
			this.patternHigh = new PatternData (patternData);
			this.updateMaterial (this.materialHigh, this.patternHigh);
		}
	}

	private void updatePatternOffset(PatternData data)
	{
		// Example: heightBlocks 10 on a 20-block texture gives 0.5, so the vertical offset wraps
		// every 0.5.
		float tilingYMulti = (float) data.heightBlocks / this.patternSizeBlocks.y; // multiple times we will need to tile the pattern to get from top to bottom
		float tilingXMulti = (float) data.widthBlocks / this.patternSizeBlocks.x;  // multiple times we will need to  tile the pattern to get from left to right

		// After a while our pattern will have displaced enough that we are starting to reveal the bit that is supposed to form the seam when tiled, so our shader will wrap the pattern
		// but the pattern is as high as it is wide so we need to adjust size of the offset by how many times the pattern should tile to fill the space

		data.currentOffset.x += data.speed.x * tilingXMulti * Time.deltaTime;
		data.currentOffset.y += data.speed.y * tilingYMulti * Time.deltaTime;

		// Now by applying a module we wrap the offset values to prevent them climbing too high for reducing a float value to "superfine" granular precision where if we keep climbing
		// forever it might start to be noticeable eventually - just a bit of future proofing
		data.currentOffset.x %= tilingXMulti;
		data.currentOffset.y %= tilingYMulti;
	}

	private void updateMaterialOffset(Material mat, PatternData data)
	{
		mat.mainTextureOffset = data.currentOffset;
	}

	private void updateMaterial(Material mat, PatternData data)
	{
		mat.mainTextureOffset = data.currentOffset;
		mat.mainTextureScale = new Vector3(data.tilingX, data.tilingY);		

		// The window is placed from the texture's top-right and sent as fractions: height 100,
		// blocks of 5, heightBlocks 4 and offsetColorsFromTop 2 span pixels 70 to 90, giving low
		// 0.7, high 0.9 and _height 0.2.
		float visibleH = this.colorBlockSize * data.heightBlocks;
		float visibleW = this.colorBlockSize * data.widthBlocks;
		float visibleHmax = this.patternTexHeight - this.colorBlockSize * data.offsetColorsFromTop;
		float visibleHmin = visibleHmax - visibleH;
		float visibleWmax = this.patternTexWidth - this.colorBlockSize * data.offsetColorsFromRight;
		float visibleWmin = visibleWmax - visibleW;

		mat.SetFloat ("_wrapYLowPoint", visibleHmin / this.patternTexHeight);
		mat.SetFloat ("_wrapYHighPoint", visibleHmax / this.patternTexHeight);
		mat.SetFloat ("_wrapXLowPoint", visibleWmin / this.patternTexWidth);
		mat.SetFloat ("_wrapXHighPoint", visibleWmax / this.patternTexWidth);
		mat.SetFloat ("_height", visibleH / this.patternTexHeight);
		mat.SetFloat ("_width", visibleW / this.patternTexWidth);
	}
}
