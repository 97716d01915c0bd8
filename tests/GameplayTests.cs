/*
 * Each test resets the engine, builds a small scene with the Obj, Player, Enemy and Thrown
 * helpers, and advances it with Engine.Frame, RunFrames or RunUntil. Collisions are delivered by
 * calling OnTriggerEnter or OnCollisionEnter through SendMessage. Time advances by a fixed 1/60 s
 * each frame, so 60 frames make one second and 181 frames just over three. GoalHud builds the main
 * camera's boss and goal marker slots plus the goal canvas that Goal_flyer animates, and the goal
 * tests read how the icons end up as markers.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Gameplay pieces and the in-level goal HUD, run by the engine stand-in; the test is the physics host.
public class GameplayTests
{
	/// <summary>
	/// Parents first, keeping the new object's zero pose, then sets the position, so pos is in
	/// world space whatever the parent is.
	/// </summary>
	static GameObject Obj(string name, Vector3 pos, Transform parent = null)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent);
		go.transform.position = pos;
		return go;
	}

	/// <summary>
	/// Tags the object "Player" and gives it a Rigidbody and a ForestFox ObjectGlobalInfo before
	/// PlayerController is added.
	/// </summary>
	static PlayerController Player(Vector3 pos)
	{
		var go = Obj("Player", pos);
		go.tag = "Player";
		go.AddComponent<Rigidbody>();
		go.AddComponent<ObjectGlobalInfo>().globalType = Gval.GLOBALTYPE.ForestFox;
		return go.AddComponent<PlayerController>();
	}

	static ObjectGlobalInfo Enemy(Vector3 pos)
	{
		var go = Obj("Hunter", pos);
		go.AddComponent<Rigidbody>();
		var ogi = go.AddComponent<ObjectGlobalInfo>();
		ogi.globalType = Gval.GLOBALTYPE.Hunter;
		return ogi;
	}

	/// <summary>
	/// Makes a box collider moving at 10 units/s along +z. Its tag and layer decide how the target
	/// reacts to it.
	/// </summary>
	static Collider Thrown(string tag, int layer)
	{
		var go = Obj("Rock", Vector3.zero);
		go.tag = tag;
		go.layer = layer;
		go.AddComponent<Rigidbody>().velocity = new Vector3(0, 0, 10);
		return go.AddComponent<BoxCollider>();
	}

	[Fact]
	public void BarrelHitByAProjectileHurtsPushesAndKnocksOut()
	{
		Engine.Reset();
		// Names layer 8 "Projectile": a rock on that layer sets the barrel off below, while the
		// same rock on layer 0 does nothing.
		LayerMask.layerNames[8] = "Projectile";
		Obj("ResLoad", Vector3.zero).AddComponent<ResLoad>();
		var score = Obj("Score", Vector3.zero).AddComponent<ScoreCounter>();
		score.currentRuntimeChallenges.Add(new ThemeInfo.Challenge { challengeType = Gval.CHALLENGETYPE.HitEnemies, completionMax = 10 });
		var player = Player(new Vector3(4, 0, 0));
		var near = Enemy(new Vector3(0, 0, 10));
		var far = Enemy(new Vector3(0, 0, 30));
		var barrel = Obj("Barrel", Vector3.zero);
		var smoke = Obj("Smoke", Vector3.zero, barrel.transform).AddComponent<ParticleSystem>();
		barrel.AddComponent<ExplodeFromCollision>();
		var shaker = Obj("Camera", new Vector3(0, 10, 0)).AddComponent<CameraShaker>();
		Engine.Frame();

		barrel.SendMessage("OnTriggerEnter", Thrown("Untagged", 0));
		Assert.Equal(100f, player.health);
		// The same rock on layer 8 sets the barrel off, and the player 4 units away loses 20
		// health.
		barrel.SendMessage("OnTriggerEnter", Thrown("Untagged", 8));
		Assert.Equal(80f, player.health);
		// 4 units away: pushed along +x with 4*300 for one physics step
		Assert.Equal(20f, player.GetComponent<Rigidbody>().velocity.x, 3);
		// The hunter 10 units away is knocked out and thrown along +z, the one 30 units away is
		// out of reach, and the player is hurt but not knocked out.
		Assert.True(near.knockedOut);
		Assert.True(near.GetComponent<Rigidbody>().velocity.z > 0f);
		Assert.False(far.knockedOut);
		Assert.False(player.myGlobInfo.knockedOut);
		// The HitEnemies challenge counts the one knocked-out hunter, so its score is 1.
		Assert.Equal(1f, score.currentRuntimeChallenges[0].score);
		Assert.Contains("boomEffect(Clone)", Engine.Screen());
		// One frame later the barrel is gone, its smoke is detached to the root and still playing,
		// and the camera is shaken off its spot.
		Engine.Frame();
		Assert.True(barrel == null);
		Assert.True(smoke.isPlaying);
		Assert.Null(smoke.transform.parent);
		Assert.NotEqual(new Vector3(0, 10, 0), shaker.transform.position);
		// After 181 more frames, just over 3 s, the smoke is destroyed and the camera is back at
		// (0, 10, 0).
		Engine.RunFrames(181);
		Assert.True(smoke == null);
		Assert.Equal(new Vector3(0, 10, 0), shaker.transform.position);
	}

	[Fact]
	public void ThrownObjectExplodesNearTheGroundAndHurtsLessFurtherAway()
	{
		Engine.Reset();
		Obj("ResLoad", Vector3.zero).AddComponent<ResLoad>();
		var player = Player(new Vector3(7, 0, 0));
		var rock = Obj("Rock", new Vector3(0, 5, 0));
		Obj("Smoke", Vector3.zero, rock.transform).AddComponent<ParticleSystem>();
		var explode = rock.AddComponent<ExplodeFromCollision>();
		// A thrown object rather than a barrel, with effect level 2, which here gives
		// BigboomEffect.
		explode.explodingBarrel = false;
		explode.explosionEffectLevel = 2;
		Engine.Frame();
		Assert.False(rock == null);
		// At 5 units up the rock survives a frame. Moved to 0.2, it explodes on the next frame.
		rock.transform.position = new Vector3(0, 0.2f, 0);
		Engine.Frame();
		Assert.True(rock == null);
		// The player 7 units away loses only 10.
		Assert.Equal(90f, player.health);
		Assert.Contains("BigboomEffect(Clone)", Engine.Screen());
	}

	[Fact]
	public void RabbitEscapesThePlayerThenRoamsAndDiesFromAFastProjectile()
	{
		Engine.Reset();
		Player(Vector3.zero);
		var go = Obj("Rabbit", new Vector3(3, 0, 0));
		go.AddComponent<ObjectGlobalInfo>().globalType = Gval.GLOBALTYPE.Rabbit;
		go.AddComponent<AIMover>();
		var rabbit = go.AddComponent<Animal>();
		// After one second the rabbit, which started 3 units from the player, is escaping and has
		// reached x 7.5 to 8.5.
		Engine.RunFrames(60);
		Assert.Equal(Animal.MOVEMENTTYPE.ESCAPE, rabbit.currentState);
		Assert.InRange(go.transform.position.x, 7.5f, 8.5f);
		// Within two more seconds it stops escaping near x 13, and within 100 s (6000 frames) it
		// roams.
		Assert.True(Engine.RunUntil(() => rabbit.currentState != Animal.MOVEMENTTYPE.ESCAPE, 120));
		Assert.Equal(13f, go.transform.position.x, 2);
		Assert.True(Engine.RunUntil(() => rabbit.currentState == Animal.MOVEMENTTYPE.ROAM, 6000));
		Vector3 roamStart = go.transform.position;
		Engine.RunFrames(30);
		// Half a second of roaming covers 2 to 3 units.
		Assert.InRange(Vector3.Distance(go.transform.position, roamStart), 2f, 3f);

		// A Projectile moving at (1, 1, 1), about 1.7 units/s, does not kill, and neither does an
		// untagged one. The helper's default 10 units/s projectile kills on the next frame.
		var slow = Thrown("Projectile", 0);
		slow.GetComponent<Rigidbody>().velocity = Vector3.one;
		go.SendMessage("OnTriggerEnter", slow);
		go.SendMessage("OnTriggerEnter", Thrown("Untagged", 0));
		Engine.Frame();
		Assert.False(go == null);
		go.SendMessage("OnTriggerEnter", Thrown("Projectile", 0));
		Engine.Frame();
		Assert.True(go == null);
	}

	[Fact]
	public void SawBladeMovesDestroysProjectilesHittingItsFrontAndSinks()
	{
		Engine.Reset();
		var res = Obj("ResLoad", Vector3.zero).AddComponent<ResLoad>();
		var go = Obj("Saw", Vector3.zero);
		go.AddComponent<Rigidbody>();
		var saw = go.AddComponent<CS.Boss.circsawblade>();
		saw.trail = Obj("Trail", Vector3.zero, go.transform).transform;
		saw.circleSawObjectAnim = go.AddComponent<Animator>();
		// After 10 frames the saw is in ResLoad's activeVehicles, has moved to z 5, and its
		// animator runs at speed 2.5.
		Engine.RunFrames(10);
		Assert.Contains(go.transform, res.activeVehicles);
		Assert.Equal(5f, go.transform.position.z, 1);
		Assert.Equal(2.5f, saw.circleSawObjectAnim.speed, 1);

		// A hit one unit to the side leaves the rock alone. A hit 1.5 units ahead, on the blade's
		// front, destroys the arrow on the next frame.
		var side = Thrown("ThrowRock", 0);
		go.SendMessage("OnCollisionEnter", new Collision { collider = side, contacts = new[] { new ContactPoint { point = go.transform.position + Vector3.right } } });
		var front = Thrown("Arrow", 0);
		go.SendMessage("OnCollisionEnter", new Collision { collider = front, contacts = new[] { new ContactPoint { point = go.transform.position + Vector3.forward * 1.5f } } });
		Engine.Frame();
		Assert.False(side == null);
		Assert.True(front == null);

		// on the move it slows, sinks 0.2 a second and goes below -7, leaving its trail
		saw.onTheMove = true;
		// RunUntil allows up to 2200 frames, about 37 s, for the saw to sink below -7 and be
		// destroyed.
		Assert.True(Engine.RunUntil(() => go == null, 2200));
		Assert.False(saw.trail == null);
		Assert.Null(saw.trail.parent);
		// Being destroyed also takes it out of activeVehicles.
		Assert.Empty(res.activeVehicles);
	}

	[Fact]
	public void HuntersBaseOnTheMapLosesATargetPerHit()
	{
		MenuTests.build();
		// Clone keeps the test's own array of the original targets, whatever the base later does
		// with its field.
		var hunters = ProgressPanelsV2.instance.tableMap.huntersBase.GetComponent<Hunters_base>();
		var targets = (Transform[])hunters.targets.Clone();
		for (int i = 0; i < targets.Length; i++)
			targets[i].position = new Vector3(0, i, 0);
		Assert.All(targets, t => Assert.True(t.gameObject.activeSelf));
		Assert.Equal(targets[0].position, hunters.getNextTargetPosition());

		// Two hits destroy the first two targets, score 2 for DestroyHunterBase and leave the
		// third as the next target.
		hunters.hitBase();
		hunters.hitBase();
		Engine.Frame();
		Assert.Equal(2f, ScoreCounter.instance.getAchievement(Gval.CHALLENGETYPE.DestroyHunterBase).score);
		Assert.True(targets[0] == null && targets[1] == null);
		Assert.True(targets[2].gameObject.activeSelf);
		Assert.Equal(targets[2].position, hunters.getNextTargetPosition());
		Assert.Contains("BigboomEffect(Clone)", Engine.Screen());
		Assert.Equal("The hunters' vault was hit", ProgressPanelsV2.instance.FeedView.FeedLayout.GetChild(0).GetComponent<NotificationObject>().indicationText.text);	// the feed's entry
	}

	[Fact]
	public void ExplodeObjectFlingsThePiecesAndSinksTheMainOne()
	{
		Engine.Reset();
		var go = Obj("Pusher", Vector3.zero);
		var explode = go.AddComponent<ExplodeObject>();
		// The first object is the main one: it gets no Rigidbody and sinks. The others get a
		// Rigidbody of mass 10 and are flung upward.
		explode.objectsToExplode = new[] { Obj("Main", new Vector3(0, 1, 0), go.transform).transform, Obj("Piece", Vector3.zero, go.transform).transform };
		Engine.Frame();
		explode.explode();
		Assert.Null(explode.objectsToExplode[0].GetComponent<Rigidbody>());
		var piece = explode.objectsToExplode[1].GetComponent<Rigidbody>();
		Assert.Equal(10f, piece.mass);
		Assert.True(piece.velocity.y > 0f);
		Engine.RunFrames(60);
		// After one second the main object has sunk, but not below -6.
		Assert.InRange(explode.objectsToExplode[0].position.y, -6f, 0f);
		// 181 frames later the whole pusher is destroyed.
		Engine.RunFrames(181);
		Assert.True(go == null);
	}

	[Fact]
	public void EffectTriggerPlaysForItsLayerAndTypeUnlessThePlayerIsInside()
	{
		Engine.Reset();
		Obj("ResLoad", Vector3.zero).AddComponent<ResLoad>();
		var go = Obj("Bush", Vector3.zero);
		// The object is kept inactive while the trigger is set up, so the work done when it is
		// enabled sees the particle, type and mask.
		go.SetActive(false);
		var trigger = go.AddComponent<EffectTrigger>();
		var particle = Obj("Leaves", Vector3.zero, go.transform).AddComponent<ParticleSystem>();
		trigger.myParticle = particle;
		trigger.globalType = Gval.GLOBALTYPE.Rabbit;
		// Only layer 9 is in the mask.
		trigger.effectTriggerMask = 1 << 9;
		go.SetActive(true);
		// forward (0,0,1) heads 90 degrees: the sprite turns -90
		Assert.Equal(-90f * Mathf.Deg2Rad, particle.startRotation, 4);

		// A collider on layer 0 is outside the mask and plays nothing, while the same collider on
		// layer 9 plays the particle.
		go.SendMessage("OnCollisionEnter", new Collision { collider = Thrown("Untagged", 0) });
		Assert.False(particle.isPlaying);
		go.SendMessage("OnCollisionEnter", new Collision { collider = Thrown("Untagged", 9) });
		Assert.True(particle.isPlaying);

		particle.isPlaying = false;
		var rabbit = Obj("Rabbit", Vector3.zero);
		rabbit.AddComponent<ObjectGlobalInfo>().globalType = Gval.GLOBALTYPE.Rabbit;
		var player = Obj("Player", Vector3.zero);
		player.tag = "Player";
		// While the player is inside the trigger, a Rabbit entering plays nothing. Once the player
		// has left, it does.
		go.SendMessage("OnTriggerEnter", player.AddComponent<BoxCollider>());
		go.SendMessage("OnTriggerEnter", rabbit.AddComponent<BoxCollider>());
		Assert.False(particle.isPlaying);
		go.SendMessage("OnTriggerExit", player.GetComponent<Collider>());
		go.SendMessage("OnTriggerEnter", rabbit.GetComponent<Collider>());
		Assert.True(particle.isPlaying);
	}

	[Fact]
	public void BoneBouncesOffAnInvulnerablePlayer()
	{
		Engine.Reset();
		var player = Player(Vector3.zero);
		var go = Obj("Bone", new Vector3(0, 1, 0));
		go.AddComponent<Rigidbody>();
		go.AddComponent<Animator>();
		var controller = go.AddComponent<ProjectileController>();
		go.AddComponent<BoxCollider>();
		go.AddComponent<bonecreator>();
		// Adding bonecreator makes the bone SpawnController's current active object at once.
		Assert.Equal(go.transform, SpawnController.currentActiveObject);
		Engine.Frame();

		// A hit on a player who is not invulnerable leaves the controller running.
		go.SendMessage("OnCollisionEnter", new Collision { collider = player.gameObject.AddComponent<BoxCollider>() });
		Assert.True(controller.enabled);
		// Against an invulnerable player the bone stops its controller, turns its collider off and
		// is moving upward after the next frame.
		player.invulnerable = true;
		go.SendMessage("OnCollisionEnter", new Collision { collider = player.GetComponent<Collider>() });
		Assert.False(controller.enabled);
		Assert.False(go.GetComponent<Collider>().enabled);
		Engine.Frame();
		Assert.True(go.GetComponent<Rigidbody>().velocity.y > 0f);
		// Moved to y 41, the bone is destroyed within two seconds and clears the current active
		// object.
		go.transform.position = new Vector3(0, 41, 0);
		Engine.RunFrames(120);
		Assert.True(go == null);
		Assert.Null(SpawnController.currentActiveObject);
	}

	[Fact]
	public void NonCanvasElementIsPlacedOnTheScreenByItsPivot()
	{
		Engine.Reset();
		var cam = Obj("MainCamera", Vector3.zero);
		cam.AddComponent<Camera>();
		var camScript = cam.AddComponent<MainCameraScript>();
		camScript.icons = Obj("Icons", Vector3.zero, cam.transform).AddComponent<MainCameraIcons>();
		var go = Obj("Corner", Vector3.zero, camScript.icons.transform);
		// The sprite is 2 by 2, so its centre sits 1 unit in from the pivot corner on each axis.
		go.AddComponent<SpriteRenderer>().sprite = new Sprite { bounds = new Bounds(Vector3.zero, new Vector3(2, 2, 0)) };
		var elem = go.AddComponent<NonCanvasUIElement>();
		elem.originalScreenPos = new Vector3(1, 1, 10);
		// originalScreenPos (1, 1, 10) with pivot (1, 1) aims the sprite's top right corner at the
		// viewport's top right, 10 units in front of the camera.
		elem.pivot = Vector2.one;
		Assert.Contains(elem, camScript.icons.listElems);
		Engine.Frame();
		// the sprite's top right corner sits on the view's top right corner 10 units ahead
		Vector2 view = GloFu.cameraViewportSize(60f, 16f / 9f, 10f);
		Assert.Equal(view.x / 2 - 1, go.transform.position.x, 3);
		Assert.Equal(view.y / 2 - 1, go.transform.position.y, 3);
		// Destroying the element takes it out of listElems by the next frame.
		Object.Destroy(go);
		Engine.Frame();
		Assert.Empty(camScript.icons.listElems);
	}

	/// <summary>
	/// Parents first, then sets the world position, as Obj does.
	/// </summary>
	static RectTransform Rect(string name, Transform parent, Vector3 pos)
	{
		var rt = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
		rt.SetParent(parent);
		rt.position = pos;
		return rt;
	}

	// The level's HUD: the main controller, the level, the camera's markers; then the goal canvas with, shown first,
	// the layout holding one icon per goal (its achievement index; "Grayscale" when undoable) and its four corner slots.
	static GameObject GoalHud(Gval.BOSSLEVELTYPE boss, int markers, params int[] goals)
	{
		Obj("ResLoad", Vector3.zero).AddComponent<ResLoad>();
		// Player level 3 is set here. The boss test lowers it to 1 so that the not-progressing
		// hint appears.
		Obj("Score", Vector3.zero).AddComponent<ScoreCounter>().playerLevel.level = 3;
		Obj("GoalUpdater", Vector3.zero).AddComponent<GoalUpdater>();
		Obj("Main", Vector3.zero).AddComponent<MainController>();
		Obj("Level", Vector3.zero).AddComponent<LevelController>().bossLevelType = boss;
		var cam = Obj("MainCamera", Vector3.zero);
		cam.AddComponent<Camera>();
		var icons = cam.AddComponent<MainCameraScript>().icons = Obj("Icons", Vector3.zero, cam.transform).AddComponent<MainCameraIcons>();
		icons.bossIcons = Obj("BossIcons", Vector3.zero, icons.transform).transform;
		Obj("BossIcon", Vector3.zero, icons.bossIcons).AddComponent<SpriteRenderer>();
		Obj("BossBar", Vector3.zero, icons.bossIcons);
		icons.goalProgressIcons = Obj("GoalMarkers", Vector3.zero, icons.transform).transform;
		// Each marker slot gets an Animation with Game_Goal_Not_Progressing, a click handler, and
		// the children Frame, Icon and Available in that order.
		for (int i = 0; i < markers; i++)
		{
			var m = Obj("Marker" + i, Vector3.zero, icons.goalProgressIcons);
			m.AddComponent<Animation>().AddClip(new AnimationClip(), "Game_Goal_Not_Progressing");
			m.AddComponent<MouseDownMethodCall>();
			Obj("Frame", Vector3.zero, m.transform);
			Obj("Icon", Vector3.zero, m.transform).AddComponent<SpriteRenderer>().enabled = false;
			Obj("Available", Vector3.zero, m.transform).AddComponent<SpriteRenderer>().gameObject.SetActive(false);
		}

		var hud = new GameObject("GoalFlyer", typeof(RectTransform));
		hud.AddComponent<Canvas>().worldCamera = Obj("UICamera", Vector3.zero).AddComponent<Camera>();
		hud.AddComponent<CanvasScaler>();
		// Container is child 0 and the four slots, 100 apart along x at height 500, are children 1
		// to 4. Once the container is removed the slots become children 0 to 3, which the first
		// goal test relies on.
		var container = Rect("Container", hud.transform, new Vector3(0, 300, 0));
		for (int i = 0; i < 4; i++)
			Rect("Slot" + i, hud.transform, new Vector3(100 * i, 500, 0));
		var flyer = hud.AddComponent<Goal_flyer>();
		// The layout sits three levels below Container: Container/A/B/Layout.
		flyer.goalLayouter = Rect("Layout", Rect("B", Rect("A", container, Vector3.zero), Vector3.zero), Vector3.zero);
		flyer.goalLayouter.gameObject.AddComponent<GridLayoutGroup>();
		foreach (int goal in goals)
		{
			// Each goal becomes Goal/Holder/Icon under the layout. A negative index names the icon
			// "bgi".
			var icon = Rect(goal < 0 ? "bgi" : "Icon", Rect("Holder", Rect("Goal", flyer.goalLayouter, Vector3.zero), Vector3.zero), Vector3.zero);
			var image = icon.gameObject.AddComponent<Image>();
			image.sprite = new Sprite { name = "goal" + goal };
			// Goal 7 gets the Grayscale material, which makes it the undoable goal.
			if (goal == 7)
				image.material = Resources.Load<Material>("Materials/Grayscale");
			var carrier = icon.gameObject.AddComponent<Goal_Progress_Indicator>();
			carrier.challengeIndex = goal;
			// The carriers start disabled and only hold the achievement index.
			carrier.enabled = false;
		}
		return hud;
	}

	[Fact]
	public void GoalIconsFlyToTheCornerAndBecomeProgressMarkers()
	{
		Engine.Reset();
		// No boss, four marker slots, and goals 1, 3 and 7.
		var hud = GoalHud(Gval.BOSSLEVELTYPE.None, 4, 1, 3, 7);
		var markers = Gval.mainCamScript.icons.goalProgressIcons;
		Engine.Frame();
		Assert.False(Gval.mainContScript.goalIndicatorMoved);
		Assert.False(Gval.mainCamScript.icons.bossIcons.GetChild(0).gameObject.activeSelf);
		Engine.RunFrames(185);	// released: the layout's container is gone, the icons follow the slots
		Assert.True(hud != null);
		Transform first = hud.transform.GetChild(4), slot0 = hud.transform.GetChild(0);
		// Within 100 frames the first icon, now child 4, comes within a unit of slot 0.
		Assert.True(Engine.RunUntil(() => Vector3.Distance(first.position, slot0.position) < 1f, 100));
		Assert.True(Engine.RunUntil(() => hud == null, 200));
		Assert.True(Gval.mainContScript.goalIndicatorMoved);
		// Three goals leave three of the four marker slots.
		Assert.Equal(3, markers.childCount);
		Assert.Equal("goal1", markers.GetChild(0).GetChild(1).GetComponent<SpriteRenderer>().sprite.name);
		Assert.True(markers.GetChild(0).GetComponent<Animation>().isPlaying);
		var undoable = markers.GetChild(2).GetComponent<Goal_Progress_Indicator>();
		Assert.True(undoable.undoableGoal);
		// Marker 0 is animating, while the undoable goal 7's marker is not.
		Assert.False(markers.GetChild(2).GetComponent<Animation>().isPlaying);

		Engine.Frame();
		// A marker's click argument is its goal index: "3" for the second marker.
		Assert.Equal("3", markers.GetChild(1).GetComponent<MouseDownMethodCall>().arg1);
		Assert.Equal(2, markers.GetChild(0).childCount);
		// the character of goal 3 costs 500 coins: checked every 2 s
		ScoreCounter.instance.playerCoins = 400;
		// 150 frames, 2.5 s, cover at least one check at 400 coins without making the unlock
		// available. 120 more frames at 501 coins do.
		Engine.RunFrames(150);
		var unlock = markers.GetChild(1).GetComponent<Goal_Progress_Indicator>();
		Assert.False(unlock.completionAvailable);
		ScoreCounter.instance.playerCoins = 501;
		Engine.RunFrames(120);
		Assert.True(unlock.completionAvailable);
		// Availability shows the marker's third child and switches its icon to the available
		// variant.
		Assert.True(markers.GetChild(1).GetChild(2).gameObject.activeSelf);
		Assert.Equal("Goal_Icon_UnlockCharacter_Available", markers.GetChild(1).GetChild(1).GetComponent<SpriteRenderer>().sprite.name);

		var gained = markers.GetChild(0).GetComponent<Goal_Progress_Indicator>();
		// indicateGoalGained pushes the marker's scale above 1.05 within 5 frames. When the bump
		// ends, a goalBuff is the marker's third child.
		gained.indicateGoalGained();
		Engine.RunFrames(5);
		Assert.True(markers.GetChild(0).localScale.x > 1.05f);
		Assert.True(Engine.RunUntil(() => !gained.scaleBump, 300));
		Assert.Equal("goalBuff(Clone)", markers.GetChild(0).GetChild(2).name);
	}

	[Fact]
	public void OnABossLevelGoalsTakeTheNextSlotsAndTheBossGoalBecomesTheBossIcon()
	{
		Engine.Reset();
		var hud = GoalHud(Gval.BOSSLEVELTYPE.ForestBoss, 3, 0, 1);
		// The level is lowered to 1 before any frame runs.
		ScoreCounter.instance.playerLevel.level = 1;
		var icons = Gval.mainCamScript.icons;
		Assert.True(Engine.RunUntil(() => hud == null, 400));
		// Without a boss goal icon the BossBar child shows, and goals 0 and 1 fill two of the
		// three marker slots in order.
		Assert.True(icons.bossIcons.GetChild(1).gameObject.activeSelf);
		Assert.Equal(2, icons.goalProgressIcons.childCount);
		Assert.Equal("goal0", icons.goalProgressIcons.GetChild(0).GetChild(1).GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal(1, icons.goalProgressIcons.GetChild(1).GetComponent<Goal_Progress_Indicator>().challengeIndex);
		// below player level 3 a marker first hints that it is not progressing after 15 s
		var hint = icons.goalProgressIcons.GetChild(0).GetComponent<Animation>();
		Assert.False(hint.isPlaying);
		// 905 frames are just over 15 s.
		Engine.RunFrames(905);
		Assert.True(hint.isPlaying);

		// the boss goal ("bgi") shrinks into the first slot, takes the boss icon's look and gets no marker
		Engine.Reset();
		// A second, separate scene: the boss goal -1, then goals 0 and 1, with four slots.
		hud = GoalHud(Gval.BOSSLEVELTYPE.ForestBoss, 4, -1, 0, 1);
		icons = Gval.mainCamScript.icons;
		Assert.True(Engine.RunUntil(() => hud == null, 400));
		// The BossIcon child shows with a goalBuff under it, and only goals 0 and 1 become
		// markers.
		Assert.True(icons.bossIcons.GetChild(0).gameObject.activeSelf);
		Assert.Equal("goalBuff(Clone)", icons.bossIcons.GetChild(0).GetChild(0).name);
		Assert.Equal(2, icons.goalProgressIcons.childCount);
		Assert.Equal("goal0", icons.goalProgressIcons.GetChild(0).GetChild(1).GetComponent<SpriteRenderer>().sprite.name);
	}

	[Fact]
	public void EnergyFlyerGlidesOntoItsTargetAndGoes()
	{
		Engine.Reset();
		var cam = Obj("MainCamera", Vector3.zero);
		cam.AddComponent<Camera>();
		cam.AddComponent<MainCameraScript>();
		// The target marker sits at (1, 1, 5) under a camera at the origin, so its local position
		// is the same.
		var target = Obj("Marker", new Vector3(1, 1, 5), Obj("Markers", Vector3.zero, cam.transform).transform).transform;
		var go = Obj("Energy", new Vector3(-2, 0, 20));
		Obj("Mesh", Vector3.zero, go.transform).AddComponent<MeshRenderer>();
		var flyer = go.AddComponent<Goal_Indicator_GamePlay_Flyer>();
		Engine.Frame();
		flyer.init(target);
		// kept on the same screen spot, 6 units ahead instead of 20
		Vector3 view = cam.GetComponent<Camera>().WorldToViewportPoint(go.transform.position);
		Assert.Equal(6f, view.z, 3);
		Assert.Equal(cam.GetComponent<Camera>().WorldToViewportPoint(new Vector3(-2, 0, 20)).x, view.x, 3);
		// It starts at scale 0.3 with its mesh's alpha at 0. It fades in while gliding to local x
		// 1 within 2 s, then is destroyed within another second.
		Assert.Equal(0.3f, go.transform.localScale.x, 3);
		Assert.Equal(0f, go.transform.GetChild(0).GetComponent<Renderer>().material.color.a);
		Assert.True(Engine.RunUntil(() => Mathf.Abs(go.transform.localPosition.x - 1f) < 0.05f, 120));
		Assert.True(go.transform.GetChild(0).GetComponent<Renderer>().material.color.a > 0f);
		Assert.True(Engine.RunUntil(() => go == null, 60));
	}

	[Fact]
	public void GoalIconSwapsToTheSkipImageAndBackWhileNotDone()
	{
		Engine.Reset();
		Obj("GoalUpdater", Vector3.zero).AddComponent<GoalUpdater>();
		// In GoalTemplate, the first child of child 2 holds the goal image and its
		// SwappingGoalSprite, and an active child 1 marks the goal as done.
		var goal = Object.Instantiate(Resources.Load<RectTransform>("Prefabs/Menu/Templates/GoalTemplate"));
		var image = goal.GetChild(2).GetChild(0).GetComponent<Image>();
		var sprite = image.sprite = new Sprite { name = "goal" };
		var swap = image.GetComponent<SwappingGoalSprite>();
		swap.changeToSkipImage();
		Assert.Equal("Goal_Icon_Skip", image.sprite.name);
		swap.changeToGoalImage();
		Assert.Same(sprite, image.sprite);
		goal.GetChild(1).gameObject.SetActive(true);	// done
		swap.changeToSkipImage();
		// Once the goal is done, changeToSkipImage keeps the goal sprite.
		Assert.Same(sprite, image.sprite);
	}
}
