// Builds the game's three scenes and its resources in code, as Unity's editor would have saved them:
// the objects whose scripts the code names, with the fields the scripts read. Art is blank placeholders.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Scenes
{
	public static string StringsFile = Path.Combine(AppContext.BaseDirectory, "strings.txt");

	public static void Register()
	{
		Engine.AddScene("main_menu", MainMenuScene);
		Engine.AddScene("comic", ComicScene);
		Engine.AddScene("game_level", GameLevelScene);
		for (int i = 1; i <= Levels.all.Length; i++)
		{
			// Copied on each pass so each maker keeps its own level; "Level_1" builds
			// Levels.all[0].
			int level = i;
			Engine.AddResource("Level_" + level, () => LevelPrefab(Levels.all[level - 1]));
		}
		foreach (string type in Enum.GetNames(typeof(eCastleType)))
		{
			for (int lev = 0; lev < 5; lev++)
			{
				// name and value are declared inside the loop, so each lambda keeps its own pair:
				// the lowercased type's "_L2" castle gets an upgrade value of 300.
				string name = "castle_" + type.ToLower() + "_L" + lev;
				int value = 100 * (lev + 1);
				Engine.AddResource(name, () => CastlePrefab(name, value));
			}
		}
		Engine.AddResource("menu_victory", () => Tex("menu_victory", 300, 120));
		Engine.AddResource("menu_defeat", () => Tex("menu_defeat", 300, 120));
	}

	// ---- helpers ----

	public static Texture2D Tex(string name, int w, int h) { return new Texture2D(w, h) { name = name }; }

	/// <summary>
	/// The position is local to parent, or a world position when there is none.
	/// </summary>
	static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		var go = new GameObject(name);
		if (parent) go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static T Add<T>(GameObject go) where T : Component { return (T)go.AddComponent(typeof(T)); }

	// Fills a script's empty Texture2D and GUIStyle fields with blank placeholders named after the field.
	static T Fill<T>(T script, int w = 100, int h = 40) where T : Component
	{
		// Only public instance fields of T as written at the call are filled. A null GUIStyle
		// field is skipped, and a style that already has a background keeps it and its name.
		// Textures assigned before Fill are kept, because it only fills what is still null.
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (f.FieldType == typeof(Texture2D) && f.GetValue(script) == null) f.SetValue(script, Tex(f.Name, w, h));
			if (f.FieldType == typeof(GUIStyle) && f.GetValue(script) is GUIStyle style && style.normal.background == null)
			{
				// The style takes the field's name; callers that name textures after style.name
				// depend on Fill having run first.
				style.name = f.Name;
				style.normal.background = Tex(f.Name, w, h);
				style.active.background = Tex(f.Name + "_active", w, h);
			}
		}
		return script;
	}

	static Texture2D[] Texs(string name, int count, int w, int h)
	{
		var list = new Texture2D[count];
		for (int i = 0; i < count; i++) list[i] = Tex(name + i, w, h);
		return list;
	}

	static AudioSource Sound(GameObject go, float length, bool loop = false)
	{
		AudioSource a = Add<AudioSource>(go);
		// The clip takes the object's name, which is what the screen command prints for a playing
		// sound.
		a.clip = new AudioClip { name = go.name, length = length };
		a.loop = loop;
		return a;
	}

	// A sound that plays once, or music, and removes itself when done.
	static GameObject SoundPrefab(string name, float length, bool music = false)
	{
		// Made through Engine.Asset, so the prefab itself stays inert; only its clones wake and
		// play.
		return Engine.Asset(() =>
		{
			var go = Obj(name);
			Sound(go, length, music);
			Add<SoundFXPrefab>(go).isMusic = music;
			return go;
		});
	}

	static Animation Anim(GameObject go, string clip, float length)
	{
		Animation a = Add<Animation>(go);
		a.AddClip(new AnimationClip { name = clip, length = length }, clip);
		return a;
	}

	static GameObject Particles(string name)
	{
		return Engine.Asset(() =>
		{
			var go = Obj(name);
			ParticleEmitter p = Add<ParticleEmitter>(go);
			// Equal min and max give a fixed emission of 10.
			p.minEmission = p.maxEmission = 10;
			return go;
		});
	}

	static GameSounds Sounds()
	{
		GameSounds s = Add<GameSounds>(Obj("GameSounds"));
		s.buttonSoundPrefab = SoundPrefab("button_sound", 0.3f);
		s.scrollSoundPrefab = SoundPrefab("scroll_sound", 1f);
		s.scrollUpSoundPrefab = SoundPrefab("scroll_up_sound", 1f);
		s.castleWinSoundPrefab = SoundPrefab("castle_win_sound", 1f);
		s.casleLoseSoundPrefab = SoundPrefab("castle_lose_sound", 1f);
		return s;
	}

	static Camera MainCamera(Transform parent = null, float height = 0)
	{
		var go = Obj("Main Camera", parent, 0, height, 0);
		// Turned 90 degrees about x, so the camera looks straight down the y axis.
		go.transform.localRotation = Quaternion.Euler(90, 0, 0);
		return Add<Camera>(go);
	}

	// ---- main_menu ----

	static void MainMenuScene()
	{
		MainCamera();
		Add<SystemManager>(Obj("SystemManager"));
		// Read while the scene is built; if strings.txt is missing beside the executable, loading
		// main_menu throws.
		Add<StringTable>(Obj("StringTable")).stringFile = new TextAsset(File.ReadAllText(StringsFile)) { name = "strings" };
		// Each scene builds its own sounds, because loading a scene destroys the previous scene's
		// root objects.
		Sounds();

		var music = Obj("MenuMusic");
		Sound(music, 60, true);
		Add<MenuMusic>(music);

		var menuObj = Obj("MainMenu");
		MainMenu menu = Add<MainMenu>(menuObj);
		menu.logoStartUpPosition = Obj("LogoStartUp", menuObj.transform, 0, 0, 60).transform;
		menu.logoStartPosition = Obj("LogoStart", menuObj.transform, 0, 0, 30).transform;
		menu.logoEndPosition = Obj("LogoEnd", menuObj.transform, 0, 0, 70).transform;
		menu.mainMenuLogoPrefab = Engine.Asset(() =>
		{
			var logo = Obj("Logo");
			Anim(logo, "logo_drop", 2f);
			return logo;
		});
		menu.scrollObjectPrefab = Engine.Asset(() =>
		{
			var scroll = Obj("Scroll");
			TimelinePaper paper = Add<TimelinePaper>(scroll);
			paper.scrollAnimation = Anim(Obj("Paper", scroll.transform), "scroll_open", 1f);
			paper.rollAnimation = Anim(Obj("Roll", scroll.transform), "roll_open", 1f);
			return scroll;
		});
		menu.fireParticles = Add<ParticleEmitter>(Obj("Fire"));
		menu.screenScroll = Add<ScreenScroll>(Obj("ScreenScroll"));
		menu.helpScreenScroll = Add<ScreenScroll>(Obj("HelpScroll"));
		menu.menuMusic = music;
		menu.levelSelectFrame = Tex("levelSelectFrame", 600, 400);
		// One logo and one minimap per level, so these arrays match MainMenu.LEVEL_COUNT.
		menu.levelLogo = Texs("levelLogo", MainMenu.LEVEL_COUNT, 150, 150);
		menu.lockedLogo = Tex("lockedLogo", 150, 150);
		menu.difficultyTabsSelected = Texs("difficultySelected", 3, 60, 30);
		menu.difficultyTabsUnselected = Texs("difficultyUnselected", 3, 60, 30);
		menu.miniMaps = Texs("miniMap", MainMenu.LEVEL_COUNT, 100, 60);
		menu.miniMapFrame = Tex("miniMapFrame", 100, 60);
		menu.miniSelectedFrame = Tex("miniSelectedFrame", 110, 70);
		menu.skirmishLockedImg = Tex("skirmishLockedImg", 100, 60);
		menu.tutorial2d = Texs("tutorialPage", 3, 960, 640);
		menu.sliderRight = Tex("sliderRight", 20, 30);
		menu.fadeImg = Tex("fadeImg", 960, 640);
		// Fill runs after the explicit textures so it keeps them, and before the two loops below,
		// which read the style names Fill sets.
		Fill(menu);
		// These styles get their own sizes in place of Fill's 100 by 40.
		foreach (GUIStyle style in new[] { menu.sliderBack, menu.sliderButton }) style.normal.background = Tex(style.name, 200, 30);
		foreach (GUIStyle style in new[] { menu.homeButton, menu.toggleStyle }) style.normal.background = Tex(style.name, 40, 30);
	}

	// ---- comic ----

	static void ComicScene()
	{
		MainCamera();
		Sounds();
		Comic comic = Add<Comic>(Obj("Comic"));
		comic.introImg = Texs("intro", 13, 400, 300);
		comic.outroImg = Texs("outro", 13, 400, 300);
		comic.frameImg = Tex("frameImg", 420, 320);
		comic.loadImg = Tex("loadImg", 200, 50);
		comic.fadeImg = Tex("fadeImg", 960, 640);
		// Comic's own styles default to 80 by 40.
		Fill(comic, 80, 40);
	}

	// ---- game_level ----

	static void GameLevelScene()
	{
		// The collider is 400 by 100 by 400 around y 50, so it spans y 0 to 100. Rays cast down
		// onto TERRAIN_LAYER land on its top face at y 100.
		var terrain = Obj("Terrain", null, 0, 50, 0);
		terrain.layer = LevelManager.TERRAIN_LAYER;
		Add<BoxCollider>(terrain).size = new Vector3(400, 100, 400);

		// the camera rides the globe's two rotating transforms
		var globeObj = Obj("Globe");
		Globe globe = Add<Globe>(globeObj);
		Add<TouchRotateGlobe>(globeObj);
		// Nested as zRotate, then xRotate, then target and camera, so the camera follows both
		// rotations.
		globe.zRotate = Obj("zRotate", globeObj.transform).transform;
		globe.xRotate = Obj("xRotate", globe.zRotate).transform;
		globe.rotateTarget = Obj("rotateTarget", globe.xRotate, 0, 100, 0).transform;
		// Placed 250 units above xRotate, looking down.
		Camera camera = MainCamera(globe.xRotate, 250);
		camera.orthographicSize = 80;
		// Under the camera and 300 units along its forward axis, so it moves with the view.
		var background = Obj("Background", camera.transform, 0, 0, 300);
		Add<Renderer>(background);
		Add<LoadLevel>(Obj("LoadLevel")).backgroundObj = background;

		var playersObj = Obj("PlayerManager");
		PlayerManager players = Add<PlayerManager>(playersObj);
		CastlePlayer player1 = players.player1 = Player("Player1", playersObj, false);
		CastlePlayer playerAI = players.playerAI = Player("PlayerAI", playersObj, true);
		// Each player is set as the other's opponent.
		player1.opponent = playerAI;
		playerAI.opponent = player1;

		LevelManagerObject();

		var uiObj = Obj("GameUI");
		GameUI ui = Add<GameUI>(uiObj);
		ui.player1 = player1;
		ui.playerAI = playerAI;
		ui.displayAmtBox = Tex("displayAmtBox", 120, 40);
		ui.sendImg = Tex("sendImg", 60, 30);
		ui.dayNightBar = Tex("dayNightBar", 400, 30);
		ui.dayNightMarker = Tex("dayNightMarker", 10, 30);
		ui.castleSelectFrame = Tex("castleSelectFrame", 300, 50);
		ui.fadeImg = Tex("fadeImg", 960, 640);
		ui.blackImg = Tex("blackImg", 960, 640);
		Fill(ui);
		// After Fill, the pause button's textures are replaced with 40 by 40 ones.
		ui.pauseButton.normal.background = Tex("pauseButton", 40, 40);
		ui.pauseButton.active.background = Tex("pauseButton_active", 40, 40);

		var paperObj = Obj("PaperRoll", uiObj.transform);
		PaperRoll paper = ui.paperRoll = Add<PaperRoll>(paperObj);
		paper.paperRollAnim = Anim(Obj("Paper", paperObj.transform), "paper_roll", 1f);
		paper.paperRoll2Anim = Anim(Obj("Paper2", paperObj.transform), "paper_roll2", 1f);
		paper.backgroundAnim = Anim(Obj("Backdrop", paperObj.transform), "backdrop", 1f);

		var nightObj = Obj("NightOverlay", camera.transform, 0, 0, 10);
		NightOverlay night = ui.nightOverlay = Add<NightOverlay>(nightObj);
		night.plane = Obj("NightPlane", nightObj.transform);
		// The tint starts with alpha 0.
		Add<Renderer>(night.plane).material.SetColor("_TintColor", new Color(0, 0, 0.2f, 0));

		MiniMap miniMap = ui.miniMap = Add<MiniMap>(Obj("MiniMap"));
		miniMap.mapFrame = Tex("mapFrame", 180, 150);
		miniMap.playerCastle = Tex("playerCastle", 8, 8);
		miniMap.aiCastle = Tex("aiCastle", 8, 8);

		// The sky animation lasts exactly GameUI.DAY_NIGHT_TIME.
		ui.dayNightAnim = Anim(Obj("DayNight"), "horizon_sky", GameUI.DAY_NIGHT_TIME);
		ui.victorySound = SoundPrefab("victory_music", 5f);
		ui.defeatSound = SoundPrefab("defeat_music", 5f);
		ui.nightSoundPrefab = SoundPrefab("night_sound", 3f);
		ui.nightMusicPrefab = SoundPrefab("night_music", 60f, true);
		var gameMusic = ui.gameMusic = Obj("GameMusic");
		Sound(gameMusic, 60, true);
		var upgradeSound = ui.upgradeSound = Obj("UpgradeSound");
		Sound(upgradeSound, 1f);
		ui.winEffectPrefab = Engine.Asset(() =>
		{
			var confetti = Obj("Confetti");
			Add<WinEffect>(confetti);
			Add<ParticleEmitter>(confetti);
			return confetti;
		});

		SpriteGroupManager groups = Add<SpriteGroupManager>(Obj("SpriteGroupManager"));
		groups.battlePrefab = Engine.Asset(() => Add<ArmyBattle>(Obj("ArmyBattle")));
		groups.friendlyPrefab = Engine.Asset(() => Add<ArmyFriendlyCollision>(Obj("ArmyFriendlyCollision")));
		groups.castleBattlePrefab = Engine.Asset(() => Add<ArmyCastle>(Obj("ArmyCastle")));
		groups.player1 = player1;

		Add<ArmyActionManager>(Obj("ArmyActionManager"));
		Add<CastleUpdate>(Obj("CastleUpdate"));
		Add<CastleMeshBuilder>(Obj("CastleMeshBuilder"));
		Add<FlagMeshBuilder>(Obj("FlagMeshBuilder"));
		Add<PathCache>(Obj("PathCache"));

		MessageManager messages = Add<MessageManager>(Obj("MessageManager"));
		messages.msgTexture = Texs("message", 6, 300, 112);
		// Five slots, all null at first.
		messages.message = new Message[5];
		messages.msgPrefab = Engine.Asset(() => Fill(Add<Message>(Obj("Message"))));

		var selectObj = Obj("TouchCastleSelect");
		TouchCastleSelect select = Add<TouchCastleSelect>(selectObj);
		select.selection = Obj("Selection", selectObj.transform);
		select.playerControl = player1;
		select.orginParticlePrefab = SelectEffect("origin_effect");
		select.targetParticlePrefab = SelectEffect("target_effect");

		Add<AIController>(Obj("AIController"));

		var spriteObj = Obj("SpriteManager");
		Add<LinkedSpriteManager>(spriteObj).material = new Material { mainTexture = Tex("soldier_sheet", 512, 512) };
		Add<FramesPerSec>(Obj("FramesPerSec"));
		Sounds();
	}

	static GameObject SelectEffect(string name)
	{
		return Engine.Asset(() =>
		{
			var go = Obj(name);
			Sound(go, 0.5f);
			Add<SoundFX>(go);
			Add<ParticleEmitter>(go);
			return go;
		});
	}

	static CastlePlayer Player(string name, GameObject parent, bool isAI)
	{
		CastlePlayer player = Add<CastlePlayer>(Obj(name, parent.transform));
		player.isAI = isAI;
		// One prefab per troop type, with each sprite cell 64 pixels wide on the 512 by 512 sheet.
		player.soldierPrefabs = new SoldierSprite[LevelManager.TROOP_TYPES];
		for (int i = 0; i < player.soldierPrefabs.Length; i++)
		{
			// Copied so each prefab maker keeps its own type.
			int type = i;
			player.soldierPrefabs[i] = Engine.Asset(() =>
			{
				SoldierSprite s = Add<SoldierSprite>(Obj(name + "_soldier" + type));
				// The column is set by type and the row by side. Walking frames sit at y and
				// y+128, battle frames at y+256 and y+384. An AI soldier of type 2 gets x 128 and
				// frames at y 128, 256, 384 and 512.
				s.leftPixelX = type * 64;
				s.bottomPixelY = isAI ? 128 : 64;
				s.frames = new[] { new Vector2(s.leftPixelX, s.bottomPixelY), new Vector2(s.leftPixelX, s.bottomPixelY + 128) };
				s.battleFrames = new[] { new Vector2(s.leftPixelX, s.bottomPixelY + 256), new Vector2(s.leftPixelX, s.bottomPixelY + 384) };
				return s;
			});
		}
		return player;
	}

	static void LevelManagerObject()
	{
		LevelManager lm = Add<LevelManager>(Obj("LevelManager"));
		lm.SOLDIER_GROUP_PREFAB = Engine.Asset(() =>
		{
			var go = Obj("SoldierGroup");
			SpriteGroup group = Add<SpriteGroup>(go);
			group.dustParticles = Add<ParticleEmitter>(Obj("Dust", go.transform));
			group.bloodObject = SoundPrefab("blood", 0.5f);
			group.ghostObject = SoundPrefab("ghost", 0.5f);
			return group;
		});
		lm.DYNAMIC_PATH_PREFAB = Engine.Asset(() => Add<DynamicPath>(Obj("DynamicPath")));
		lm.FLAG_PREFAB = Engine.Asset(() =>
		{
			var go = Obj("Flag");
			Flag flag = Add<Flag>(go);
			Add<Billboard>(go);
			flag.castleValueText = Add<TextMesh>(Obj("Text", go.transform, 0, 2, 0));
			flag.redFlag = Obj("RedFlag", go.transform);
			flag.blueFlag = Obj("BlueFlag", go.transform);
			flag.star1 = Obj("Star1", go.transform);
			flag.star2 = Obj("Star2", go.transform);
			flag.star3 = Obj("Star3", go.transform);
			flag.star4 = Obj("Star4", go.transform);
			foreach (GameObject part in new[] { flag.redFlag, flag.blueFlag, flag.star1, flag.star2, flag.star3, flag.star4 }) Add<Renderer>(part);
			return go;
		});
		lm.CASTLE_UPGRADE_EFFECT = SoundPrefab("upgrade_effect", 1.5f);
		lm.SPECIAL_TOWER_PREFAB = Specials("tower");
		lm.SPECIAL_GHOST_PREFAB = Specials("ghost");
		lm.SPECIAL_CANNON_PREFAB = Specials("cannon");
		lm.SPECIAL_SPIKES_PREFAB = Specials("spikes");
		lm.SPECIAL_SWAMP_PREFAB = Specials("swamp");
		lm.SPECIAL_THUNDER_PREFAB = Specials("thunder");
	}

	static GameObject[] Specials(string type)
	{
		// Five levels, L0 to L4.
		var list = new GameObject[5];
		for (int i = 0; i < list.Length; i++)
		{
			string name = "special_" + type + "_L" + i;
			list[i] = Engine.Asset(() =>
			{
				var go = Obj(name);
				Sound(go, 1f);
				// Made inside the outer Asset call, so the particle prefab is an asset too.
				Add<CastleSpecial>(go).particleEffectPrefab = Particles(name + "_particles");
				return go;
			});
		}
		return list;
	}

	// ---- resources ----

	static GameObject CastlePrefab(string name, int upgradeValue)
	{
		var go = Obj(name);
		Add<Renderer>(go);
		Add<CastleUpgrade>(go).upgradeValue = upgradeValue;
		Obj("dummy_flag", go.transform, 0, 3, 0);
		return go;
	}

	static GameObject LevelPrefab(LevelDef def)
	{
		var root = Obj("Level");
		LevelSetup setup = Add<LevelSetup>(root);
		setup.env = def.env;
		setup.gameMode = def.mode;
		setup.holdNumberOfDays = def.holdDays;
		setup.havocPoints = def.havocPoints;
		setup.maxDays = def.maxDays;
		setup.miniMap = Tex("levelMiniMap", 128, 96);
		setup.backgroundImg = Tex("background_" + def.env.ToString().ToLower(), 960, 640);
		for (int i = 0; i < def.castles.Length; i++)
		{
			CastleDef c = def.castles[i];
			var go = Obj(c.name, root.transform, c.x, Castle.POINT_HEIGHT, c.z);
			go.layer = 9;
			Castle castle = Add<Castle>(go);
			// The id is the castle's index in def.castles.
			castle.castleID = i;
			castle.castleName = c.name;
			castle.castleType = c.type;
			castle.playerType = c.owner;
			castle.isHomeBase = c.home;
			castle.startSoldierCount = c.troops;
			castle.holdThisCastle = c.hold;
			castle.sendTroopsHereImmediately = c.sendHere;
			// Shifts and scales level coordinates to minimap ones, with z flipped: a castle at x
			// 25, z 0 maps to (40, 20).
			castle.mapPosition = new Vector2((c.x + 75) * 0.4f, (50 - c.z) * 0.4f);
		}
		for (int i = 0; i < def.links.Length; i++)
			Add<WaypointLink>(Obj("Waypoint" + i, root.transform, def.links[i].x, Castle.POINT_HEIGHT, def.links[i].y)).id = i;
		// The two sides enter at opposite corners, (-90, -45) and (90, 45).
		Add<SoldierEnterPosition>(Obj("Player1Enter", root.transform, -90, Castle.POINT_HEIGHT, -45)).playerType = ePlayerType.PLAYER1;
		Add<SoldierEnterPosition>(Obj("AIEnter", root.transform, 90, Castle.POINT_HEIGHT, 45)).playerType = ePlayerType.AI;
		return root;
	}
}
