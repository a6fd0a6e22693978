// Stand-in for the engine's scene files, which cannot be had here: each builder creates, in code,
// only the objects the game's scripts look up or bind, with their inspector fields set and their
// buttons wired, as the engine does when it loads a scene. Art and sound are blank. Every scene
// uses the world units the scripts assume: its main camera ends at size 4.8 on the 640 x 960 screen.
using System.Reflection;
using UnityEngine;

internal static class Scenes
{
	internal static void Register()
	{
		Engine.RegisterScene("Top Level Menu", Menu);
		Engine.RegisterScene("Highscores", Highscores);
		Engine.RegisterScene("Instructions-Addin", () => Instructions(true));
		Engine.RegisterScene("Instructions", () => Instructions(false));
		Engine.RegisterScene("Nag-Addin", Nag);
		Engine.RegisterScene("Game", Game);
		Engine.RegisterScene("Cinematics", Cinematics);
	}

	/// <summary>The objects that live across scenes.</summary>
	internal static void Kept()
	{
		Keep(Obj("ui manager")).AddComponent<UIManager>();
		Keep(Obj("analytics")).AddComponent<AnalyticsComponent>();
		GameObject store = Keep(Obj("store"));
		GameStore_Controller gameStore = store.AddComponent<GameStore_Controller>();
		Set(store.AddComponent<GoogleStore_Controller>(), "storeController", gameStore);
		AudioManager audio = Keep(Obj("audio")).AddComponent<AudioManager>();
		foreach (FieldInfo f in typeof(AudioManager).GetFields())
		{
			// Unlike a real scene, every clip is blank and named after its field, and each clip
			// array gets four of them, so music has four tracks and the current track name reads
			// "music 1" to "music 4".
			if (f.FieldType == typeof(AudioClip)) f.SetValue(audio, new AudioClip(f.Name));
			if (f.FieldType == typeof(AudioClip[]))
				f.SetValue(audio, new[] { new AudioClip(f.Name + " 1"), new AudioClip(f.Name + " 2"), new AudioClip(f.Name + " 3"), new AudioClip(f.Name + " 4") });
		}
	}

	static void Menu()
	{
		Camera cam = MainCamera(4.8f);
		TitleManager title = Obj("title").AddComponent<TitleManager>();
		Loading(0f, -4.4f);

		GameObject menu = Panel("menu");
		Button<UIButtonBase>("button play", menu, 0f, 1f, title, "OnPlayButton");
		Button<UIButtonBase>("button instructions", menu, 0f, 0f, title, "OnInstructionsButton");
		Button<UIButtonBase>("button highscore", menu, 0f, -1f, title, "OnHighscoresButton");

		GameObject general = Panel("general menu ui");
		UIButtonBase about = Button<UIButtonBase>("button about", general, -2f, -4f, title, "OnAboutButton");
		about.renderCamera = cam;
		about.gameObject.AddComponent<BoxCollider>();
		about.gameObject.AddComponent<CameraColliderCompensate>();
		Button<UIStateToggleBtn>("music", general, 1f, -4f, title, "ToggleMusic");
		Button<UIStateToggleBtn>("sounds", general, 2f, -4f, title, "ToggleSFX");
		Button<UIButtonBase>("button unlock", general, 0f, -3f, title, "OnUnlockButton");

		Panel("panel jake");
		GameObject credits = Panel("credits");
		Add<SpriteText>("credits text", credits, 0f, 1f).Text = "Credits";
		Button<UIButtonBase>("button credits back", credits, 0f, -2f, title, "OnCreditBackButton");

		GameObject play = Panel("play menu");
		Button<UIButtonBase>("button snood set", play, -1.5f, 2.5f, title, "OnButtonSnoodSet");
		Add<PackedSprite>("label snood set", play, 0.5f, 2.5f);
		Button<UIButtonBase>("button difficulty", play, -1.5f, 1.5f, title, "OnButtonDifficulty");
		Add<PackedSprite>("label difficulty", play, 0.5f, 1.5f);
		Button<UIButtonBase>("button controls", play, -1.5f, 0.5f, title, "OnButtonControls");
		Add<PackedSprite>("label controls", play, 0.5f, 0.5f);
		Button<UIButtonBase>("button classic", play, -1.5f, -1f, title, "OnButtonPlayClassic");
		Button<UIButtonBase>("button time attack", play, 1.5f, -1f, title, "OnButtonPlayTimeAttack");
		Button<UIButtonBase>("button puzzle", play, -1.5f, -2f, title, "OnButtonPlayPuzzle");
		Button<UIButtonBase>("button resume", play, 1.5f, -2f, title, "OnButtonResume");
		Button<UIButtonBase>("button play back", play, 0f, -3.5f, title, "OnButtonPlayBack");

		Button<UIButtonBase>("button story", null, 0f, -2.8f, title, "OnButtonPlayStory");
	}

