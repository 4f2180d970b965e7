// The start: does Unity's part for src/ (scene objects, the first scene, the frame loop) and answers a
// person's taps. Program.cs reads them from stdin; the tests call the same methods.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using GameServer;
using UnityEngine;
using Object = UnityEngine.Object;

public static class GamePlayer
{
	public static StandInServer Server;

	// Starts the stand-in server and the first scene (Title with Prefab/Page/TitlePage).
	public static void Start(string dataDir, string persistentDir, int port = 18080)
	{
		Directory.CreateDirectory(persistentDir);
		Application.persistentDataPath = persistentDir;
		Application.temporaryCachePath = Path.Combine(persistentDir, "cache");
		Server = new StandInServer(dataDir, port);
		Server.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", Server.BaseUrl);
		Application.SceneLoadHook = BuildScene;
		Resources.PrefabHook = TagPrefab;
		WWW.requestStarted = url => { if (!url.Contains("/sub/")) started++; };
		// The managers that live in the first scene from the start (the rest come when first used)
		foreach (string name in new[] { "ApplicationManager", "PurchaseManager", "DataManager", "AudioManager", "WhLocalizeManager", "WhHardwareManager", "WhLogManager", "AndroidHardwareKeyManager", "NotificationManager" })
			typeof(PageManager).Assembly.GetType(name).GetProperty("Instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy).GetValue(null);
		Application.LoadLevel("Title");
		EngineLoop.Step();
		PageManager.Instance.GoScene("Title", "Prefab/Page/TitlePage");
		Settle();
	}

	public static void Stop()
	{
		System.Threading.SpinWait.SpinUntil(() => WWW.pending == 0, 5000); // requests still out reach this server, not the next one
		EngineLoop.Reset();
		Server?.Stop();
	}

	// Scenes are not written: each load builds the few objects the code looks up by tag, name or type.
	static void BuildScene(string scene)
	{
		var uiRoot = new GameObject("UIRoot");
		uiRoot.AddComponent<UIRoot>();
		Child(uiRoot, "RootPanel").tag = "RootPanel";
		Child(uiRoot, "SlideRoot").tag = "SlideRoot";
		var dialogCamera = new GameObject("UIDialog2DCamera");
		foreach (string name in new[] { "30_DialogPanel", "60_AlertPanel" })
		{
			// The dialog panels carry the Alert layout (WhDialogManager); hidden until a dialog shows
			GameObject panel = Object.Instantiate(Resources.Load<GameObject>("Alert"));
			panel.name = name;
			panel.transform.parent = dialogCamera.transform;
			panel.SetActive(false);
		}
		Child(new GameObject("UISub2DCamera"), "00_PopupPanel");
		new GameObject("QuestMainCamera").tag = "QuestMainCamera";
		foreach (string name in new[] { "3DObjRoot", "3DObjRootForGuildBattleEventKing", "GachaRoot", "BGPowerup", "GestureRoot", "HomeCtrl2", "StoryViewer", "TutorialBlock" })
			Object.Instantiate(Resources.Load<GameObject>(name)).name = name;
		if (scene != "Title" && scene != "Transfer" && scene != "ConfirmResourcesUnload")
			foreach (string name in new[] { "CommonHeaderCtrl", "CommonFooterCtrl" })
			{
				// named as the scenes name them (UIRoot/Header, UIRoot/Footer)
				GameObject bar = Object.Instantiate(Resources.Load<GameObject>(name));
				bar.name = name == "CommonHeaderCtrl" ? "Header" : "Footer";
				bar.transform.parent = uiRoot.transform;
				if (name == "CommonFooterCtrl") bar.transform.Find("homeMenuButton").gameObject.SetActive(scene == "HomeQuest"); // held active only in the home scene
			}
		// the battle's data manager, its stage's camera (damage numbers are placed by it) and the mover of its effects
		if (scene.StartsWith("GuildBattle")) { new GameObject("GuildDataManager").AddComponent<GuildDataManager>(); new GameObject("3DCamera").AddComponent<Camera>().tag = "3DCamera"; new GameObject("GuildEffectManager").AddComponent<GuildEffectManager>(); }
		foreach (string name in new[] { "TransitionEffect", "TouchBlock", "WhLoading" })
			Object.Instantiate(Resources.Load<GameObject>("Prefab/Common/" + name)).name = name;
		// The tutorial's opening: the sleeping hero and the receivers of its animations' events (tap them)
		if (scene == "SceneForTutorial")
			foreach (string name in new[] { "Hero01", "WakeUp", "TutorialStartEffectTrigger" })
				Object.Instantiate(Resources.Load<GameObject>(name)).name = name;
		// The boss battle's stage: the receiver of the battle animations' events (tap it)
		if (scene == "HomeBoss")
			Object.Instantiate(Resources.Load<GameObject>("HomeBattleCtrl")).name = "HomeBattleCtrl";
		// The king event's stage: the dragon and its barrier (KingDragonInfoCtrl finds them by name)
		if (scene == "GuildBattleEventKing")
			foreach (string name in new[] { "KingDragon01", "barrier" })
				Object.Instantiate(Resources.Load<GameObject>(name)).name = name;
	}

	// What the prefabs held that the code looks up: the home pages' tag, the home page's second page component.
	static void TagPrefab(string path, GameObject prefab)
	{
		if (prefab.GetComponents<MonoBehaviour>().Any(m => m is HomeQuestPage || m is HomeBossPage)) prefab.tag = "Home";
		if (prefab.GetComponents<HomeQuestPage>().Length > 0) Resources.AddBlankComponent(prefab, typeof(HomePage));
		// The home page's area change: its left/right buttons call HomeFieldCtrl; the swipe area's press and release reach FieldChangeSwipeTrigger
		if (prefab.GetComponents<HomeQuestPage>().FirstOrDefault() is HomeQuestPage home)
		{
			var field = (MonoBehaviour)Resources.AddBlankComponent(prefab, typeof(HomeFieldCtrl));
			((UIButton)Resources.AddBlankComponent(home.ButtonLeft, typeof(UIButton))).onClick.Add(new EventDelegate(field, "OnClickLeftButton"));
			((UIButton)Resources.AddBlankComponent(home.ButtonRight, typeof(UIButton))).onClick.Add(new EventDelegate(field, "OnClickRightButton"));
			var swipe = (MonoBehaviour)Resources.AddBlankComponent(home.FieldChangeSwipeTrigger, typeof(FieldChangeSwipeTrigger));
			var trigger = (UIEventTrigger)Resources.AddBlankComponent(home.FieldChangeSwipeTrigger, typeof(UIEventTrigger));
			trigger.onPress.Add(new EventDelegate(swipe, "OnPress"));
			trigger.onRelease.Add(new EventDelegate(swipe, "OnRelease"));
		}
		// The home field (HomeCtrl: HomeQuestCtrl); its camera looks down on the field from above the hero (at 0,0,-2; slimes at y 0)
		if (path == "HomeQuest/HomeCtrl")
		{
			Transform eye = ((HomeQuestCtrl)Resources.AddBlankComponent(prefab, typeof(HomeQuestCtrl))).QuestCamera.transform;
			Resources.AddBlankComponent(prefab, typeof(HomeTouchCtrl)); // turns the field on a swipe
			eye.localPosition = new Vector3(0, 10, -2);
			eye.localRotation = Quaternion.Euler(90, 0, 0);
		}
		// The dialog panels' buttons sit under their layout's root, so only the shown layout's buttons are live
		if (path == "Alert")
		{
			Alert a = prefab.GetComponent<Alert>();
			foreach (var (button, root) in new[] { (a.close_closeBtn.transform, a.closeRoot), (a.decideCancel_decideBtn.transform, a.decideCancelRoot), (a.decideCancel_cancelBtn.transform, a.decideCancelRoot), (a.custom_customBtn.transform, a.customRoot), (a.custom_cancelBtn.transform, a.customRoot) })
				button.SetParent(root.transform, false);
		}
		// The typed fields: each input writes the label that its page reads (the greeting's message, the own caption, the new guild's name)
		if (path.StartsWith("Prefab/Hello/Hello")) Typed(((HelloPopup)Resources.AddBlankComponent(prefab, typeof(HelloPopup))).newCommentLabel);
		if (path == "Prefab/Page/ProfilePage") { var profile = prefab.GetComponent<ProfilePage>(); Typed(profile.UserCommentEditLabel, profile.UserCommentEditInput); }
		if (path == "Prefab/GuildTop/MakeGuildDialogPopup") Typed(prefab.GetComponent<MakeGuildDialogPopup>().NewGuildNameLabel);
		// Prefabs named otherwise than their component: the login bonus popup (and its animations' event receiver: tap it), the capture event panel, the bingo board, the scout page
		if (path == "Prefab/HomeQuest/LoginBonus/LoginBonus") { Resources.AddBlankComponent(prefab, typeof(LoginBonusPopup)); Resources.AddBlankComponent(prefab, typeof(LoginBonusAnimatorTrigger)); }
		if (path == "CaptureEvent/CaptureEventInfoFrame") Resources.AddBlankComponent(prefab, typeof(CaptureEventComponent));
		if (path == "Prefab/HomeBingoMission/HomeBingoRoot") Resources.AddBlankComponent(prefab, typeof(HomeBingoMissionPopup));
		if (path == "Prefab/Page/EventScoutPage") Resources.AddBlankComponent(prefab, typeof(ScoutPage));
		if (path == "ScoutPopupFailed") Resources.AddBlankComponent(prefab, typeof(ScoutPopupFaild)); // and the scout's failed popup (a bundle prefab)
		if (path == "Prefab/Page/GridSelectSellPage") Resources.AddBlankComponent(prefab, typeof(GridSellPage));
		// The label styles set in the inspector: one per setting type
		if (path == "CustomLabelManager")
		{
			var styles = (System.Collections.Generic.List<CustomLabelSetting>)typeof(CustomLabelManager).GetField("customSettings", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(prefab.GetComponent<CustomLabelManager>());
			foreach (CustomLabelManager.SETTING_TYPE t in Enum.GetValues(typeof(CustomLabelManager.SETTING_TYPE)))
			{
				var style = Child(prefab, t.ToString()).AddComponent<CustomLabelSetting>();
				style.settingType = t;
				styles.Add(style);
			}
		}
		// The gacha sheets' touch targets: the scratch masks (ID 1..3) and the darts board, with colliders in front of their ray cameras
		if (path == "GachaScratchRoot")
		{
			var scratch = (ScratchGachaManager)Resources.AddBlankComponent(prefab, typeof(ScratchGachaManager));
			for (int i = 1; i <= 3; i++)
			{
				var mask = (GameObject)typeof(ScratchGachaManager).GetField("m_Mask" + i, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(scratch);
				typeof(ScratchGachaMaskCollider).GetField("m_ID", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Resources.AddBlankComponent(mask, typeof(ScratchGachaMaskCollider)), i);
				Resources.AddBlankComponent(mask, typeof(BoxCollider));
				mask.transform.localPosition = new Vector3(2 * i - 4, 0, 10);
			}
		}
		if (path == "GachaBGDarts0" || path == "GachaBGDarts1")
		{
			GameObject board = ((DartsGachaBgCtrl)Resources.AddBlankComponent(prefab, typeof(DartsGachaBgCtrl))).m_Board;
			Resources.AddBlankComponent(board, typeof(BoxCollider));
			board.transform.localPosition = new Vector3(0, 0, 10);
		}
		// The battle pages carry their screen's controllers (GuildBattleCtrlBase) beside the page
		if (path == "Prefab/Page/GuildBattlePage")
			foreach (Type t in new[] { typeof(HeaderCtrl), typeof(FooterCtrl), typeof(PlayerInfoCtrl), typeof(ActionButtonsCtrl), typeof(PopupCtrl), typeof(HeartCtrl), typeof(PlayerEnemiesCtrl), typeof(BattleLogCtrl), typeof(ChatLogCtrl), typeof(AllFrontCtrl) })
				Resources.AddBlankComponent(prefab, t);
		// its skill and heart popups are panels (the tutorial puts the button it highlights back under one); the dragon skill's button sits in the heart popup with the tutorial's marker
		if (prefab.GetComponents<PopupCtrl>().FirstOrDefault() is PopupCtrl popups)
		{
			Resources.AddBlankComponent(popups.SkillSelectPopup, typeof(UIPanel));
			Resources.AddBlankComponent(popups.HeartPopup, typeof(UIPanel));
			popups.InvokeDragonSkill.transform.parent = popups.HeartPopup.transform;
			((TutorialSetting)Resources.AddBlankComponent(popups.InvokeDragonSkill.gameObject, typeof(TutorialSetting))).ActionType = TutorialData.TutorialActionType.InvokeDragonSkill;
		}
		// the tutorial's skill effect ends by its animation's event (tap SkillEffectSetting TurnSkillEffectWaiting)
		if (path == "TutorialManager") Resources.AddBlankComponent(prefab.GetComponent<TutorialManager>().skillEffectPrefab, typeof(SkillEffectSetting));
		if (path == "Prefab/Page/GuildBattleEventKingPage")
			foreach (Type t in new[] { typeof(HeaderCtrlForGuildBattleEventKing), typeof(FooterCtrl), typeof(PlayerInfoCtrlForGuildBattleEventKing), typeof(KingDragonInfoCtrl), typeof(HeroCtrl), typeof(ActionButtonsCtrlForGuildBattleEventKing), typeof(PopupCtrlForGuildBattleEventKing), typeof(HeartCtrlForGuildBattleEventKing), typeof(BattleLogCtrlForGuildBattleEventKing), typeof(ChatLogCtrl) })
				Resources.AddBlankComponent(prefab, t);
		// the chat log's table is the one its rows are added to; its text field writes its Label child
		if (prefab.GetComponents<ChatLogCtrl>().FirstOrDefault() is ChatLogCtrl chat) { chat.Table = chat.ChatContentRoot.GetComponent<UITable>(); Typed(chat._UIInput.transform.Find("Label").GetComponent<UILabel>(), chat._UIInput); }
		// their popups' member list object carries the MemberListPopup and is the root it shows
		foreach (MonoBehaviour m in prefab.GetComponents<MonoBehaviour>())
			if (m.GetType().GetField("MemberListPopupObj")?.GetValue(m) is GameObject list) ((MemberListPopup)Resources.AddBlankComponent(list, typeof(MemberListPopup))).MemberListPopupRoot = list;
		// A grid page's gallery view pages through that grid (GridSelectCtrl, DictionaryCardPage)
		const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		foreach (MonoBehaviour m in prefab.GetComponents<MonoBehaviour>())
			if (m.GetType().GetField("galleryView", F)?.GetValue(m) is GalleryView g && m.GetType().GetField("grid", F)?.GetValue(m) is UIGrid grid)
				typeof(GalleryView).GetField("scrollObject", F).SetValue(g, grid.gameObject);
		// The present tabs' badges (PresentPage finds them by tab name)
		if (path == "Prefab/Page/PresentPage")
			foreach (string name in new[] { "All", "Sphere", "Etc" })
				Resources.AddBlankComponent(Child(prefab.GetComponents<PresentPage>()[0].NormalPresentBadgeView, name), typeof(BadgeCtrl));
		// The sort popup's controls, one button per value each list takes (the check boxes: the keys of their sort type's defaults), under the layout that shows it: click <layout>/<value>
		if (path == "Prefab/Card/SortPopup")
			foreach (var (list, layout, values) in new (string, string, Array)[] {
				("sortCardKindCtrls", "cardKindLayout", Enum.GetValues(typeof(Card.KIND))), ("sortSkillKindCtrls", "skillKindLayout", Enum.GetValues(typeof(Skill.DISPLAY_KIND))),
				("sortBurstCardCtrls", "burstItemLayout", Enum.GetValues(typeof(Card.RARITY))), ("sortCardRarityCtrls", "cardRarityLayout", Enum.GetValues(typeof(Card.RARITY))),
				("sortBeastRarityCtrls", "beastRarityLayout", Enum.GetValues(typeof(Beast.RARITY))), ("sortRuleCtrls", "sortLayout", Enum.GetValues(typeof(SortPopup.SORT_RULE))), ("sortOrderCtrls", "sortLayout", Enum.GetValues(typeof(SortPopup.SORT_ORDER))),
				("checkBoxPowerupBeastCtrls", "checkBoxPowerupBaseLayout", SortPopup.CreateSortOptionInstance(SortPopup.SORT_TYPE.PowerupCardBase).sortCheckBoxes.Keys.ToArray()),
				("checkBoxPowerupFeedCtrls", "checkBoxPowerupFeedLayout", SortPopup.CreateSortOptionInstance(SortPopup.SORT_TYPE.PowerupCardFeed).sortCheckBoxes.Keys.ToArray()),
				("checkBoxPowerupBeastFeedCtrls", "checkBoxPowerupBeastFeedLayout", SortPopup.CreateSortOptionInstance(SortPopup.SORT_TYPE.PowerupBeastFeed).sortCheckBoxes.Keys.ToArray()) })
			{
				SortPopup popup = prefab.GetComponents<SortPopup>()[0];
				var ctrls = (System.Collections.IList)typeof(SortPopup).GetField(list, F).GetValue(popup);
				foreach (object value in values)
				{
					GameObject button = Child((GameObject)typeof(SortPopup).GetField(layout, F).GetValue(popup), value.ToString());
					button.AddComponent<UIButton>();
					Component ctrl = Resources.AddBlankComponent(button, ctrls.GetType().GetGenericArguments()[0]);
					ctrl.GetType().GetFields().First(f => f.FieldType == value.GetType()).SetValue(ctrl, value);
					ctrls.Add(ctrl);
				}
			}
		// The battle skill popup's gallery views page through their page table and show its page number (PopupCtrl, PopupCtrlForGuildBattleEventKing)
		foreach (MonoBehaviour m in prefab.GetComponents<MonoBehaviour>())
			if (m.GetType().GetField("SkillSelectPopup")?.GetValue(m) is GameObject popup)
				foreach (string kind in new[] { "Assault", "Magic", "Heal", "Backup", "Shoot", "Yell" })
				{
					Transform root = popup.transform.Find("PopupFrame/PageRoot");
					var parts = new (string, object)[] { ("scrollObject", root.Find(kind + "Pages/" + kind).gameObject), ("currentPageLabel", root.Find(kind + "PageLabel/Current").GetComponent<UILabel>()), ("maxPageLabel", root.Find(kind + "PageLabel/Max").GetComponent<UILabel>()) };
					foreach (var (field, part) in parts) typeof(GalleryView).GetField(field, F).SetValue(root.Find(kind + "Pages").GetComponent<GalleryView>(), part);
				}
		// The king dragon's controller with its motions' clips, whose lengths KingDragonInfoCtrl waits (blank placeholders)
		if (path == "KingDragon01")
		{
			Component dragon = Resources.AddBlankComponent(prefab, typeof(KingDragonCtrl));
			foreach (FieldInfo f in typeof(KingDragonCtrl).GetFields()) f.SetValue(dragon, new AnimationClip { name = f.Name });
		}
	}

	// A typed field: the given input, or one on the label's own object, writes the label
	static void Typed(UILabel label, UIInput input = null) { (input ?? (UIInput)Resources.AddBlankComponent(label.gameObject, typeof(UIInput))).label = label; }

	static string ObjectPath(Transform t) { return t == null ? "" : ObjectPath(t.parent) + "/" + t.name; }

	static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	// Steps frames until for 300 frames in a row no scene loaded and no request started or was out, PubSub's
	// long poll aside (the guild pages keep one out). A request ends by the WWW's 60 s timeout at the latest,
	// so the bound is only for a game that keeps asking: 3 minutes of wall clock.
	static int started;
	public static void Settle()
	{
		var clock = System.Diagnostics.Stopwatch.StartNew();
		for (int quiet = 0, seen = started; quiet < 300 && clock.Elapsed.TotalMinutes < 3; seen = started)
		{
			EngineLoop.Step();
			bool busy = started != seen || WWW.pendingUrls.Any(u => !u.Contains("/sub/")) || Application.isLoadingLevel;
			quiet = busy ? 0 : quiet + 1;
			if (!busy) System.Threading.Thread.Sleep(1); // some waits of the game run on the wall clock
		}
	}

	// One command line: tap, click <object path's end> (a tap on its button or trigger), web, touch [x y | <object path's end>], type <input's object> <text>, show, wait. Returns what it prints.
	public static string Run(string line)
	{
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return "";
		try
		{
			switch (words[0])
			{
				case "tap": Tap(words[1], words[2], words.Skip(3).ToArray()); break;
				case "web": Object.FindObjectsOfType<UniWebView>().Last().DeliverMessage(words[1]); break;
				case "click": Object.FindObjectsOfType<GameObject>().Last(g => g.activeInHierarchy && ObjectPath(g.transform).EndsWith("/" + words[1])).SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); break;
				case "touch": TouchAt(words.Skip(1).ToArray()); break;
				case "type": Object.FindObjectsOfType<UIInput>().Last(i => i.name == words[1] && i.gameObject.activeInHierarchy).value = string.Join(" ", words.Skip(2)); break;
				case "show": return Show();
				case "wait": EngineLoop.Step(int.Parse(words[1])); return "";
				default: return "unknown command: " + words[0] + "\n";
			}
		}
		catch (Exception e) { return "error: " + (e.InnerException ?? e).Message + "\n"; }
		Settle();
		return "";
	}

	// A finger's tap: `touch` (gesture only, at 0,0), `touch x y` or `touch <object path's end>` (at its screen point by the camera nearest it in the tree): a touch begins for a frame, then ends.
	// `touch <object path's end> dx dy`: a swipe: the finger presses the object, drags by dx,dy and lifts.
	static void TouchAt(string[] at)
	{
		Vector2 p = Vector2.zero;
		if (at.Length == 2) p = new Vector2(float.Parse(at[0]), float.Parse(at[1]));
		else if (at.Length > 0)
		{
			Transform t = Object.FindObjectsOfType<GameObject>().Last(g => ObjectPath(g.transform).EndsWith("/" + at[0])).transform;
			Camera cam = Camera.allCameras.OrderByDescending(c => Chain(c.transform).Intersect(Chain(t)).Count()).First();
			p = cam.WorldToScreenPoint(t.position);
			if (at.Length == 3)
			{
				t.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
				var swipe = new SwipeInfo(p, p + new Vector2(float.Parse(at[1]), float.Parse(at[2])));
				Gesture.Swiping(swipe);
				Gesture.SwipeEnd(swipe);
				t.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
				return;
			}
		}
		if (at.Length > 0) { Input.touches = new[] { new Touch { position = p, phase = TouchPhase.Began } }; EngineLoop.Step(); }
		Gesture.TouchDown(p);
		if (at.Length > 0) { Input.touches = new[] { new Touch { position = p, phase = TouchPhase.Ended } }; EngineLoop.Step(); Input.touches = new Touch[0]; }
		Gesture.TouchUp(p); Gesture.ShortTap(p);
	}
	static System.Collections.Generic.IEnumerable<Transform> Chain(Transform t) { for (; t != null; t = t.parent) yield return t; }

	// Calls a public handler on the live component (the last, or the one named by Component@<end of object path>), as its button's EventDelegate would.
	public static void Tap(string component, string method, params string[] args)
	{
		string[] named = component.Split('@', 2); // <Component>@<end of object path>: the one on that object or under it
		MonoBehaviour target = Object.FindObjectsOfType<MonoBehaviour>().LastOrDefault(m => m.GetType().Name == named[0] && m.gameObject.activeInHierarchy && (named.Length == 1 || (ObjectPath(m.transform) + "/").Contains("/" + named[1] + "/")))
			?? throw new Exception("no live " + component);
		MethodInfo info = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.First(m => m.Name == method && m.GetParameters().Length == args.Length);
		object[] values = info.GetParameters().Select((p, i) => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i]) : Convert.ChangeType(args[i], p.ParameterType)).ToArray();
		object result = info.Invoke(target, values);
		if (result is System.Collections.IEnumerator routine) target.StartCoroutine(routine);
	}

	// The active objects with their labels' text.
	public static string Show()
	{
		var text = new StringBuilder();
		foreach (GameObject go in Object.FindObjectsOfType<GameObject>().Where(g => g.transform.parent == null && g.activeInHierarchy))
			Print(go.transform, 0, text);
		return text.ToString();
	}

	static void Print(Transform t, int depth, StringBuilder text)
	{
		if (!t.gameObject.activeSelf) return;
		var label = t.GetComponent<UILabel>();
		string components = string.Join(",", t.GetComponents<MonoBehaviour>().Select(m => m.GetType().Name).Where(n => n != "UILabel"));
		text.Append(new string(' ', depth * 2)).Append(t.name);
		if (components.Length > 0) text.Append(" [").Append(components).Append(']');
		if (label != null && !string.IsNullOrEmpty(label.text)) text.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
		text.Append('\n');
		foreach (Transform child in t) Print(child, depth + 1, text);
	}
}
