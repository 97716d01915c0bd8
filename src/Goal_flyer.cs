/*
 * Animates the level's goal icons from their start-of-level layout into the corner goal slots,
 * then hands each one over to an in-game indicator. For the first 3 seconds it slides the layout
 * group into place. After that it pulls the icons out of the layout and eases each toward a cached
 * slot; once icon 0 arrives, it copies sprite, grayscale material and challengeIndex into a
 * Goal_Progress_Indicator added to the matching goalProgressIcons child. On boss levels the
 * regular goals shift one slot, and the boss icons stay hidden until the move ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class Goal_flyer : MonoBehaviour {
    
    public RectTransform goalLayouter;

	/// <summary>
	/// Slots are the four children after the layout container (child 0). On boss levels, regular
	/// goals shift one slot later via bossLevelIndexInc.
	/// </summary>
	Transform[] goalPositions = new Transform[4];
    /// <summary>
    /// Set to 1 on boss levels, otherwise 0, and added to every slot index. With goals 0..2 the
    /// slots used are 1..3, leaving slot 0 for the boss icon.
    /// </summary>
    int bossLevelIndexInc;
    bool iconsReleased;

    float startToFlyToCornerTime = 3;

    int goalMaxCount;

    Transform[] icons = new Transform[3];

    /// <summary>
    /// Size factor for the boss goal icon in slot 0. It falls from 1 to 0, the sprite is swapped,
    /// then it rises back to 1.
    /// </summary>
    float scaleDiminishValue = 1;
    bool scalingDown = true;

    bool GvalReady;

    bool bossGoalActive;
    void Awake () {
		// Slots are cached here, so destroying child 0 later does not change which children they
		// refer to.
		goalPositions[0] = transform.GetChild(1);
		goalPositions[1] = transform.GetChild(2);
		goalPositions[2] = transform.GetChild(3);
		goalPositions[3] = transform.GetChild(4);
	}

    void Start() {
        if (goalLayouter == null) {
            Destroy(gameObject);
            return;
        }
        // The goal count is read once here. The movement and hand-off loops keep using it after
        // the icons have left the layouter.
        goalMaxCount = goalLayouter.childCount;
        GetComponent<CanvasScaler>().enabled = false;
        GetComponent<CanvasScaler>().enabled = true;
	}
	
	// Update is called once per frame
	void Update () {
        // Runs once, on the first frame the main controller exists. It marks the goal move as in
        // progress, hides the boss icons until the move ends, and picks the slot offset.
        if (Gval.mainContScript != null && !GvalReady) {
            Gval.mainContScript.goalIndicatorMoved = false;

            if (Gval.mainCamScript.icons.bossIcons != null && Gval.mainCamScript.icons.bossIcons.GetChild(0).gameObject.activeSelf) {
                Gval.mainCamScript.icons.bossIcons.GetChild(0).gameObject.SetActive(false);
                Gval.mainCamScript.icons.bossIcons.GetChild(1).gameObject.SetActive(false);
            }

            if (Gval.levelController.bossLevelType != Gval.BOSSLEVELTYPE.None) {
                bossLevelIndexInc = 1;
            }

            GvalReady = true;
        }

        startToFlyToCornerTime -= Time.deltaTime;
        if (startToFlyToCornerTime > 0) {
            // The goal group sits four levels below child 0. It eases toward this canvas's x and
            // negated y, keeping its own z.
            Transform goalParent = transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0);
            Vector3 parentTargetpos = new Vector3(GetComponent<RectTransform>().position.x, GetComponent<RectTransform>().position.y*-1, goalParent.GetComponent<RectTransform>().position.z);
            goalParent.GetComponent<RectTransform>().position = Vector3.Lerp(goalParent.GetComponent<RectTransform>().position, parentTargetpos, Time.deltaTime * 4);

            // Each goal's inner icon takes its container's y and keeps its own x and z.
            for (int k = 0; k < goalMaxCount; k++) {
                RectTransform temp = goalLayouter.GetChild(k).GetChild(0).GetComponent<RectTransform>();
                RectTransform temp2 = temp.GetChild(0).GetComponent<RectTransform>();
                temp2.position = new Vector3(temp2.position.x, temp.position.y, temp2.position.z);
            }
        } else {
            if (!iconsReleased) {
                int goalCount = goalLayouter.childCount;
                // With no goals, the in-game goal row and this flyer are removed straight away;
                // OnDestroy still sets goalIndicatorMoved back to true.
                if (goalCount == 0) {
                    if (Gval.mainCamScript != null && Gval.mainCamScript.icons != null && Gval.mainCamScript.icons.goalProgressIcons != null) {
                        Destroy(Gval.mainCamScript.icons.goalProgressIcons.gameObject);
                    }
                    Destroy(gameObject);
                    return;
                }
                for (int i = 0; i < goalCount; i++) {
                    icons[i] = goalLayouter.GetChild(i).GetChild(0).GetChild(0);
                    // The icon is reparented before child 0 is destroyed, so it survives that
                    // destroy and keeps its world position for the flight.
                    goalLayouter.GetChild(i).GetChild(0).GetChild(0).SetParent(transform);

                    // hold boss goal icon
                    if (icons[i].name == "bgi" && Gval.levelController.bossLevelType != Gval.BOSSLEVELTYPE.None) {
                        bossGoalActive = true;
                    }
                }

                Destroy(transform.GetChild(0).gameObject);
                iconsReleased = true;
                goalLayouter.GetComponent<GridLayoutGroup>().enabled = false;
                Destroy(GetComponent<Canvas>().worldCamera.gameObject);
            }


            for (int j = 0; j < goalMaxCount; j++) {
                if (!bossGoalActive) {
                    icons[j].GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, goalPositions[j + bossLevelIndexInc].GetComponent<RectTransform>().rect.width);
                    icons[j].GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, goalPositions[j + bossLevelIndexInc].GetComponent<RectTransform>().rect.height);
                    icons[j].position = Vector3.Lerp(icons[j].position, goalPositions[j + bossLevelIndexInc].position, Time.deltaTime * 8);
                }
                else if (j > 0) {
                    icons[j].GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, goalPositions[j + bossLevelIndexInc].GetComponent<RectTransform>().rect.width);
                    icons[j].GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, goalPositions[j + bossLevelIndexInc].GetComponent<RectTransform>().rect.height);
                    icons[j].position = Vector3.Lerp(icons[j].position, goalPositions[j + bossLevelIndexInc].position, Time.deltaTime * 8);
                } else {
                    // Within 500 units of slot 0, the boss icon shrinks to zero at 5 per second
                    // (0.2 s) and takes the boss sprite. It then grows back to full slot size in
                    // another 0.2 s.
                    if (Vector3.Distance(icons[0].position, goalPositions[0].position) < 500) {
                        if (scalingDown) {
                            scaleDiminishValue -= Time.deltaTime * 5;
                            if (scaleDiminishValue < 0) {
                                scaleDiminishValue = 0;
                                scalingDown = false;
                                icons[j].GetComponent<Image>().sprite = Gval.mainCamScript.icons.bossIcons.GetChild(0).GetComponent<SpriteRenderer>().sprite;
                            }
                        } else {
                            scaleDiminishValue += Time.deltaTime * 5;
                            if (scaleDiminishValue > 1) {
                                scaleDiminishValue = 1;
                            }
                        }
                        icons[j].GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, goalPositions[0].GetComponent<RectTransform>().rect.width * scaleDiminishValue);
                        icons[j].GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, goalPositions[0].GetComponent<RectTransform>().rect.height * scaleDiminishValue);
                    }
                    icons[j].position = Vector3.Lerp(icons[j].position, goalPositions[0].position, Time.deltaTime * 6);
                }
            }

            // The end of the move is judged by icon 0 alone, within 0.01. The target is slot 0
            // without a boss level or with the boss goal, and slot 1 otherwise, where the boss
            // icons are also revealed.
            bool movingDone = false;
            if (Gval.levelController.bossLevelType == Gval.BOSSLEVELTYPE.None) {
                if (Vector3.Distance(icons[0].position, goalPositions[0].position) < .01f) {
                    movingDone = true;
                }
            } else {
                if (bossGoalActive) {
                    if (Vector3.Distance(icons[0].position, goalPositions[0].position) < .01f) {
                        movingDone = true;
                    }
                } else {
                    if (Vector3.Distance(icons[0].position, goalPositions[1].position) < .01f) {
                        Gval.mainCamScript.icons.bossIcons.GetChild(0).gameObject.SetActive(true);
                        Gval.mainCamScript.icons.bossIcons.GetChild(1).gameObject.SetActive(true);
                        movingDone = true;
                    }
                }
            }

            if (movingDone) {
                // Icons are handed over from last to first. Icon i goes to goalProgressIcons child
                // i plus the slot offset.
                for (int i = goalMaxCount - 1; i > -1; i--) {
                    Transform temp = Gval.mainCamScript.icons.goalProgressIcons.GetChild(i + bossLevelIndexInc);
                    temp.GetChild(1).GetComponent<SpriteRenderer>().enabled = true;
                    temp.GetChild(1).GetComponent<SpriteRenderer>().sprite = icons[i].GetComponent<Image>().sprite;
                    // AddComponent runs the indicator's Awake now and its Start later, so the
                    // undoableGoal and challengeIndex set below are in place when Start reads
                    // them.
                    temp.gameObject.AddComponent<Goal_Progress_Indicator>();
                    Goal_Progress_Indicator temp2 = temp.GetComponent<Goal_Progress_Indicator>();

                    // A grayscale icon marks an undoable goal: the slot gets the same material and
                    // will not show the not-progressing hint.
                    if (icons[i].GetComponent<Image>().material.name == "Grayscale") {
                        temp.GetChild(1).GetComponent<SpriteRenderer>().material = icons[i].GetComponent<Image>().material;
                        temp2.undoableGoal = true;
                    }
                    temp2.challengeIndex = icons[i].GetComponent<Goal_Progress_Indicator>().challengeIndex;
                    Destroy(icons[i].gameObject);
                    
                    // The boss goal's slot (child 1 on boss levels) is destroyed; the boss icons
                    // take its place and get a one-second goalBuff effect.
                    if (bossGoalActive && i < 1) {
                        Gval.mainCamScript.icons.bossIcons.GetChild(0).gameObject.SetActive(true);
                        Gval.mainCamScript.icons.bossIcons.GetChild(1).gameObject.SetActive(true);
                        Transform fx = Instantiate(ResLoad.instance.effAssets.goalBuff, Gval.mainCamScript.icons.bossIcons.GetChild(0).position, Gval.mainCamScript.icons.bossIcons.GetChild(0).rotation);
                        fx.SetParent(Gval.mainCamScript.icons.bossIcons.GetChild(0));
                        fx.localScale = Vector3.one;
                        Destroy(fx.gameObject, 1);

                        Destroy(temp.gameObject);
                    } else if (!temp2.undoableGoal && ScoreCounter.instance.playerLevel.level > 2) {
                        Animation tempAnimation = temp.GetComponent<Animation>();
                        if (!tempAnimation.isPlaying) {
                            tempAnimation.clip = tempAnimation.GetClip("Game_Goal_Not_Progressing");
                            temp.GetComponent<Animation>().Play();
                        }

                    }
                }

                // Slots whose sprite is still null received no goal and are removed.
                for (int i = Gval.mainCamScript.icons.goalProgressIcons.childCount - 1; i > -1; i--) { // remove empty goal indicator
                    Transform temp = Gval.mainCamScript.icons.goalProgressIcons.GetChild(i).GetChild(1);
                    if (temp.GetComponent<SpriteRenderer>().sprite == null) {
                        Destroy(temp.parent.gameObject);
                    }
                }

                Destroy(gameObject);
            }
        }
	}

    /// <summary>
    /// Runs on every removal path, including the early ones in Start and Update. When the main
    /// controller exists, it sets goalIndicatorMoved back to true and, on boss levels, shows the
    /// boss icons again.
    /// </summary>
    void OnDestroy() {
        if (Gval.mainContScript != null) {
            Gval.mainContScript.goalIndicatorMoved = true;
            if (Gval.levelController.bossLevelType != Gval.BOSSLEVELTYPE.None) {
                Gval.mainCamScript.icons.bossIcons.GetChild(0).gameObject.SetActive(true);
                Gval.mainCamScript.icons.bossIcons.GetChild(1).gameObject.SetActive(true);
            }
        }
    }
}