	static void Highscores()
	{
		MainCamera(4.8f);
		HighscoresManager scores = Obj("highscores").AddComponent<HighscoresManager>();
		Loading(0f, -4.4f);
		GameObject panels = Obj("panels");
		GameObject table = Panel("Highscore Panel", panels);
		scores.buttons = new[] {
			Button<UIStateToggleBtn>("button classic", table, -2f, 4f, scores, "OnButtonClassic"),
			Button<UIStateToggleBtn>("button time attack", table, 0f, 4f, scores, "OnButtonTimeAttack"),
			Button<UIStateToggleBtn>("button puzzle", table, 2f, 4f, scores, "OnButtonPuzzle"),
		};
		for (int row = 0; row < 15; row++)
		{
			// Rows go three ranks per difficulty, so 15 rows cover five names from diffNameLookup;
			// row 4, for example, is diffNameLookup[1] + " 2", placed at y 3.2 - 1.6 = 1.6.
			GameObject line = Obj(AppSettings.diffNameLookup[row / 3] + " " + (row % 3 + 1), table, 0f, 3.2f - row * 0.4f);
			Add<SpriteText>("name", line, -1f, 0f);
			Add<SpriteText>("score", line, 1f, 0f);
		}
		Button<UIButtonBase>("button done", table, -1.5f, -4f, scores, "OnButtonDone");
		Button<UIButtonBase>("button reset", table, 1.5f, -4f, scores, "OnButtonReset");

		GameObject sure = Panel("are you sure panel", panels);
		scores.panelAreYouSure = sure.GetComponent<UIEZPanel>();
		scores.buttonResetYes = Button<UIButtonBase>("button yes", sure, -1f, -1f, scores, "OnButtonResetYes");
		scores.buttonResetNo = Button<UIButtonBase>("button no", sure, 1f, -1f, scores, "OnButtonResetNo");
		scores.spriteJake = Add<PackedSprite>("jake", sure, 0f, 1f);
		scores.spriteAreYouSureBallon = Add<PackedSprite>("balloon", sure, 0f, 2f);
		panels.AddComponent<UIPanelManager>();
	}

	/// <summary>The additive pages over the menu or the game, or the standalone screen.</summary>
	static void Instructions(bool addin)
	{
		MainCamera(4.8f);
		GameObject manager = Obj("Instruction Manager");
		GameObject[] pages = new GameObject[3];
		for (int i = 0; i < pages.Length; i++)
		{
			pages[i] = Obj("page " + (i + 1), manager, 0f, 1f);
			pages[i].AddComponent<SpriteText>().Text = "page " + (i + 1);
		}
		MonoBehaviour script;
		if (addin)
		{
			InstructionManager_Addin pager = manager.AddComponent<InstructionManager_Addin>();
			pager.pages = pages;
			script = pager;
		}
		else
		{
			InstructionManager pager = manager.AddComponent<InstructionManager>();
			pager.pages = pages;
			script = pager;
			Loading(0f, -4f);
		}
		Button<UIButtonBase>("back button", manager, -2f, -3f, script, "OnBackButton");
		Button<UIButtonBase>("previous button", manager, -1f, -3f, script, "OnPreviousButton");
		Button<UIButtonBase>("next button", manager, 2f, -3f, script, "OnNextButton");
	}

	static void Nag()
	{
		MainCamera(4.8f);
		GameObject root = Obj("UI Root");
		root.AddComponent<UIRoot>();
		root.AddComponent<FixedNGUIRootWidth>();
		NagManager_Addin nag = Obj("nag", root).AddComponent<NagManager_Addin>();
		nag.title = Add<UISprite>("title", nag.gameObject, 0f, 3.5f);
		nag.title.spriteName = "unlock";
		nag.poem = Add<UILabel>("poem", nag.gameObject, 0f, 2f);
		nag.labelPrice = Add<UILabel>("price", nag.gameObject, 0f, 0f);
		nag.labelTimer = Add<UILabel>("timer", nag.gameObject, 0f, -1f);
		nag.buttonPurchase = NguiButton("button purchase", nag, -1.5f, "OnPurchaseButton");
		nag.buttonBack = NguiButton("button back", nag, 1.5f, "OnBackButton");
		nag.buttonBack.gameObject.AddComponent<Button_NGUI>();
		UIViewport viewport = Add<Camera>("viewport camera", null, 0f, 0f).gameObject.AddComponent<UIViewport>();
		viewport.topLeft = Obj("top left", root, -3f, 3f).transform;
		viewport.bottomRight = Obj("bottom right", root, 3f, 1f).transform;
	}

