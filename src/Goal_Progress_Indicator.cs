/*
 * Drives one in-game goal slot. It looks up its challenge by challengeIndex, checks every 2
 * seconds whether coins plus current score exceed a purchase goal's price, and then swaps the slot
 * to its completion-available art. It also runs a two-stage scale bump when indicateGoalGained is
 * called, and plays a periodic not-progressing hint on goals that are not undoable. challengeIndex
 * must be set before Start runs.
 */
using UnityEngine;

public class Goal_Progress_Indicator : MonoBehaviour {
    [System.NonSerialized]
    public ThemeInfo.Challenge challengeType;
    [System.NonSerialized]
    public bool completionAvailable;
    [System.NonSerialized]
    public bool undoableGoal;
    
    public int challengeIndex;

    Transform myTransform;

    /// <summary>
    /// Peak of a bump as a multiple of originalScale: an original of (1, 1, z) gives a bump target
    /// of (1.2, 1.2, 1).
    /// </summary>
    float bumpedUpScaleMultiplier = 1.2f;

    public bool scaleBump;
    bool scaleUp;
    Vector3 targetScale;
    Vector3 originalScale;

    bool updateIcon;
    float updateTime = 2f;
    ThemeInfo.Challenge challenge;
    float completionValue;

    float timeToHintProgress;

    Animation AnimationComp;
    
    // Use this for initialization
    void Start () {
        challenge = ResLoad.instance.levelAchievements.achievements[challengeIndex];

        // Only the three purchase-type challenges get a price and turn polling on; for
        // UpgradeBoost with no next level, completionValue stays 0.
        if (challenge.challengeType == Gval.CHALLENGETYPE.UnlockCharacter) {
            completionValue = ResLoad.instance.findCharacterInfoAsset(challenge.targetID).costToUnlock;
            updateIcon = true;
        } else if (challenge.challengeType == Gval.CHALLENGETYPE.UnlockBoost) {
            int boostIndex = ResLoad.instance.findBoostInfoAsset(Gval.GLOBALTYPE.None).globalTypeToIndex(challenge.targetID);
            completionValue = ResLoad.instance.findBoostInfoAsset(Gval.GLOBALTYPE.None).boosts[boostIndex].boostLevels[0].unlockPrice;
            updateIcon = true;
        } else if (challenge.challengeType == Gval.CHALLENGETYPE.UpgradeBoost) {
            int boostIndex = ResLoad.instance.findBoostInfoAsset(challenge.charRestriction).globalTypeToIndex(challenge.targetID);
            if (ResLoad.instance.findBoostInfoAsset(challenge.charRestriction).boosts[boostIndex].hasNextLvl) {
                completionValue = ResLoad.instance.findBoostInfoAsset(challenge.charRestriction).boosts[boostIndex].nextLvl.unlockPrice;
            }

            updateIcon = true;
        }
        
        // Goals without a price lose their third child, which Update would otherwise activate with
        // the green button sprite; the object named goalImage keeps it.
        if (!updateIcon & myTransform.name != "goalImage" && myTransform.childCount > 2) {
            Destroy(myTransform.GetChild(2).gameObject);
        }

        GetComponent<MouseDownMethodCall>().arg1 = challengeIndex.ToString();

        // The first hint waits 15 seconds; later ones repeat every 10.
        timeToHintProgress = 15f;
    }
	
    void Awake() {
        myTransform = transform;
        originalScale = myTransform.localScale;

        AnimationComp = GetComponent<Animation>();
    }

	// Update is called once per frame
	void Update () {
        if (updateIcon) {
            updateTime -= Time.deltaTime;
            if (updateTime < 0) {
                // Strictly greater than the price: with a price of 500, 300 coins plus 250 score
                // (550) makes the goal available, while exactly 500 does not.
                if (ScoreCounter.instance.playerCoins + ScoreCounter.instance.getCurrentScoreAlwaysWithoutBossBonus() > completionValue) {
                    if (myTransform.name != "goalImage") {
                        myTransform.GetChild(2).gameObject.SetActive(true);
                        myTransform.GetChild(1).GetComponent<SpriteRenderer>().sprite = GoalUpdater.instance.getCorrectGoalIconCompleteAvailable(challenge);
                        myTransform.GetChild(2).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/Menu/UI_BUTTON_Green");

                        completionAvailable = true;
                    }

                    // Polling stops once the goal is affordable, even on goalImage, where nothing
                    // is swapped.
                    updateIcon = false;
                }

                updateTime = 2;
            }
        }

        if (scaleBump) {
            myTransform.localScale = Vector3.Lerp(myTransform.localScale, targetScale, Time.deltaTime * 10);
            // Two legs: grow toward the 1.2x target, then, once within 0.01, retarget
            // originalScale. Reaching that ends the bump with a one-second goalBuff effect and
            // rearms scaleUp for the next call.
            if (Vector3.Distance(myTransform.localScale, targetScale) < .01f && scaleUp) {
                scaleUp = false;
                targetScale = originalScale;
            } else if (Vector3.Distance(myTransform.localScale, targetScale) < .01f) {
                Transform fx = Instantiate(ResLoad.instance.effAssets.goalBuff, myTransform.position, myTransform.rotation);
                fx.SetParent(myTransform);
                fx.localScale = Vector3.one;
                Destroy(fx.gameObject, 1);

                scaleBump = false;
                scaleUp = true;
            }
        }

        timeToHintProgress -= Time.deltaTime;
        // Undoable goals never get the hint. The timer resets to 10 even when another clip was
        // playing and the hint was skipped.
        if (timeToHintProgress < 0 && !undoableGoal) {
            if (!AnimationComp.isPlaying) {
                AnimationComp.clip = AnimationComp.GetClip("Game_Goal_Not_Progressing");
                AnimationComp.GetComponent<Animation>().Play();
            }
            timeToHintProgress = 10f;
        }
    }

    /// <summary>
    /// Starts the scale bump and pushes the next hint 10 seconds away.
    /// </summary>
    public void indicateGoalGained() {
        timeToHintProgress = 10f;
        targetScale = new Vector3(originalScale.x * bumpedUpScaleMultiplier, originalScale.y * bumpedUpScaleMultiplier, 1);
        scaleUp = true;
        scaleBump = true;
    }
}
