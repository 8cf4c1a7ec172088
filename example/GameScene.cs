/*
 * Builds the whole game world in memory for the example and tests to drive. Build first makes a
 * shared quad mesh and registers the prefabs that scripts load from Resources. It then creates
 * each root through Root, fills it by path with Node or, under the canvas, with UI and its Txt,
 * Img, Btn and Tgl wrappers, and wires the components' fields to one another. Helpers share two
 * static fields: quad and canvas. canvas must be set before any UI-based helper runs, and every
 * root stays in the order list until the final activation loop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds in code the scene an editor would hold: one of every component the scripts use, the child
/// paths they Find, the Resources assets, blank placeholder art, and the buttons and toggles wired
/// to their handlers. Each root is built inactive and then switched on in an order under which
/// every Awake and Start finds what it uses.
/// </summary>
public static class GameScene
{
	/// <summary>
	/// Skin counts that size the skin toggle, sprite and model arrays, the background particle
	/// array and the deco array; TrunkSkins - 1 also names the last trunk toggle used as a notifier
	/// location.
	/// </summary>
	public const int TrunkSkins = 32, BudSkins = 19, BobbleSkins = 6;

	/// <summary>
	/// Shared by every MeshNode, BranchPrefab and GradientElementPrefab, so it has to be created at
	/// the start of Build before any of those run.
	/// </summary>
	static Mesh quad;
	/// <summary>
	/// Parent of every UI path; it stays null until the Canvas root is made, so UI, Txt, Img, Btn
	/// and Tgl can only be called after that point.
	/// </summary>
	static Transform canvas;

	public static void Build()
	{
		quad = new Mesh();
		// Four corners of a unit square centred on the origin in the XY plane.
		quad.vertices = new Vector3[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0) };
		// Runs before any root exists, so components that load "Prefabs/..." paths find them when
		// they wake.
		RegisterResources();
		List<GameObject> order = new List<GameObject>();

		// Camera rig: GameManager.camTarget orbits the tree; the camera, background and confetti follow it.
		GameObject rig = Root("CameraRig", order);
		// Its camera, background and confetti references are filled in just below, once those
		// children exist.
		CamFocus camFocus = rig.AddComponent<CamFocus>();
		GameObject camGo = Node(rig.transform, "Main Camera");
		// The tag is what Camera.main matches on.
		camGo.tag = "MainCamera";
		// The camera sits 4 up and 10 back from the rig's origin, so it moves with the rig as it
		// orbits.
		camGo.transform.localPosition = new Vector3(0, 4, -10);
		Camera cam = camGo.AddComponent<Camera>();
		camGo.AddComponent<TurnOnDepthBuffer>();
		GameObject background = MeshNode(camGo.transform, "Background");
		// The background is a child of the camera, 20 units ahead along its local z, so it stays
		// behind the scene from the camera's view.
		background.transform.localPosition = new Vector3(0, 0, 20);
		GradientBase gradient = background.AddComponent<GradientBase>();
		GameObject confetti = Node(camGo.transform, "Confetti");
		confetti.AddComponent<ParticleSystem>();
		// Starts hidden; the same object is handed to UIManager as well.
		confetti.SetActive(false);
		camFocus.thisCam = cam;
		camFocus.backGround = background.transform;
		camFocus.confetti = confetti;
		// A separate root, not under the rig: GameManager gets the rig as camTarget and this
		// object's transform as target.
		GameObject target = Root("CamTarget", order);

		// Managers that the canvas and the GameManager use.
		GameObject managers = Root("Managers", order);
		ColorManager colors = Node(managers.transform, "ColorManager").AddComponent<ColorManager>();
		EndingTrunkSizer sizer = Node(managers.transform, "TrunkSizer").AddComponent<EndingTrunkSizer>();
		BgParticleManager bgParticles = Node(managers.transform, "BgParticles").AddComponent<BgParticleManager>();
		// Repeat stores one prefab reference in all 32 slots, so every index points to the same
		// particle prefab.
		bgParticles.bgParticles = Repeat(ParticlePrefab("BgParticle"), TrunkSkins);
		CollectibleManager cllcm = Node(managers.transform, "CollectibleManager").AddComponent<CollectibleManager>();
		// Node reuses the existing CollectibleManager child, so TrunkBack becomes its child rather
		// than a second object with that name.
		cllcm.trunkBackTr = Node(managers.transform, "CollectibleManager/TrunkBack").transform;
		// Must be set before the achievement ids below, whose count depends on it: 11 + 6 prefabs
		// gives 17 ids, achievement_0 to achievement_16.
		cllcm.prefabs = CollectiblePrefabs();
		Node(managers.transform, "Language").AddComponent<LanguageManager>();
		GPGSManager gpgs = Node(managers.transform, "GPGS").AddComponent<GPGSManager>();
		gpgs.achievementIds = Ids("achievement_", 11 + cllcm.prefabs.Length);
		// Three ids: achievement_combo_0 to achievement_combo_2.
		gpgs.comboAchievementIds = Ids("achievement_combo_", 3);
		gpgs.leaderboardScoreId = "leaderboard_score";
		gpgs.leaderboardComboId = "leaderboard_combo";
		TimeManager time = Node(managers.transform, "Time").AddComponent<TimeManager>();
		// 86400 seconds, one gift per day.
		time.giftIntervalBySeconds = 86400;
		AudioManager audio = AudioNode(managers.transform, "Audio").AddComponent<AudioManager>();
		audio.intro = Clip("intro");
		audio.start = Clip("start");
		audio.fail = Clip("fail");
		audio.uiSelect = Clip("uiSelect");
		audio.gemDing = Clip("gemDing");
		audio.screenCapture = Clip("screenCapture");
		audio.getSomething = Clip("getSomething");
		// 25 clips named bell0 to bell24.
		audio.bells = new AudioClip[25];
		for (int i = 0; i < audio.bells.Length; i++)
			audio.bells[i] = Clip("bell" + i);
		// Each named source is a child node with its own AudioSource; the Audio node itself also
		// carries one from its own AudioNode call.
		audio.cllcAudioSource = AudioNode(managers.transform, "Audio/Collectible").GetComponent<AudioSource>();
		audio.cllcAudioSource.clip = Clip("collectible");
		// Unlike the collectible and ambient sources, this one gets no clip here.
		audio.genericAudioSource = AudioNode(managers.transform, "Audio/Generic").GetComponent<AudioSource>();
		audio.ambiAudioSource = AudioNode(managers.transform, "Audio/Ambient").GetComponent<AudioSource>();
		audio.ambiAudioSource.clip = Clip("ambient");
		GameObject ads = Node(managers.transform, "Ads");
		ads.AddComponent<AdManager>();
		ads.AddComponent<InterstitialScript>();
		LocalPushManager push = Node(managers.transform, "LocalPush").AddComponent<LocalPushManager>();
		push.title = "Your gift is ready";
		push.message = "Come back and grow your tree.";
		CloudManager cloud = Node(managers.transform, "Cloud").AddComponent<CloudManager>();
		Node(managers.transform, "EventSystem").AddComponent<EventSystem>();

		GameObject trunkRoot = Root("TrunkRoot", order);
		// The world (bud, energies, chaser) updates before the GameManager, which checks taps against it.
		GameObject world = Root("World", order);

		// The canvas: UIManager on its root, panels below.
		GameObject canvasGo = Root("Canvas", order);
		// Set before the first UI call below; every canvas path resolves from here.
		canvas = canvasGo.transform;
		RectTransform canvasRect = canvasGo.AddComponent<RectTransform>();
		// 1080 by 1920; Player taps at 540, 960, the centre of this rect.
		canvasRect.sizeDelta = new Vector2(1080, 1920);
		UIManager ui = canvasGo.AddComponent<UIManager>();
		// Added to the order list after Canvas, but its activation is held back until the end of
		// Build.
		GameObject gmGo = Root("GameManager", order);
		GameManager gm = gmGo.AddComponent<GameManager>();
		Purchaser purchase = gmGo.AddComponent<Purchaser>();
		// A canvas child, so it is created under canvas rather than as a root.
		SkinManager skinm = UI("SkinManager").AddComponent<SkinManager>();

		gm.mainPanel = UI("MainPanel");
		gm.startButton = Btn("MainPanel/StartButton", gm.GameStart);
		ui.mainAnim = UI("MainPanel/MainAnim").AddComponent<Animator>();
		// Only the GameObject is kept, because UIManager takes the button's object, not the
		// Button.
		ui.noAdButton = Btn("MainPanel/NoAdButton", purchase.BuyNoAd).gameObject;
		Btn("MainPanel/StarterPackButton", purchase.BuyStarterPack);
		Btn("MainPanel/XmasPackButton", purchase.BuyChristmasPack);
		Btn("MainPanel/RestoreButton", purchase.RestorePurchases);
		Btn("MainPanel/CloudSaveButton", cloud.CloudSave);
		Btn("MainPanel/CloudLoadButton", cloud.CloudLoad);
		ui.freeGiftButton = Btn("MainPanel/FreeGiftButton", ui.GetFreeGift).gameObject;
		ui.freeGiftTimeText = Txt("MainPanel/FreeGiftTime");
		Btn("MainPanel/GachaButton", skinm.SkinGacha);
		Btn("MainPanel/CandleButton", skinm.HiddenSkin_candle_Get);
		Btn("MainPanel/RibbonButton", skinm.HiddenSkin_ribbon_Get);
		// Tgl sets isOn before adding the listener, so the starting value does not call
		// OnSoundToggle.
		Tgl("MainPanel/SoundToggle", true, audio.OnSoundToggle);
		// Built with no listener; SetPerformance is attached once PerformanceHelper exists further
		// down.
		Toggle perfToggle = Tgl("MainPanel/PerformanceToggle", false, null);
		Text perfText = Txt("MainPanel/PerformanceText");
		gm.gemText = Txt("TopBar/GemText");
		gm.gemAnim = UI("TopBar/GemAnim").AddComponent<Animator>();
		gm.CanvasRect = canvasRect;

		gm.runtimePanel = UI("RuntimePanel");
		gm.lvText = Txt("RuntimePanel/LevelText");
		// Txt returns the Text, and the Animator goes on that Text's own object.
		gm.scoreAnim = Txt("RuntimePanel/ScoreAnim").gameObject.AddComponent<Animator>();
		ui.pauseButton = Btn("RuntimePanel/PauseButton", ui.Pause);
		gm.cleanHitComboPanel = UI("RuntimePanel/ComboPanel");
		// The combo panel object itself hosts the Animator, so hiding the panel also stops its
		// animation.
		gm.cleanHitComboAnim = gm.cleanHitComboPanel.AddComponent<Animator>();
		gm.cleanHitComboText = Txt("RuntimePanel/ComboPanel/Text");
		gm.allBestComboImg = UI("RuntimePanel/ComboPanel/AllBest");
		gm.crntBestComboImg = UI("RuntimePanel/ComboPanel/CurrentBest");
		gm.currentGemText = Txt("RuntimePanel/CurrentGem");
		gm.currentGemText.gameObject.AddComponent<Animator>();
		gm.runtimeTextPanel = UI("RuntimeText");
		gm.runtimeTextPanel.AddComponent<Animator>();
		Txt("RuntimeText/Text").text = "Grow";
		// The text is filled first, then the panel is hidden until something shows it.
		gm.runtimeTextPanel.SetActive(false);

		gm.endPanel = UI("EndPanel");
		Btn("EndPanel/RetryButton", gm.Outro);
		Btn("EndPanel/CaptureButton", ui.Capture);
		ui.comboGO = UI("EndPanel/Combo");
		ui.totalComboText = Txt("EndPanel/Combo/Total");
		ui.currentComboText = Txt("EndPanel/Combo/Current");
		gm.bestScorePanel = UI("BestScorePanel");
		gm.bestScoreText = Txt("BestScorePanel/Text");
		gm.bestScoreIcon = UI("BestScorePanel/Icon");
		gm.blockPanel = UI("BlockPanel");
		gm.capturePanel = UI("CapturePanel");
		Btn("CapturePanel/TakeButton", ui.TakeCapture);
		ui.rtTextToggle = Tgl("CapturePanel/RuntimeTextToggle", false, ui.OnRuntimeTextToggle);
		gm.menuPanel = UI("MenuPanel");
		ui.pausePanel = UI("PausePanel");
		Txt("PausePanel/Text").text = "Paused";
		Btn("PausePanel/ResumeButton", ui.Resume);
		// Two listeners on one button: the pause panel is toggled first, then ToMainMenu runs, in
		// the order they were added.
		Btn("PausePanel/HomeButton", () => ui.TogglePanel(ui.pausePanel)).onClick.AddListener(gm.ToMainMenu);
		ui.resumePanel = UI("ResumePanel");
		Animator resumeAnim = ui.resumePanel.AddComponent<Animator>();
		resumeAnim.stateName = "Resume";
		resumeAnim.stateLength = 1f;
		// Unscaled time lets the resume animation advance while Time.timeScale is zero.
		resumeAnim.updateMode = AnimatorUpdateMode.UnscaledTime;
		// The behaviour is attached to the animator, which has a one-second "Resume" state.
		resumeAnim.behaviours.Add(new OnEndAnimCaller());
		ui.resumePanel.AddComponent<ResumPanel>();
		Txt("ResumePanel/Text").text = "Ready";
		ui.confetti = confetti;
		ui.getGemPanel = UI("GetGemPanel");
		ui.getGemText = Txt("GetGemPanel/Text");
		ui.collectiblePanel = UI("CollectiblePanel");
		ui.collectibleNameText = Txt("CollectiblePanel/Name");
		ui.collectibleImage = Img("CollectiblePanel/Image");
		ui.collectibleRarityImage = Img("CollectiblePanel/Rarity");
		ui.skinGetPanel = UI("SkinGetPanel");
		ui.skinGetNameText = Txt("SkinGetPanel/Name");
		ui.skinGetImage = Img("SkinGetPanel/Image");
		ui.instagramURL = "https://instagram.example/tree";
		ui.facebookURL = "https://facebook.example/tree";
		// Cover is hidden first and then found again by path; it is the same object that UI just
		// returned.
		UI("Cover").SetActive(false);
		cloud.coverGO = canvas.Find("Cover").gameObject;
		// Node creates children active, so panels are hidden only after their children are built.
		// The two nested combo entries are hidden on their own so they stay hidden when their
		// parent panels are shown. MainPanel and TopBar are left visible.
		foreach (string p in new string[] { "MenuPanel", "EndPanel", "BestScorePanel", "BlockPanel", "CapturePanel", "PausePanel", "ResumePanel", "GetGemPanel", "CollectiblePanel", "SkinGetPanel", "RuntimePanel", "EndPanel/Combo", "RuntimePanel/ComboPanel" })
			canvas.Find(p).gameObject.SetActive(false);

		// Skin and collection menus, with the toggles and buttons SkinManager indexes.
		ui.trunkMenu = MenuNode("TrunkMenu", "MainPanel/TrunkSkinButton", ui);
		// Each MenuNode call also wires an open button on MainPanel and a CloseButton inside the
		// menu.
		ui.budMenu = MenuNode("BudMenu", "MainPanel/BudSkinButton", ui);
		ui.bobbleMenu = MenuNode("BobbleMenu", "MainPanel/BobbleSkinButton", ui);
		ui.collectionMenu = MenuNode("CollectionMenu", "MainPanel/CollectionButton", ui);
		// Only the trunk menu gets a confirm button.
		Btn("Menus/TrunkMenu/ConfirmButton", skinm.ConfirmSkinIdx);
		// For trunk and bud skins, the lock button buys through Purchaser and the extra Gem button
		// goes to SkinManager's check.
		skinm.trunkSkinToggle = SkinToggles("TrunkMenu", TrunkSkins, skinm.OnTreeSkinToggle, i => purchase.BuyTrunkSkin(i), i => skinm.CheckBuyTrunkSkin(i));
		skinm.budSkinToggle = SkinToggles("BudMenu", BudSkins, skinm.OnBudSkinToggle, i => purchase.BuyBudSkin(i), i => skinm.CheckBuyBudSkin(i));
		// Bobble skins pass their SkinManager check as the main lock-button action and null for
		// the gem action, so no Gem button is made.
		skinm.bobbleSkinToggle = SkinToggles("BobbleMenu", BobbleSkins, skinm.OnBoobleSkinToggle, i => skinm.CheckBuyBobbleSkin(i), null);
		skinm.collectibleButton = new Button[cllcm.prefabs.Length];
		for (int i = 0; i < cllcm.prefabs.Length; i++)
		{
			// A per-iteration copy is needed because the lambda captures a variable: if i were
			// captured directly, every button would pass its final value, 6.
			int idx = i;
			string path = "Menus/CollectionMenu/Items/" + i;
			// Notice.instance is read when the button is clicked, not here, so it works even
			// though Notice is added further down.
			skinm.collectibleButton[i] = Btn(path, () => Notice.instance.ShowHint(idx));
			// Each collection item gets Button, Image and Rarity children under Items/i.
			UI(path + "/Button");
			Img(path + "/Image");
			Img(path + "/Rarity");
		}
		// Sprites are named by prefix and index, e.g. trunk0 to trunk31, with one sprite per skin
		// or collectible.
		skinm.trunkSkinImage = Sprites("trunk", TrunkSkins);
		skinm.skinPreviewImage = Sprites("preview", TrunkSkins);
		skinm.budSkinImage = Sprites("bud", BudSkins);
		skinm.bobbleSkinImage = Sprites("bobble", BobbleSkins);
		skinm.collectibleImage = Sprites("collectible", cllcm.prefabs.Length);
		// Three rarity sprites, rarity0 to rarity2.
		skinm.collectibleRarity = Sprites("rarity", 3);
		skinm.dMsg = Txt("Menus/Message");
		skinm.skinCountText = Txt("Menus/SkinCount");

		// Notice: one popup host with its panels.
		GameObject noticeGo = UI("Notice");
		noticeGo.AddComponent<Animator>();
		// The Notice component shares its object with an Animator.
		Notice notice = noticeGo.AddComponent<Notice>();
		notice.ErrorPanel = UI("Notice/ErrorPanel");
		// Text children are created under each panel even where nothing keeps a reference to them.
		Txt("Notice/ErrorPanel/Text");
		notice.GemPanel = UI("Notice/GemPanel");
		Txt("Notice/GemPanel/Text").text = "Not enough gems";
		notice.HintPanel = UI("Notice/HintPanel");
		Txt("Notice/HintPanel/Image/Title/Text");
		Txt("Notice/HintPanel/Image/Desc");
		Txt("Notice/HintPanel/Image/TrunkTerm/Text");
		Txt("Notice/HintPanel/Image/BudTerm/Text");
		Txt("Notice/HintPanel/Image/LevelTerm/Text");
		notice.FreeSkinPanel = UI("Notice/FreeSkinPanel");
		Txt("Notice/FreeSkinPanel/back/Body/Desc");
		Img("Notice/FreeSkinPanel/back/Body/Image");
		Btn("Notice/FreeSkinPanel/back/TryButton", ui.TryFreeSkin);
		notice.PackagePanel = UI("Notice/PackagePanel");
		Txt("Notice/PackagePanel/back/Title");
		PackageElements("Notice/PackagePanel/back/Body");
		notice.TipPanel = UI("Notice/TipPanel");
		// Every popup panel starts hidden, after its children have been built.
		foreach (GameObject panel in new GameObject[] { notice.ErrorPanel, notice.GemPanel, notice.HintPanel, notice.FreeSkinPanel, notice.PackagePanel, notice.TipPanel })
			panel.SetActive(false);

		// The package offer.
		GameObject packageGo = UI("PackageAD");
		// The offer panel is built, filled and then hidden, and UIManager gets its component.
		PackageAD package = packageGo.AddComponent<PackageAD>();
		package.HeadTitle = Txt("PackageAD/back/Head");
		package.packageNameText = Txt("PackageAD/back/Name");
		package.packageDesc = Txt("PackageAD/back/Desc");
		package.noadIcon = new Sprite("noad");
		// Six element slots, each with an Image and a Desc text.
		PackageElements("PackageAD/back/Body/SkinImages");
		Btn("PackageAD/back/BuyButton", purchase.BuyStarterPack);
		// The close button toggles this same offer object through UIManager.
		Btn("PackageAD/back/CloseButton", () => ui.TogglePanel(packageGo));
		packageGo.SetActive(false);
		ui.packageAD = package;

		// The first-run tutorial's panel, found by TutorialManager under the UIManager.
		GameObject tuto = UI("TutoPanel");
		// The tutorial panel and its sequence children are built and then hidden.
		tuto.AddComponent<Animator>();
		Txt("TutoPanel/TutoOverall/count");
		UI("TutoPanel/cover");
		UI("TutoPanel/tutoBlockPanel");
		Txt("TutoPanel/TouchNow/Text").text = "Tap now!";
		UI("TutoPanel/TouchNow").SetActive(false);
		// A null action gives a button with no listener.
		Btn("TutoPanel/CloseButton", null);
		Txt("TutoPanel/Seq1/count");
		Txt("TutoPanel/Seq1/Text").text = "Tap when the bud faces the energy";
		UI("TutoPanel/Seq1").SetActive(false);
		Txt("TutoPanel/Seq5/Panel/Text").text = "Well done";
		Btn("TutoPanel/Seq5/Panel/BT_confirm", null);
		UI("TutoPanel/Seq5").SetActive(false);
		// The whole tutorial panel is hidden after its children are set up.
		tuto.SetActive(false);

		// The world: bud with its marker, energies, chaser and effects.
		GameObject budGo = Node(world.transform, "Bud");
		budGo.AddComponent<Animator>();
		Bud bud = budGo.AddComponent<Bud>();
		// Model children are named BudModels/0 to BudModels/18 and BobbleModels/0 to
		// BobbleModels/5.
		bud.budModels = Models(budGo.transform, "BudModels", BudSkins);
		bud.bobbleModels = Models(budGo.transform, "BobbleModels", BobbleSkins);
		gm.marker = Node(budGo.transform, "Marker");
		// The marker is a child of the bud, offset 1.5 along its local x, so it moves and turns
		// with the bud.
		gm.marker.transform.localPosition = new Vector3(1.5f, 0, 0);
		EnergyManager em = Node(world.transform, "Energies").AddComponent<EnergyManager>();
		// Both energies are created under the existing Energies node.
		em.energies = new GameObject[] { Node(world.transform, "Energies/Energy0"), Node(world.transform, "Energies/Energy1") };
		GameObject chaserGo = Node(world.transform, "Chaser");
		// The chaser starts 5 units below the world origin.
		chaserGo.transform.localPosition = new Vector3(0, -5, 0);
		chaserGo.AddComponent<Animator>();
		Chaser chaser = chaserGo.AddComponent<Chaser>();
		chaser.orgChasingTime = 2f;
		chaser.moveTime = 0.5f;
		chaser.spinSpeed = 90f;
		// Warning is placed under RuntimePanel, which is already hidden, so it stays out of view
		// until that panel is shown.
		GameObject warning = UI("RuntimePanel/Warning");
		UI("RuntimePanel/Warning/show");
		warning.AddComponent<WarningChaser>().chaser = chaser;
		Node(world.transform, "FallDestroyer").AddComponent<FallDestroyer>();
		gm.growAnim = Node(world.transform, "GrowEffect").AddComponent<Animator>();
		gm.lineAnim = Node(world.transform, "LineEffect").AddComponent<Animator>();
		gm.tutorialTap = Node(world.transform, "TutorialTap");

		gm.em = em;
		gm.bgPm = bgParticles;
		gm.skinm = skinm;
		gm.cllcm = cllcm;
		gm.clrm = colors;
		gm.trunkSizer = sizer;
		gm.chaser = chaser;
		gm.camTarget = rig;
		gm.target = target.transform;
		gm.gb = gradient;
		gm.trunkRoot = trunkRoot.transform;
		// A single trunk prefab; the pool size of 50 is set just below.
		gm.trunks = new GameObject[] { TrunkPrefab() };
		gm.trnkApprEffects = new GameObject[] { ParticlePrefab("TrunkEffect") };
		gm.trunkPoolingSize = 50;
		gm.chaserDist = 5;
		gm.speed = 5f;
		gm.camRotateSpeed = 1f;
		gm.camRotDamping = 5f;
		gm.Rotation_Friction = 1f;
		gm.pigeonPrefab = PigeonPrefab();

		// Branches: GameManager.Awake runs first, since BranchGrow's pools are made with it.
		GameObject growGo = Root("BranchGrow", order);
		BranchGrow grow = growGo.AddComponent<BranchGrow>();
		// Each branch prefab is tagged with its own name, "Branch" or "SubBranch", by
		// BranchPrefab.
		grow.branchPrefab = new GameObject[] { BranchPrefab("Branch", typeof(Branch)) };
		grow.subBranchPrefab = new GameObject[] { BranchPrefab("SubBranch", typeof(SubBranch)) };
		grow.leavesPrefab = new GameObject[] { ParticlePrefab("Leaves") };
		// The leaves prefab is tagged "Leaves".
		grow.leavesPrefab[0].tag = "Leaves";
		// Sized to TrunkSkins (32), but only slot 13 holds a prefab; the other slots stay null.
		grow.decoPrefab = new GameObject[TrunkSkins];
		grow.decoPrefab[13] = Host.NewAsset("Deco");
		grow.decoPrefab[13].AddComponent<SimpleRotator>();
		gm.branchGrow = grow;

		GameObject perfGo = Root("Performance", order);
		PerformanceHelper perf = perfGo.AddComponent<PerformanceHelper>();
		perf.bGrow = grow;
		perf.stateToggle = perfToggle;
		perf.stateText = perfText;
		perf.mat_trunk_high = new Material("trunk_high");
		perf.mat_trunk_low = new Material("trunk_low");
		perf.mat_branch_high = new Material("branch_high");
		perf.mat_branch_low = new Material("branch_low");
		// Added only now, because PerformanceHelper did not exist when the toggle was built.
		perfToggle.onValueChanged.AddListener(perf.SetPerformance);

		GameObject notifiers = Root("NewNotifierManager", order);
		// Four MainPanel buttons plus the last trunk skin toggle, Skins/31; canvas.Find works
		// because these paths were all built above.
		notifiers.AddComponent<NewNotifierManager>().newNotifyLocations = new Transform[] {
			canvas.Find("MainPanel/TrunkSkinButton"), canvas.Find("MainPanel/BudSkinButton"),
			canvas.Find("MainPanel/BobbleSkinButton"), canvas.Find("MainPanel/CollectionButton"),
			canvas.Find("Menus/TrunkMenu/Skins/" + (TrunkSkins - 1)) };

		GameObject misc = Root("Misc", order);
		Node(misc.transform, "FPS").AddComponent<FPSDisplay>();
		Node(misc.transform, "WWWCheck").AddComponent<Test>();
		GradientSetter setter = Node(misc.transform, "GradientSetter").AddComponent<GradientSetter>();
		setter.cm = colors;
		setter.gradientElement = GradientElementPrefab();
		// The gradient setter is placed far below the scene, at y -100.
		setter.transform.position = new Vector3(0, -100, 0);

		// Roots wake in the order they were created, except GameManager and BranchGrow, which are
		// switched on last.
		foreach (GameObject go in order)
			if (go != gmGo && go != growGo)
				go.SetActive(true);
		// GameManager's Awake needs the managers above; BranchGrow's needs GameManager.
		gmGo.SetActive(true);
		growGo.SetActive(true);
	}

	// ---- helpers: nodes by path, UI widgets and blank placeholder assets.

	static GameObject Root(string name, List<GameObject> order)
	{
		// Starts inactive, so components added to it later get their fields before they wake.
		GameObject go = new GameObject(name);
		go.SetActive(false);
		order.Add(go);
		return go;
	}

	/// <summary>
	/// The child at a path of names under parent, made (active) where missing.
	/// </summary>
	public static GameObject Node(Transform parent, string path, bool rect = false)
	{
		Transform cur = parent;
		// Each '/'-separated name is looked up as a direct child; an existing child is reused, so
		// a path can be extended or visited again safely.
		foreach (string part in path.Split('/'))
		{
			Transform next = cur.Find(part);
			if (next == null)
			{
				GameObject go = new GameObject(part);
				// Passing false keeps the new child's local position, rotation and scale at their
				// defaults relative to the parent.
				go.transform.SetParent(cur, false);
				// Only UI paths ask for a RectTransform, and it goes on newly created nodes only.
				if (rect)
					go.AddComponent<RectTransform>();
				next = go.transform;
			}
			cur = next;
		}
		return cur.gameObject;
	}

	static GameObject UI(string path)
	{
		return Node(canvas, path, true);
	}

	static Text Txt(string path)
	{
		GameObject go = UI(path);
		// An existing Text is reused, so fetching the same path twice gives the same component.
		// Img, Btn and Tgl add a new component on every call.
		return go.GetComponent<Text>() ?? go.AddComponent<Text>();
	}

	static Image Img(string path)
	{
		// Always adds a new Image, so each path should be passed only once.
		return UI(path).AddComponent<Image>();
	}

	static Button Btn(string path, UnityAction action)
	{
		Button b = UI(path).AddComponent<Button>();
		// A null action leaves the button with no listener.
		if (action != null)
			b.onClick.AddListener(action);
		return b;
	}

	static Toggle Tgl(string path, bool isOn, UnityAction<bool> action)
	{
		Toggle t = UI(path).AddComponent<Toggle>();
		// isOn is set before the listener is added, so the starting value does not trigger the
		// handler.
		t.isOn = isOn;
		if (action != null)
			t.onValueChanged.AddListener(action);
		return t;
	}

	static Menu MenuNode(string name, string openButton, UIManager ui)
	{
		// Each menu gets an Animator, a CanvasGroup and a Menu on the same object.
		GameObject go = UI("Menus/" + name);
		go.AddComponent<Animator>();
		go.AddComponent<CanvasGroup>();
		Menu menu = go.AddComponent<Menu>();
		// The lambda captures menu, so the open and close buttons both act on this menu.
		Btn(openButton, () => ui.ShowMenu(menu));
		Btn("Menus/" + name + "/CloseButton", () => ui.CloseMenu(menu));
		return menu;
	}

	/// <summary>
	/// Toggles "Skins/i" with the lock screen "Button" (a store or gem purchase, its "Panel/Text"
	/// the price) and an optional gem purchase "Button/Gem".
	/// </summary>
	static Toggle[] SkinToggles(string menu, int count, UnityAction<bool> onToggle, Action<int> buy, Action<int> gemBuy)
	{
		Toggle[] toggles = new Toggle[count];
		for (int i = 0; i < count; i++)
		{
			// Copied so each lambda passes its own index instead of the loop's final value.
			int idx = i;
			string path = "Menus/" + menu + "/Skins/" + i;
			toggles[i] = Tgl(path, false, onToggle);
			Btn(path + "/Button", () => buy(idx));
			Txt(path + "/Button/Panel/Text");
			// With a null gemBuy, no Gem button is created.
			if (gemBuy != null)
				Btn(path + "/Button/Gem", () => gemBuy(idx));
			Img(path + "/Toggle");
			Img(path + "/Toggle/Check");
		}
		return toggles;
	}

	static void PackageElements(string path)
	{
		// Always six elements, Element0 to Element5.
		for (int i = 0; i < 6; i++)
		{
			UI(path + "/Element" + i).AddComponent<PackageElement>();
			Img(path + "/Element" + i + "/Image");
			Txt(path + "/Element" + i + "/Desc");
		}
	}

	static GameObject[] Models(Transform parent, string path, int count)
	{
		GameObject[] models = new GameObject[count];
		for (int i = 0; i < count; i++)
			models[i] = Node(parent, path + "/" + i);
		return models;
	}

	static GameObject MeshNode(Transform parent, string path)
	{
		GameObject go = Node(parent, path);
		// Every mesh node shares the same quad instance.
		go.AddComponent<MeshFilter>().sharedMesh = quad;
		go.AddComponent<MeshRenderer>();
		return go;
	}

	static GameObject AudioNode(Transform parent, string path)
	{
		GameObject go = Node(parent, path);
		go.AddComponent<AudioSource>();
		return go;
	}

	static AudioClip Clip(string name)
	{
		return new AudioClip(name);
	}

	static Sprite[] Sprites(string name, int count)
	{
		Sprite[] sprites = new Sprite[count];
		for (int i = 0; i < count; i++)
			sprites[i] = new Sprite(name + i);
		return sprites;
	}

	static string[] Ids(string prefix, int count)
	{
		string[] ids = new string[count];
		for (int i = 0; i < count; i++)
			ids[i] = prefix + i;
		return ids;
	}

	static T[] Repeat<T>(T item, int count)
	{
		T[] items = new T[count];
		// The same reference is stored in every slot; no copies are made.
		for (int i = 0; i < count; i++)
			items[i] = item;
		return items;
	}

	static GameObject ParticlePrefab(string name)
	{
		GameObject go = Host.NewAsset(name);
		go.AddComponent<ParticleSystem>();
		return go;
	}

	static GameObject TrunkPrefab()
	{
		GameObject go = Host.NewAsset("Trunk");
		go.AddComponent<Animator>();
		// These child paths, TrunkModel/TrunkMesh, TrunkModel/lodMesh and ScaleBase, are created
		// under the trunk prefab.
		MeshNode(go.transform, "TrunkModel/TrunkMesh");
		MeshNode(go.transform, "TrunkModel/lodMesh");
		Node(go.transform, "ScaleBase");
		go.AddComponent<Trunk>();
		return go;
	}

	static GameObject BranchPrefab(string tag, Type type)
	{
		GameObject go = Host.NewAsset(tag);
		// The tag is the same as the name passed in, "Branch" or "SubBranch".
		go.tag = tag;
		go.AddComponent<MeshFilter>().sharedMesh = quad;
		go.AddComponent<MeshRenderer>();
		// lodMesh is a direct child, which is where Branch.Awake finds it.
		MeshNode(go.transform, "lodMesh");
		Transform anchor = Node(go.transform, "anchor").transform;
		// The anchor sits at local z 1, the far end of the quad's length axis. Because Branch
		// grows by its z scale, the anchor stays at the tip as the branch lengthens.
		anchor.localPosition = new Vector3(0, 0, 1);
		Component c = go.AddComponent(type);
		// Any type that is not Branch is cast to SubBranch, so only those two types may be passed.
		if (c is Branch)
			((Branch)c).anchor = anchor;
		else
			((SubBranch)c).anchor = anchor;
		return go;
	}

	static GameObject PigeonPrefab()
	{
		GameObject go = Host.NewAsset("Pigeon");
		// The pigeon's drop prefab is a separate "Feather" asset.
		go.AddComponent<CllcHorizontalMover>().dropPrefab = Host.NewAsset("Feather");
		return go;
	}

	static GameObject GradientElementPrefab()
	{
		GameObject go = Host.NewAsset("GradientElement");
		go.AddComponent<MeshFilter>().sharedMesh = quad;
		Node(go.transform, "Text").AddComponent<TextMesh>();
		go.AddComponent<GradientElement>();
		return go;
	}

	/// <summary>
	/// Every rarity has one collectible with no skin or level term, so any roll can draw.
	/// </summary>
	static GameObject[] CollectiblePrefabs()
	{
		// Columns are name, rarity, type, bud skin terms, trunk skin terms, min level and max
		// level. For example, Star needs bud term 2 and levels 0 to 100. The numbers must stay int
		// literals, since each is unboxed with an (int) cast.
		object[][] specs = {
			new object[] { "Acorn", CollectibleRarity.NORMAL, CollectibleType.TRUNK_VERTICAL, 0, 0, 0, 10000 },
			new object[] { "Feather", CollectibleRarity.NORMAL, CollectibleType.BRANCH_FLY, 0, 0, 50, 10000 },
			new object[] { "Moon", CollectibleRarity.RARE, CollectibleType.CAM_HORIZONTAL, 0, 0, 0, 10000 },
			new object[] { "Lantern", CollectibleRarity.RARE, CollectibleType.TRUNK_FLY, 0, 24, 0, 10000 },
			new object[] { "Crown", CollectibleRarity.LEGEND, CollectibleType.TRUNK_VERTICAL, 0, 0, 0, 10000 },
			new object[] { "Star", CollectibleRarity.LEGEND, CollectibleType.CAM_HORIZONTAL, 2, 0, 0, 100 },
		};
		GameObject[] prefabs = new GameObject[specs.Length];
		for (int i = 0; i < specs.Length; i++)
		{
			// The prefab's name and cllcName both come from the first column.
			prefabs[i] = Host.NewAsset((string)specs[i][0]);
			Collectible c = prefabs[i].AddComponent<Collectible>();
			c.cllcName = (string)specs[i][0];
			c.cRarity = (CollectibleRarity)specs[i][1];
			c.cType = (CollectibleType)specs[i][2];
			c.budSkinTerms = (int)specs[i][3];
			c.trunkSkinTerms = (int)specs[i][4];
			c.minLv = (int)specs[i][5];
			c.maxLv = (int)specs[i][6];
		}
		return prefabs;
	}

	static void RegisterResources()
	{
		// Each asset is registered under a "Prefabs/" path that scripts load.
		GameObject pool = Host.NewAsset("ObjectPool");
		pool.AddComponent<ObjectPool>();
		Resources.Register("Prefabs/ObjectPool", pool);
		GameObject boost = Host.NewAsset("StartBoostPanel");
		boost.AddComponent<RectTransform>();
		boost.AddComponent<Button>();
		// selfDestroy is set on the StartBoostPanel prefab.
		boost.AddComponent<RectTransformKeeper>().selfDestroy = true;
		Resources.Register("Prefabs/StartBoostPanel", boost);
		// CandlePanel and SewolPanel get the same RectTransform-plus-Button shape.
		foreach (string name in new string[] { "CandlePanel", "SewolPanel" })
		{
			GameObject panel = Host.NewAsset(name);
			panel.AddComponent<RectTransform>();
			panel.AddComponent<Button>();
			Resources.Register("Prefabs/" + name, panel);
		}
		GameObject badge = Host.NewAsset("NewNotifier");
		badge.AddComponent<RectTransform>();
		// The badge prefab shows the text "New".
		badge.AddComponent<Text>().text = "New";
		badge.AddComponent<NewNotifier>();
		Resources.Register("Prefabs/NewNotifier", badge);
	}
}