	static UIImageButton NguiButton(string name, NagManager_Addin nag, float x, string handler)
	{
		UIImageButton button = Add<UIImageButton>(name, nag.gameObject, x, -3f);
		UIButtonMessage message = button.gameObject.AddComponent<UIButtonMessage>();
		message.target = nag.gameObject;
		message.functionName = handler;
		return button;
	}

	static void Cinematics()
	{
		MainCamera(4.8f);
		CinematicManager cinematics = Obj("cinematic manager").AddComponent<CinematicManager>();
		cinematics.cinematic1 = Add<UISprite>("cinematic 1", cinematics.gameObject, 0f, 0f);
		cinematics.cinematic2 = Add<UISprite>("cinematic 2", cinematics.gameObject, 0f, 0f);
	}

	/// <summary>The panels come before the game manager, so their Start runs first.</summary>
	static void Game()
	{
		MainCamera(5.12f).gameObject.AddComponent<FixedCameraWidth>();
		Camera statusBar = Add<Camera>("status bar camera", null, 0f, 0f);
		statusBar.orthographicSize = 5.12f;
		statusBar.gameObject.AddComponent<StatusBarCamera>();
		StarField starField = Add<StarField>("star field", null, 0f, 0f);
		Add<PackedSprite>("vise", null, 0f, 4f);
		GameObject top = Panel("top info bar", null, 0f, 4.5f);
		Add<SpriteText>("label score", top, -1.5f, 0f);
		Add<SpriteText>("label snood used", top, 1.5f, 0f);
		GameObject bottom = Panel("bottom info bar", null, 0f, -4.7f);
		Add<SpriteText>("label game mode", bottom, -1.5f, 0f);
		Add<SpriteText>("label difficulty", bottom, 1.5f, 0f);

		GameObject style = Obj("style");
		GameObject stars = Obj("stars container", style);
		for (int i = 1; i <= 5; i++) Add<PackedSprite>("stars " + i, stars, 0.3f * i, 0f);
		Add<PackedSprite>("bonus points", style, 0f, 0f);
		for (int i = 1; i <= 10; i++) Add<PackedSprite>("firework " + i, null, 0f, 0f);
		GameObject countdown = Obj("countdown");
		countdown.AddComponent<CountDownAnimation>();
		countdown.AddComponent<Rigidbody>();
		countdown.AddComponent<PackedSprite>();
		Loading(0f, 0f);

		GameCompleteManager complete = Obj("game complete").AddComponent<GameCompleteManager>();
		GameObject overview = Panel("game overview", complete.gameObject);
		complete.panelGameOverview = overview.GetComponent<UIEZPanel>();
		complete.buttonTryAgain = Button<UIButtonBase>("button try again", overview, -1.5f, -3f, complete, "OnOverviewButtonTryAgain");
		complete.buttonExit = Button<UIButtonBase>("button exit", overview, 1.5f, -3f, complete, "OnOverviewButtonExit");
		complete.buttonContinue = Button<UIButtonBase>("button continue", overview, 0f, -3f, complete, "OnOverviewButtonContinue");
		complete.labelDifficultyWarning = Add<SpriteText>("label difficulty warning", overview, 0f, -2f);
		complete.labelDifficultyWarning.Text = "Difficulty warning";
		string[] figures = { "current round", "base", "style", "snoods used", "snoods used bonus", "clearance bonus", "previous rounds", "total" };
		complete.scoreLabels = new SpriteText[figures.Length];
		for (int i = 0; i < figures.Length; i++) complete.scoreLabels[i] = Add<SpriteText>("score " + figures[i], overview, 0f, 3f - 0.6f * i);

		GameObject entry = Panel("highscore entry");
		entry.AddComponent<HighscoreEntryManager>();
		Add<SpriteText>("highscore name", entry, 0f, 3f);
		string[] keys = new string[28];
		for (int i = 0; i < 26; i++) keys[i] = ((char)('A' + i)).ToString();
		keys[26] = "SPACE";
		keys[27] = "BACK";
		for (int i = 0; i < keys.Length; i++)
			Add<UIButtonBase>("k" + keys[i], entry, -2.4f + 0.8f * (i % 7), 2f - 0.8f * (i / 7)).gameObject.AddComponent<KeyEntry>();
		Button<UIButtonBase>("button highscore continue", entry, 0f, -3f, complete, "OnHighscoreEntryButtonContinue");

		GameObject jake = Panel("jake panel");
		JakePanel jakePanel = jake.AddComponent<JakePanel>();
		jakePanel.message = Add<SpriteText>("jake message", jake, 0f, 1f);
		Button<UIButtonBase>("button jake continue", jake, 0f, -2f, jakePanel, "OnButtonJakeContinue");

		PausePanel pause = Obj("pause").AddComponent<PausePanel>();
		GameObject panel = Obj("pause panel", pause.gameObject);
		GameObject options = Obj("options", panel);
		Button<UIStateToggleBtn>("button music", options, -1.5f, 1f, pause, "OnButtonMusic");
		Button<UIStateToggleBtn>("button sfx", options, 1.5f, 1f, pause, "OnButtonSound");
		GameObject change = Button<UIButtonBase>("button change music", options, 1.5f, 0f, pause, "OnButtonNextTrack").gameObject;
		Add<SpriteText>("label game music", change, -1.5f, -0.5f);
		Button<UIButtonBase>("button previous track", options, -1.5f, 0f, pause, "OnButtonPreviousTrack");
		pause.goButtonNo = Button<UIButtonBase>("button resume", panel, -1.5f, -2f, pause, "OnButtonResume").gameObject;
		pause.goButtonYes = Button<UIButtonBase>("button quit", panel, 1.5f, -2f, pause, "OnButtonQuit").gameObject;
		Button<UIButtonBase>("button instructions", panel, 0f, -3f, pause, "OnButtonInstructions");
		pause.spriteJake = Add<PackedSprite>("jake", panel, -2f, 3f);
		pause.goBallon = Obj("balloon", panel, 0f, 3f);

		GameObject manager = Obj("game manager");
		GameManager game = manager.AddComponent<GameManager>();
		// The piece prefab carries only a Snood component and no art; the set's sprite prefabs
		// below carry only a PackedSprite.
		game.snoodPrefab = Prefab("piece");
		game.snoodPrefab.AddComponent<Snood>();
		game.starField = starField;
		SnoodSetManager sets = manager.AddComponent<SnoodSetManager>();
		sets.gunPrefabs = new[] { GunPrefab("gun classic"), GunPrefab("gun new") };
		sets.backgroundPrefabs = new[] { BackgroundPrefab("background classic"), BackgroundPrefab("background new") };
		sets.snoodPrefabs = new[] { Prefab("piece sprite classic"), Prefab("piece sprite new") };
		foreach (GameObject sprite in sets.snoodPrefabs) sprite.AddComponent<PackedSprite>();
		// The meter ends are set here in code, in the same Classic-then-New order as the prefab
		// arrays: -1.2 to 1.2 for the first set, -1.1 to 1.1 for the second.
		sets.setVariables = new[] {
			new SnoodSetVariables { energy0XPosition = -1.2f, energy100XPosition = 1.2f },
			new SnoodSetVariables { energy0XPosition = -1.1f, energy100XPosition = 1.1f },
		};
	}

	static GameObject GunPrefab(string name)
	{
		GameObject gun = Prefab(name);
		Obj("gun base", gun, 0f, -4.1f);
		Add<PackedSprite>("cannon", gun, -0.03f, -4.47f);
		Add<PackedSprite>("energy", gun, 0f, -4.75f);
		return gun;
	}

	static GameObject BackgroundPrefab(string name)
	{
		GameObject background = Prefab(name);
		Obj("fog 1", background);
		Obj("fog 2", background);
		return background;
	}

	static GameObject Prefab(string name)
	{
		GameObject prefab = new GameObject(name);
		prefab.prefab = true;
		return prefab;
	}

	static Camera MainCamera(float size)
	{
		Camera cam = Add<Camera>("Main Camera", null, 0f, 0f);
		cam.orthographicSize = size;
		return cam;
	}

	static void Loading(float x, float y)
	{
		Add<SpriteText>("loading", null, x, y).gameObject.AddComponent<LoadingAnimation>();
	}

	static GameObject Keep(GameObject go)
	{
		Object.DontDestroyOnLoad(go);
		return go;
	}

	static GameObject Obj(string name, GameObject parent = null, float x = 0f, float y = 0f)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	static T Add<T>(string name, GameObject parent, float x, float y) where T : Component
	{
		return Obj(name, parent, x, y).AddComponent<T>();
	}

	static GameObject Panel(string name, GameObject parent = null, float x = 0f, float y = 0f)
	{
		return Add<UIEZPanel>(name, parent, x, y).gameObject;
	}

	static T Button<T>(string name, GameObject parent, float x, float y, MonoBehaviour script, string method) where T : AutoSpriteControlBase
	{
		T button = Add<T>(name, parent, x, y);
		button.scriptWithMethodToInvoke = script;
		button.methodToInvoke = method;
		return button;
	}

	/// <summary>Sets a private serialized field, as the engine does when it loads a scene.</summary>
	static void Set(object target, string field, object value)
	{
		// GetField returns null when no private instance field has that name, so a misspelled
		// field throws a NullReferenceException here instead of being skipped.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}
}
