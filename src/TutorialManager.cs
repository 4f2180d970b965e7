/*
 * Runs a scripted first-play tutorial as a chain of coroutines. The constructor fills three arrays
 * of TutorialData steps: one main flow, and two ending branches picked by the static FLAG_ fields.
 * startTutorialImpl can skip ahead to a saved progress marker, then yields on exec for each step
 * in array order. exec sends each step to a story, a timed wait, a progress save, a pause or an
 * action. Steps signal completion through the shared flags waitingAction, waitingUserAction and
 * waitingResume, which the step coroutines poll every frame. Scene-change, effect and click
 * callbacks clear those flags, and the public Resume clears the pause flag from outside. The
 * battle steps send fixed constants to the effect and UI controllers in place of live battle
 * results.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Other code reaches this component through
/// WhSingletonMonoBehaviour&lt;TutorialManager&gt;.Instance, which is also how the scripted skill
/// steps read skillEffectPrefab.
/// </summary>
public class TutorialManager: WhSingletonMonoBehaviour<TutorialManager> {

	/// <summary>
	/// Set true when startTutorialImpl begins and false only after its last array has finished, so
	/// it stays true across every scene change in between.
	/// </summary>
	public bool NowTutorial = false;
	/// <summary>
	/// Public, so Unity serializes it and it can be set in the Inspector; both InvokeSkill steps
	/// pass it into EffectParameterForTest as the skill effect prefab.
	/// </summary>
	public GameObject skillEffectPrefab;

	/// <summary>
	/// Cached result of a scene search; the property below fills it on demand.
	/// </summary>
	TutorialBlock tutorialBlock;
	/// <summary>
	/// Lazy lookup used by WaitUserActionImpl for its Root and Arrow objects. Unity's overloaded
	/// null check also treats a destroyed object as null, so the search runs again after a scene
	/// change destroys the old block.
	/// </summary>
	private TutorialBlock TutorialBlock {
		get {
			if( tutorialBlock == null ) {
				tutorialBlock = FindObjectOfType<TutorialBlock>();
			}
			return tutorialBlock;
		}
	}

	/// <summary>
	/// Cached scene lookup, refilled by the property below whenever Unity reports it as null.
	/// </summary>
	StoryViewer storyViewer;
	/// <summary>
	/// Lazy lookup of the first StoryViewer in the scene, using the same pattern as TutorialBlock.
	/// </summary>
	private StoryViewer StoryViewer {
		get {
			if( storyViewer == null ) {
				storyViewer = FindObjectOfType<StoryViewer>();
			}
			return storyViewer;
		}
	}

	/// <summary>
	/// Play order is the array order: startTutorialImpl walks it by index and runs each entry
	/// through exec, and a saved progress value can move the starting index past a Save entry.
	/// </summary>
	TutorialData[] tutorialData;//チュートリアル全体の進行を記録した配列
	/// <summary>
	/// Runs from index 0 only after the main flow, and only when FLAG_RECOMMEND_SERIF alone is set;
	/// its first entry saves the Recommend progress.
	/// </summary>
	TutorialData[] tutorialRecommendGuildData;//ギルド未所属のチュートリアル全体の進行を記録した配列(おすすめ召喚士ギルドがある時)
	/// <summary>
	/// Runs from index 0 only when FLAG_MAKEGUILD_SERIF alone is set; its first entry saves the
	/// MakeGuild progress.
	/// </summary>
	TutorialData[] tutorialMakeGuildData;//ギルド未所属のチュートリアル全体の進行を記録した配列(おすすめ召喚士ギルドがない時)

	/// <summary>
	/// waitUntilResumeImpl sets it true and spins until Resume clears it after the requested delay.
	/// </summary>
	bool waitingResume;//一時停止フラグ

	/// <summary>
	/// syncDoImpl sets it true before it calls the step's action, so an action that calls
	/// FinishWaitingAction at once still ends the wait.
	/// </summary>
	bool waitingAction;//他の非同期処理の完了を待つためのフラグ


	/// <summary>
	/// Being static, it outlives scenes and instances. startTutorialImpl checks it only after the
	/// main array has finished, so whatever has set it by the time the final Pause is resumed
	/// decides which branch array runs.
	/// </summary>
	public static bool FLAG_RECOMMEND_SERIF = false; //ギルド未所属のチュートリアルでおすすめ召喚士ギルド参加のセリフを表示されるフラグ
	/// <summary>
	/// Works like FLAG_RECOMMEND_SERIF. If both flags are true, neither branch array runs, because
	/// each branch check needs the other flag to be false.
	/// </summary>
	public static bool FLAG_MAKEGUILD_SERIF = false; //ギルド未所属のチュートリアルでギルド作成のセリフが表示されるフラグ
	
	/// <summary>
	/// Assigned by WaitUserActionImpl to put the highlighted button back and hide the overlay. The
	/// Override actions call it first themselves, and it sets itself to null, so the later call in
	/// WaitUserActionImpl is skipped.
	/// </summary>
	public System.Action reset;//リセット処理
	/// <summary>
	/// WaitUserActionImpl loops while this is true; FinishWaitingUserAction clears it from the
	/// click actions or from effect callbacks.
	/// </summary>
	bool waitingUserAction;//ユーザの入力を待つためのフラグ

	/// <summary>
	/// Created by ShowSwipePrompt and destroyed by DeleteSwipePrompt, around the Pause that waits
	/// for the first field swipe.
	/// </summary>
	GameObject swipePrompt;//フィールド移動のPrefab

	/// <summary>
	/// Only one cut-in exists at a time: ShowTutorialCutin destroys the previous one before it
	/// creates the next, and ProgressTutorialCutin sends triggers to whichever is current.
	/// </summary>
	GameObject currentTutorialCutin;//チュートリアル進行Prefab

	/// <summary>
	/// Builds all three step arrays per instance. The lambdas are only stored here and run later,
	/// when exec reaches their step, so none of the scene lookups or manager calls inside them
	/// happen during construction.
	/// </summary>
	public TutorialManager() {

		// Main flow covering waking up, the arena, the first summon, name entry, slime and dragon
		// fights, and the scripted guild battle through the result screen; Save entries mark
		// points where a restart can resume.
		tutorialData = new TutorialData[]{

			#region パート１

			#region タイトル表示とデータDL
			new TutorialData(TutorialData.TutorialType.WaitAction,(TutorialManager tm)=>{
				// WaitAction step: the BlockManager overlay goes up, and the step ends only when
				// the AudioManager fade calls back FinishWaitingAction.
				WhSingletonMonoBehaviour<BlockManager>.Instance.Show();
				WhSingletonMonoBehaviour<AudioManager>.Instance.Fade( ()=>{
					tm.FinishWaitingAction();
				} );

			}),
			new TutorialData(TutorialData.TutorialType.WaitAction,(TutorialManager tm)=>{

				// Records the tutorial "Start" analytics event; each ending branch records
				// "Finish" as its last step.
				WhSingletonMonoBehaviour<AnalyticsManager>.Instance.TrackEvent(
					AnalyticsManager.AnalyticsType.Tutorial, "Start");

				// Takes the blocker down before the scene change; the callback runs only after
				// PageManager.GoScene completes, and it restores sound volumes before the step is
				// allowed to finish.
				WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
				Hashtable param = new Hashtable();
				tm.changeScene("SceneForTutorial", "Prefab/Page/TutorialPage",param,()=>{
					WhSingletonMonoBehaviour<AudioManager>.Instance.ResetSEVolume();
					WhSingletonMonoBehaviour<AudioManager>.Instance.ResetBGMVolume();
					tm.FinishWaitingAction();
				});
			}),
			new TutorialData(TutorialData.TutorialType.Pause),

			new TutorialData(TutorialData.TutorialType.NoWaitAction,(TutorialManager tm)=>{
				// The next step after the Pause resets the volumes once more before starting the
				// home BGM, so the music starts at the default levels whatever happened while the
				// step was paused.
				WhSingletonMonoBehaviour<AudioManager>.Instance.ResetSEVolume();
				WhSingletonMonoBehaviour<AudioManager>.Instance.ResetBGMVolume();
				WhSingletonMonoBehaviour<AudioManager>.Instance.PlayBGM(AudioManager.BGM.HomeNormal);
			})
			#endregion

			#region 妖精リミナと会話
			,
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]やっと起きた！\nもー、いつまでお昼寝してるの？[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Serious),(Story.CHARA_POS.Left),
				"[633b08]え？　わたしは誰かって？\nむー、また寝ぼけちゃってる…[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]わたしは[ff5776]『リミナ』[-]\n妖精のリミナだよ。[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Serious),(Story.CHARA_POS.Left),
				"[633b08]うぅ…ずっと一緒にいたのに…\nそろそろわたしの名前も覚えて欲しいよ\nぅ…[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]ふーんだ！いいもん！\nあとでキミのおやつをコッソリ食べちゃ\nうんだから！[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]…って、そうだった。\nこんなことしてる場合じゃないよ！[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]今日はいよいよ初めての[ef273a]召喚バトル[-]に\nエントリーしに行く日じゃない！[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Smiling),(Story.CHARA_POS.Left),
				"[633b08]もう受付が始まってるはずだよ。\n早く[ef273a]『闘技場』[-]に行こっ！[-]",
				(true)
			))
			#endregion

			#region 闘技場へ行く
			,
			new TutorialData(TutorialData.TutorialType.WaitAction,(TutorialManager tm)=>{
				// Marks this colosseum visit as the first one. The later visit at the end of the
				// second part loads the same scene with an empty table.
				Hashtable param = new Hashtable ();
				param[PARAM_KEY_FROM_OPENING] = true;
				tm.changeScene("SceneForTutorialColosseum", "Prefab/Page/TutorialColosseumPage",param,()=>{
					tm.FinishWaitingAction();
				});
			}),
			new TutorialData(TutorialData.TutorialType.NoWaitAction,(TutorialManager tm)=>{
				// NoWaitAction steps run through doImpl, one frame after they start; the tutorial
				// then goes on to the Pause, which holds until something calls Resume.
				FindObjectOfType<TutorialColosseumPage>().PlayBGScrollTween();
			}),
			new TutorialData(TutorialData.TutorialType.Pause),
			#endregion

			#region 闘技場
			new TutorialData(TutorialData.TutorialType.Wait,0.5f),

			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]あら、可愛いお客さんですね。\nようこそ闘技場へ。[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Smiling),(Story.CHARA_POS.Left),
				"[633b08]この闘技場では[ef273a]『召喚バトル』[-]を開催し\nています。[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]かつて魔王に支配されたこの世界に\n平和をもたらした伝説の召喚士たち…。[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Smiling2),(Story.CHARA_POS.Left),
				"[633b08]そんな彼らの活躍を称えて開催される\n名誉ある戦い…。\nそれが[ef273a]召喚バトル[-]なのです。[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Smiling),(Story.CHARA_POS.Left),
				"[633b08]私はこの闘技場で召喚バトルの案内役を\n務めている[526deb]『アリーナ』[-]と申します。[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Smiling2),(Story.CHARA_POS.Left),
				"[633b08]困ったことがありましたら\n何でも聞いてくださいね。[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]…なるほど、召喚バトルのエントリーを\nご希望の方ですね？[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]召喚バトルにエントリーできるのは\n伝説の召喚士と同じく、[ef273a]英霊[-]を召喚・\n使役できる人に限られています。[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Smiling),(Story.CHARA_POS.Left),
				"[633b08]あなたにその資格があるか否か…\n[ef273a]剣の間[-]へご案内致しますわ。[-]",
				(true)
			)),
			#endregion

			#region 剣の間に移動0
			new TutorialData(TutorialData.TutorialType.WaitAction,(TutorialManager tm)=>{
				// Builds a one-card summon effect for the gacha page: the card list holds only the
				// user's first card, and the one play flag is true. The ranks passed to
				// InitTutorial set the staging of the effect.
				Hashtable param = new Hashtable();
				var gachaEffectPageParam = new GachaEffectPage.Param();
				var playFlags = new System.Collections.Generic.List<bool>();
				playFlags.Add(true);

				var cards = new System.Collections.Generic.List<IUnit>();
				cards.Add(User.Me.UserCards[0].Card);
				gachaEffectPageParam.InitTutorial(
					cards,
					GachaEffectPage.BG_RANK.Night, GachaEffectPage.SWORD_RANK.SR, GachaEffectPage.CIRCLE_RANK.SR,
					GachaEffectPage.ORB_APPEAR_RANK.SR, false, playFlags
				);

				// The gacha page receives its setup under the "Param" key of the scene parameters.
				param.Add("Param", gachaEffectPageParam);
				tm.changeScene("GachaEffect", "Prefab/Page/GachaEffectPage",param,()=>{
					tm.FinishWaitingAction();
				});
			}),
			new TutorialData(TutorialData.TutorialType.NoWaitAction, (TutorialManager tm) => {
				// Hides the swipe gesture during the dialogue. GameObject.Find returns only active
				// objects, but Transform.Find also returns inactive children, which is why the
				// step at the "ガチャ演出1" region can find the same Gesture object again to re-enable
				// it.
				var trap = GameObject.Find("GestureRoot").transform.Find("Gesture").gameObject;
				trap.SetActive(false);
			}),
			#endregion

			#region 剣の間
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]…あなたの召喚士としての資質を\n試させていただきます。[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]こちらが、古の英霊達に認められた\n召喚士のみが引き抜ける選定の剣です。[-]",
				(false)
			)),
			new TutorialData(()=>{
				return new Story(
					(Story.CHARA.Arena), (Story.Face.Normal), (Story.CHARA_POS.Left),
					string.Format("[633b08]召喚士の資質がある方には\n[ef273a]{0}[-]、\n[ef273a]{1}[-]、\n[ef273a]{2}[-][-]",
						Card.Find(TutorialManager.GACHA_CARD_ID_1).Label,
						Card.Find(TutorialManager.GACHA_CARD_ID_2).Label,
						Card.Find(TutorialManager.GACHA_CARD_ID_3).Label),
					false
				);
			}),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]いずれかの英霊が\n出迎えてくれるはずです。[-]",
				false
			)),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Smiling),(Story.CHARA_POS.Left),
				"[633b08]さぁ、この剣を引き抜いてみて下さい。[-]",
				false
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]いよいよだね…。\nわたし達ならきっとできるよ！[-]",
				(true)
			)),
			#endregion

			#region ガチャ演出1
			new TutorialData(TutorialData.TutorialType.NoWaitAction,(TutorialManager tm)=>{
				// Turns on the swipe alert and the gesture object hidden earlier; the Pause that
				// follows holds until the summon animation triggers Resume.
				FindObjectOfType<GachaEffectPage>().ActiveSwipeAlert();

				var trap = GameObject.Find("GestureRoot").transform.Find("Gesture").gameObject;
				trap.SetActive(true);
			}),
			new TutorialData(TutorialData.TutorialType.Pause),
			#endregion

			#region 召喚士としての資質判定とニックネーム登録
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Smiling2),(Story.CHARA_POS.Left),
				"[633b08]おめでとうございます！\n共に戦ってくれる強力な英霊\n[ef273a]『オーブ』[-]を召喚されましたね！[-]",
				(false)
			)),
			new TutorialData(()=> {
				// Deferred like the gacha-card line: it reads the label of UserCards[0], the same
				// card given to the summon effect above.
				return new Story(
					(Story.CHARA.Arena), (Story.Face.Normal), (Story.CHARA_POS.Left),
					string.Format("[633b08]それにしても本当に\n[ef273a]{0}[-]\nを召喚できるなんて…。[-]", User.Me.UserCards[0].Card.Label),
					(false)
				);
			}),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Smiling2),(Story.CHARA_POS.Left),
				"[633b08]もしかしたらこの召喚バトルにも波乱が\n起きるかもしれません…。\nふふっ、楽しみですね。[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]それではこちらにあなたのお名前を記入\nして下さい。[-]",
				(true)
			)),
			new TutorialData(TutorialData.TutorialType.WaitAction,(TutorialManager tm)=>{
				// Opens the name registration page; the Pause after it holds the tutorial until
				// that page calls Resume.
				Hashtable param = new Hashtable();
				tm.changeScene("UserRegister", "Prefab/Page/UserRegisterPage", param, ()=>{
					tm.FinishWaitingAction();
				});
			}),
			new TutorialData(TutorialData.TutorialType.Pause),
			#endregion

			#region パート進行セーブ1
			new TutorialData(TutorialData.TutorialType.Save ,TutorialData.TutorialProgress.NameRegister),
			#endregion

			#region 名前決定
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]「[user_label]」さん…ですね。\n素敵なお名前ですね。[-]",
				(false),(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Smiling2),(Story.CHARA_POS.Left),
				"[633b08]これで正式にエントリー登録されました。\n召喚バトルの開始まで少々お待ち下さい。[-]",
				(true),(false)
			))
			#endregion

			#region パート１終了
			,
			new TutorialData(TutorialData.TutorialType.WaitAction,(TutorialManager tm)=>{
				// Ends the first part by moving to the home quest field, where the slime steps
				// run.
				Hashtable param = new Hashtable();
				tm.changeScene("HomeQuest", "Prefab/Page/HomeQuestPage", param, ()=>{
					tm.FinishWaitingAction();
				});
			})
			#endregion

			#endregion

			#region パート２

			#region 妖精リミナと会話
			,
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Smiling),(Story.CHARA_POS.Left),
				"[633b08]うーん！\nついに召喚バトルに参加できるんだね！[-]",
				(false),(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]あ、そうだ！\nせっかくだから今のうちに少し身体を動\nかしておこうよ。[-]",
				(false),(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]ほら、あっちにちょうど[ef273a]『スライム』[-]が\nいるよ。\n運動のついでにやっつけちゃお！[-]",
				(false),(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]さぁ、あのスライムをなぞってみて![-]",
				(true),(false)
			)),
			#endregion

			#region スライムをやっつける
			new TutorialData(TutorialData.TutorialType.NoWaitAction,(TutorialManager tm)=>{
				// Allows touch input on the field; the slimes are traced during the next Pause.
				// Touch stays enabled through the swipe steps and is only disabled again at the
				// step that removes the swipe prompt.
				FindObjectOfType<HomeQuestCtrl>().EnableTouchCtrl();
			}),
			new TutorialData(TutorialData.TutorialType.Pause),
			#endregion

			#region 妖精リミナと会話
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Smiling),(Story.CHARA_POS.Left),
				"[633b08]うまくやっつけたね！[-]",
				(false),(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]スライムは[ef273a]放っとくとドンドン増えちゃ\nう[-]から見つけたら追い払わないとダメだ\nよ。[-]",
				(false),(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]じゃあ次は別の場所に移動しようよ。[-]",
				(true),(false)
			)),
			#endregion

			#region 画面の左右に移動できる事を指示
			new TutorialData(TutorialData.TutorialType.NoWaitAction,(TutorialManager tm)=>{
				// Shows both arrow buttons, the swipe trigger and the swipe prompt, then pauses
				// until the field change resumes the tutorial.
				FindObjectOfType<HomeQuestPage>().ActiveLeftButton();
				FindObjectOfType<HomeQuestPage>().ActiveRightButton();
				FindObjectOfType<HomeQuestPage>().FieldChangeSwipeTrigger.SetActive(true);
				tm.ShowSwipePrompt();
			}),
			new TutorialData(TutorialData.TutorialType.Pause),
			new TutorialData(TutorialData.TutorialType.NoWaitAction,(TutorialManager tm)=>{
				// Reverses everything the step before the Pause turned on, and also turns off the
				// touch control enabled for the first slime. The third slime section enables it
				// again.
				FindObjectOfType<HomeQuestPage>().HideLeftButton();
				FindObjectOfType<HomeQuestPage>().HideRightButton();
				FindObjectOfType<HomeQuestPage>().FieldChangeSwipeTrigger.SetActive(false);
				FindObjectOfType<HomeQuestCtrl>().DisableTouchCtrl();
				tm.DeleteSwipePrompt();
			}),
			#endregion

			#region スライムをやっつける2
			new TutorialData(TutorialData.TutorialType.Wait,1.5f),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]ほら、今度はスライムがいっぱい！[-]",
				(false),(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]他のエリアでもスライムが出現してるか\nら探してみようね。[-]",
				(false),(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]じゃあ今度は一気にやっつけちゃお。[-]",
				(false),(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Smiling),(Story.CHARA_POS.Left),
				"[633b08]スライムが沢山いるときは、まとめてな\nぞれば一気にやっつけられるよ！[-]",
				(true),(false)
			)),
			#endregion

			#region スライムをやっつける3
			new TutorialData(TutorialData.TutorialType.Wait,0.5f),
			new TutorialData(TutorialData.TutorialType.NoWaitAction,(TutorialManager tm)=>{
				// Touch is enabled again half a second after the dialogue closes, for the
				// multi-slime trace.
				FindObjectOfType<HomeQuestCtrl>().EnableTouchCtrl();
			}),
			new TutorialData(TutorialData.TutorialType.Pause),
			#endregion

			#region 妖精リミナと会話2
			new TutorialData(TutorialData.TutorialType.Wait,1.5f),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Smiling),(Story.CHARA_POS.Left),
				"[633b08]やったね！いい感じだよ。[-]",
				(false),(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]うんっ！全部やっつけたみたいだね！[-]",
				(false),(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Serious),(Story.CHARA_POS.Left),
				"[633b08]そういえばこの辺りにはいつも暴れ回っ\nてる野生の[ef273a]『ドラゴン』[-]がいるって噂を\n聞いたことがあるの。[-]",
				(false),(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]絶大な力を持っているドラゴン…。\nもし[ef273a]ドラゴンを仲間にできれば[-]召喚\nバトルでもすっごく頼りになるよね…。[-]",
				(false),(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Smiling),(Story.CHARA_POS.Left),
				"[633b08]せっかくだし行ってみようよ！\n大丈夫、さっき闘技場で召喚したオーブ\nが力を貸してくれるよ。[-]",
				(false),(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]左下のボタンから[ef273a]『ドラゴン討伐』[-]に出\n発できるよ！[-]",
				(true),(false)
			)),
			#endregion

			#region ドラゴンのいる場所へ1
			new TutorialData(TutorialData.TutorialType.NoWaitAction, (TutorialManager tm) => {
				// The footer is inactive at this point, so it is reached from the active UIRoot
				// with Transform.Find; GameObject.Find alone would not return it.
				var footer = GameObject.Find("UIRoot").transform.Find("Footer").gameObject;
				footer.SetActive(true);
			}),
			#endregion

			#region ドラゴンのいる場所へ2
			new TutorialData(
				TutorialData.TutorialActionType.TapScreen,
				(tm)=>{
					// Ends WaitUserActionImpl's loop; the reset delegate then restores the button
					// and hides the tutorial overlay.
					tm.FinishWaitingUserAction();
				},
				Vector3.zero, TutorialData.TutorialActionTypeOverrideSetting.None
			),
			#endregion

			#region ドラゴンのいる場所へ3
			new TutorialData(TutorialData.TutorialType.WaitAction,(TutorialManager tm)=>{
				// Blocks input for 0.3 seconds through waitTime; the step ends only when the timer
				// callback has hidden the blocker and cleared waitingAction.
				WhSingletonMonoBehaviour<BlockManager>.Instance.Show();
				tm.waitTime(0.3f, ()=>{
					WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
					tm.FinishWaitingAction();
				});
			}),
			#endregion

			#region ドラゴンのいる場所へ4
			new TutorialData(
				TutorialData.TutorialActionType.DoNotOperate,
				(tm)=>{
					// Same pattern as the TapScreen step, for the object tagged DoNotOperate.
					tm.FinishWaitingUserAction();
				},
				Vector3.zero, TutorialData.TutorialActionTypeOverrideSetting.None
			),

			new TutorialData(TutorialData.TutorialType.WaitAction,(TutorialManager tm)=>{
				// Blocks input for one second before the departure dialogue.
				WhSingletonMonoBehaviour<BlockManager>.Instance.Show();
				tm.waitTime(1f, ()=>{
					WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
					tm.FinishWaitingAction();
				});
			}),
			#endregion

			#region ドラゴンのいる場所へ5
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Smiling),(Story.CHARA_POS.Left),
				"[633b08]さぁ、しゅっぱーつ！[-]",
				(true),(false)
			)),
			new TutorialData(TutorialData.TutorialType.WaitAction,(TutorialManager tm)=>{
				// All popups are destroyed before leaving, so none are carried into the boss
				// scene.
				WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyAllPopup();
				//ドラゴン討伐画面に移動
				Hashtable param = new Hashtable();
				tm.changeScene("HomeBoss","Prefab/Page/HomeBossPage",param,()=>{
					tm.FinishWaitingAction();
				});
			}),
			#endregion

			#region ドラゴンが来た！
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Serious),(Story.CHARA_POS.Left),
				"[633b08]はわわ…\nなんかすっごく強そうなドラゴン…\nでもキミなら絶対に勝てるよ！[-]",
				(false),(true),
				new Story.Options(24, 0, 270)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Smiling),(Story.CHARA_POS.Left),
				"[633b08]ほら見て！近くにいた召喚士さんも協力\nしてくれるみたい！\n一緒に頑張っちゃお！[-]",
				(true),(true),
				new Story.Options(24, 0, 270)
			)),
			new TutorialData(TutorialData.TutorialType.Pause),
			#endregion

			#region 連撃して位置デミーの大ピンチ
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Serious),(Story.CHARA_POS.Left),
				"[633b08]きゃっ！\nぁ…危なかったよぉ…。[-]",
				(false),(true),
				new Story.Options(24, 0, 270)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]でもピンチの後はチャンスだよ！\n連続した攻撃は[ef273a]継続ボーナス[-]で攻撃力が\nアップするの。[-]",
				(false),(true),
				new Story.Options(24, 0, 270)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Smiling),(Story.CHARA_POS.Left),
				"[633b08]あと一息だよ！頑張って！[-]",
				(true),(true),
				new Story.Options(24, 0, 270)
			)),
			new TutorialData(TutorialData.TutorialType.Pause),
			#endregion

			#region ドラゴンをやっつける
			new TutorialData(TutorialData.TutorialType.WaitAction,(TutorialManager tm)=>{
				// Holds the blocker for 1.5 seconds after the second boss Pause, before the
				// victory line.
				WhSingletonMonoBehaviour<BlockManager>.Instance.Show();
				tm.waitTime(1.5f, ()=>{
					WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
					tm.FinishWaitingAction();
				});
			}),
			#endregion

			#region ドラゴンやっつけた！
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Smiling),(Story.CHARA_POS.Left),
				"[633b08]やったー！大勝利だよー！[-]",
				(true),(false)
			)),
			new TutorialData(TutorialData.TutorialType.WaitAction,(TutorialManager tm)=>{
				//ドラゴン討伐結果画面へ移動
				Hashtable param = new Hashtable();
				// The boss result is read from the HomeBossPage here, before changeScene starts,
				// and passed to HomeQuest under the "ParamFromBoss" key.
				HomeBossPage.Param bossParam = FindObjectOfType<HomeBossPage>().GetBossParam();
				HomeQuestPage.ParamFromBoss paramFromBoss = new HomeQuestPage.ParamFromBoss(bossParam);
				param.Add("ParamFromBoss",paramFromBoss);
				tm.changeScene("HomeQuest","Prefab/Page/HomeQuestPage",param, ()=>{
					tm.FinishWaitingAction();
				});
			}),
			#endregion

			#region タマゴが出る
			new TutorialData(TutorialData.TutorialType.NoWaitAction,(TutorialManager tm)=>{
				// The blocker is shown across the following Pause and hidden in the step after it,
				// so no input reaches the field until the egg scene resumes the tutorial.
				WhSingletonMonoBehaviour<BlockManager>.Instance.Show();
			}),
			new TutorialData(TutorialData.TutorialType.Pause),
			new TutorialData(TutorialData.TutorialType.NoWaitAction,(TutorialManager tm)=>{
				// Drops the blocker raised before the Pause.
				WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
			}),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]ねぇ、見て！\nドラゴンが卵を落としていったよ！[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Smiling),(Story.CHARA_POS.Left),
				"[633b08]すごーい！！\n本当にドラゴンが仲間になっちゃった！\n召喚バトルで一気に活躍できちゃうね！[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]そろそろ闘技場に戻ろっか。\nついに初めての召喚バトルだね！[-]",
				(true)
			)),
			#endregion

			#region パート進行セーブ2
			new TutorialData(TutorialData.TutorialType.Save ,TutorialData.TutorialProgress.HomeQuest),
			#endregion

			#region パート２終了
			new TutorialData(TutorialData.TutorialType.WaitAction,(TutorialManager tm)=>{
				// Loads the colosseum again without PARAM_KEY_FROM_OPENING in the parameters.
				Hashtable param = new Hashtable();
				tm.changeScene("SceneForTutorialColosseum", "Prefab/Page/TutorialColosseumPage",param, ()=>{
					tm.FinishWaitingAction();
				});
			})
			
			#endregion

			#endregion

			#region パート３

			#region 妖精が召喚バトル受付会話
			,
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]お待ちしておりました。\nそろそろ召喚バトルの開始時間ですよ。[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Smiling),(Story.CHARA_POS.Left),
				"[633b08]今回のバトルは特別にトップギルドの\n前衛として参加させてもらうことにな\nりました。[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Smiling2),(Story.CHARA_POS.Left),
				"[633b08]私のオーブも力をお貸ししますので\n一緒に頑張りましょう！[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Smiling),(Story.CHARA_POS.Left),
				"[633b08]いよいよデビュー戦だよ。\n頑張って！[-]",
				(true)
			)),
			#endregion

			#region 召喚バトル画面へ移動
			new TutorialData(TutorialData.TutorialType.WaitAction,(TutorialManager tm)=>{
				// Loads the guild battle page, where the remaining battle steps find their
				// controllers with FindObjectOfType.
				Hashtable param = new Hashtable();
				tm.changeScene("GuildBattle", "Prefab/Page/GuildBattlePage",param, ()=>{
					tm.FinishWaitingAction();
				});
			})
			#endregion

			#region 召喚バトル説明
			,
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]ここが召喚バトルの舞台です。[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]召喚バトルは[ef273a]ギルド対ギルドの戦い[-]にな\nります。[-]",
				(false)
			)),
			new TutorialData(TutorialData.TutorialType.NoWaitAction,(TutorialManager tm)=>{
				// Creates cut-in A under the StoryViewer. The zero-second Wait after it still
				// suspends the coroutine for at least a frame before the next story starts.
				tm.ShowTutorialCutin("Prefab/Page/Tutorial/TutorialCutin/A/TutorialCutinA");
			}),
			new TutorialData(TutorialData.TutorialType.Wait,0f),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Smiling),(Story.CHARA_POS.Left),
				"[633b08]こちらが[009ffa]私達のギルド[-]です。\n今回一緒に戦うギルドの前衛５人が表示\nされていますね。[-]",
				(false)
			)),
			new TutorialData(TutorialData.TutorialType.NoWaitAction,(TutorialManager tm)=>{
				// Moves cut-in A to its next animation state. ProgressTutorialCutin does nothing
				// if no cut-in exists.
				tm.ProgressTutorialCutin("A1ToA2");
			}),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Smiling),(Story.CHARA_POS.Left),
				"[633b08]そしてこちらが[ff4545]相手側のギルド[-]です。[-]",
				(false)
			)),
			new TutorialData(TutorialData.TutorialType.NoWaitAction,(TutorialManager tm)=>{
				tm.ProgressTutorialCutin("A2ToA3");
			}),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]バトルは各ギルド内で[ff5400]前衛[-]と[098106]後衛[-]の\n二手に分かれて進行します。[-]",
				(false)
			)),
			new TutorialData(TutorialData.TutorialType.NoWaitAction,(TutorialManager tm)=>{
				tm.ShowTutorialCutin("Prefab/Page/Tutorial/TutorialCutin/B/TutorialCutinB");
			}),
			new TutorialData(TutorialData.TutorialType.Wait,1f),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]召喚バトルでは攻撃で与えたダメージが\nバトルポイント[ef273a]【BP】[-]としてカウント\nされます。[-]",
				(false)
			)),
			new TutorialData(TutorialData.TutorialType.NoWaitAction,(TutorialManager tm)=>{
				tm.ProgressTutorialCutin("B1ToB2");
			}),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]上のゲージにはギルドが[ef273a]獲得したBPの\n合計値[-]が表示されていますよ。[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]お互いに攻撃し合い、[ef273a]最終的にBPを多\nく獲得したギルドの勝利[-]となります。[-]",
				(false)
			)),
			new TutorialData(TutorialData.TutorialType.NoWaitAction,(TutorialManager tm)=>{
				tm.ProgressTutorialCutin("B2ToB3");
			}),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Smiling),(Story.CHARA_POS.Left),
				"[633b08]まずは攻撃ボタンを押して[ef273a]スキル[-]を選択\nしてみましょう。[-]",
				(true)
			)),
			new TutorialData(
				TutorialData.TutorialActionType.OpenSkillPopup,
				(tm)=>{
					// Ends the wait once the object tagged OpenSkillPopup is clicked; its own
					// click handlers stay because the override setting is None.
					tm.FinishWaitingUserAction();
				},
				Vector3.zero, TutorialData.TutorialActionTypeOverrideSetting.None
			),
			new TutorialData(()=>{
				// Built on demand, so User.Me.TutorialSKill() is read when this line is shown.
				return new Story(
					(Story.CHARA.Arena),(Story.Face.Normal),(Story.CHARA_POS.Left),
					string.Format("[633b08]{0}を選択してください。[-]", User.Me.TutorialSKill().Label),
					(true),(false)
				);
			}),

			#endregion

			#region 1回目の攻撃終了まで直結
			new TutorialData(
				TutorialData.TutorialActionType.InvokeSkill,
				(TutorialManager tm)=>{
					// Override step: the button's own click handlers were cleared, so only this
					// scripted attack runs. reset puts the button back and clears itself before
					// the popups close.
					tm.reset();
					FindObjectOfType<PopupCtrl>().AllPopupClose();
					// Turns off GuildDataManager UI updates before the staged values below are
					// pushed into the battle UI.
					GuildDataManager.Instance.EnableUIUpdate = false;
					var log = new GuildBattleLog();
					// Uses the first four of the five IDs in FORWARD_ENEMY_CARD_IDS; fromMemberNum
					// is taken from this array's length, 4.
					int[] memberCardId = new int[]{
						TutorialManager.FORWARD_ENEMY_CARD_IDS[0],
						TutorialManager.FORWARD_ENEMY_CARD_IDS[1],
						TutorialManager.FORWARD_ENEMY_CARD_IDS[2],
						TutorialManager.FORWARD_ENEMY_CARD_IDS[3]
					};
					// Sum of FIRST_SKILL_DAMAGES: 14781 + 13954 + 13726 + 15539 = 58000, which is
					// also SECOND_PLAYER_BP_VALUE minus FIRST_PLAYER_BP_VALUE (359923 − 301923).
					int playerDamage = 0;
					foreach(int tmpDamage in TutorialManager.FIRST_SKILL_DAMAGES) {
						playerDamage += tmpDamage;
					}
					var skill = User.Me.TutorialSKill();
					// Effect input built from constants in place of a server log: the skill ID,
					// the attackers, the per-hit damages, the combo count of 75 and the cut-in
					// count of 5.
					var param = new EffectParameterForTest(
						/*log*/log,
						/*skillEffectPrefab*/WhSingletonMonoBehaviour<TutorialManager>.Instance.skillEffectPrefab,
						/*skillLevelMaster*/skill.Id,
						/*fromMemberNum*/memberCardId.Length,
						/*fromMemberIds*/memberCardId,
						/*damages*/TutorialManager.FIRST_SKILL_DAMAGES,//定数で作る
						/*isHaveWeak*///つねに普通より攻撃力低い
						false,
						/*scoreBefore*/playerDamage,
						/*comboBefore*/TutorialManager.FIRST_SKILL_COMBO_NUM, //定数
						/*summonBeforeLen*/TutorialManager.FIRST_SKILL_COMBO_CUTIN_NUM,//定数
						string.Empty,
						string.Empty,
						null
					);

					// Overrides the effect's main card with LEADER_CARD_ID and the previous combo
					// cards with FORWARD_PLAYER_CARD_IDS, the user's leader followed by the four
					// fixed cards.
					param.SetMainCardId(TutorialManager.LEADER_CARD_ID);
					param.SetPrevComboCardIds(TutorialManager.FORWARD_PLAYER_CARD_IDS);
					// Input is blocked and the action buttons are disabled while the effect plays;
					// the callback undoes both.
					WhSingletonMonoBehaviour<BlockManager>.Instance.Show();
					FindObjectOfType<ActionButtonsCtrl>().ManualUpdateForTutorial(false);
					// The callback pushes the after-attack state into the UI: header BP totals,
					// leader HP, enemy HP ratios and the re-enabled action buttons. It then ends
					// the wait, and reset has already been cleared.
					GameObject.Find("3DObjRoot").GetComponent<BattleEffectCtrl>().startEffect(
						param,
						()=>{
							//ダメージ表示,ポップアップメッセージ,ポップアップのアイコン,Playerクリック時のメッセージ,味方更新
							FindObjectOfType<HeaderCtrl>().ManualUpdateForTutorial(
								TutorialManager.SECOND_PLAYER_BP_VALUE,
								TutorialManager.SECOND_ENEMY_BP_VALUE
							);

							// The same HP value goes to both the popup and the player info panel.
							int defaultLeaderHp = 80;

							FindObjectOfType<PopupCtrl>().ManualUpdateForTutorial(
								defaultLeaderHp,
								1
							);

							FindObjectOfType<PlayerInfoCtrl>().ManualUpdateForTutorial(
								defaultLeaderHp
							);

							// One ratio per enemy of the five; only the fifth stays at 1.
							FindObjectOfType<PlayerEnemiesCtrl>().ManualUpdateForTutorial(
								ENEMY_HP_RATIOS_AFTER_FIRST_SKILL
							);

							// Re-enables the action buttons with the combo count passed to the
							// effect, 75.
							FindObjectOfType<ActionButtonsCtrl>().ManualUpdateForTutorial(
								true, FIRST_SKILL_COMBO_NUM
							);

							WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
							// Ends WaitUserActionImpl's loop; reset is null by now, so no second
							// restore happens.
							tm.FinishWaitingUserAction();
						}
					);
				},
				Vector3.zero, TutorialData.TutorialActionTypeOverrideSetting.Override
			),
			#endregion

			#region 敵ギルド紹介
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Smiling),(Story.CHARA_POS.Left),
				"[633b08]うわぁー！すごーい！[-]",
				(false)
			)),
			new TutorialData(TutorialData.TutorialType.NoWaitAction,(TutorialManager tm)=>{
				// Cut-in C replaces B, then waits one frame like cut-in A.
				tm.ShowTutorialCutin("Prefab/Page/Tutorial/TutorialCutin/C/TutorialCutinC");
			}),
			new TutorialData(TutorialData.TutorialType.Wait,0f),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Smiling),(Story.CHARA_POS.Left),
				"[633b08]攻撃や応援は仲間と交互に行動する事で\n[ef273a]『コンボ』[-]が発生します。[-]",
				(false)
			)),
			new TutorialData(TutorialData.TutorialType.NoWaitAction,(TutorialManager tm)=>{
				// Next states of cut-in C, sent as the combo dialogue goes on.
				tm.ProgressTutorialCutin("C1ToC2");
			}),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]コンボを繋げていけば[ef273a]ダメージ[-]や[098106]応援[-]の\n効果が上昇します。[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Smiling2),(Story.CHARA_POS.Left),
				"[633b08]コンボがどれだけ繋がるかで勝敗を大き\nく左右しますよ。[-]",
				(false)
			)),
			new TutorialData(TutorialData.TutorialType.NoWaitAction,(TutorialManager tm)=>{
				tm.ProgressTutorialCutin("C2ToC3");
			}),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Smiling),(Story.CHARA_POS.Left),
				"[633b08]さぁ、次は勝敗を大きく左右するもう一\nつの重要な要素[03a4e5]『ドラゴンブレイク』[-]を\n使ってみましょう。[-]",
				(false)
			)),
			#endregion

			#region 2回目の攻撃終了まで直結
			new TutorialData(
				TutorialData.TutorialActionType.OpenDragonPopup,
				(tm)=>{
					// Ends the wait when the object tagged OpenDragonPopup is clicked, keeping its
					// normal popup behaviour.
					tm.FinishWaitingUserAction();
				},
				Vector3.zero, TutorialData.TutorialActionTypeOverrideSetting.None
			),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]レッドドラゴンのドラゴンブレイク、\n『火竜ノ陣』を使ってみてください。[-]",
				(true),(false)
			)),
			#endregion

			#region レッドドラゴンのドラゴンブレイクを使う
			new TutorialData(
				TutorialData.TutorialActionType.InvokeDragonSkill,
				(tm)=>{

					// Override step for the dragon break: the button is restored, the popups are
					// closed, and the first selected beast heart of the used deck drives the
					// scripted effect.
					tm.reset();
					FindObjectOfType<PopupCtrl>().AllPopupClose();
					var playerBeastHeart = User.Me.UsedDeck.SelectedUserBeastHearts()[0];
					FindObjectOfType<BattleEffectCtrl>().GetComponent<BattleEffectCtrl>().InvokeHeartReady(
						1, true,
						() => {
							// The blocker raised in this callback stays up through cut-in D and is
							// lowered only by the step under "チュートリアルバトルブロック解除".
							WhSingletonMonoBehaviour<BlockManager>.Instance.Show();
							FindObjectOfType<HeartCtrl>().ManualUpdateForTutorial(
								true,/*ここでfalseにすると別のところで再度trueにする必要がある*/
								playerBeastHeart
							);
							// Ends the wait; the heart has been set to true and is set back to
							// false in the HeartEffect callback below.
							tm.FinishWaitingUserAction();
						}
					);
				},
				Vector3.zero, TutorialData.TutorialActionTypeOverrideSetting.Override
			),
			#endregion

			#region チュートリアルカットインD展開
			new TutorialData(TutorialData.TutorialType.NoWaitAction,(TutorialManager tm)=>{
				// Cut-in D is shown with a one-second wait before the dragon break explanation.
				tm.ShowTutorialCutin("Prefab/Page/Tutorial/TutorialCutin/D/TutorialCutinD");
			}),
			new TutorialData(TutorialData.TutorialType.Wait,1f),
			#endregion

			#region チュートリアルバトルブロック解除
			new TutorialData(TutorialData.TutorialType.NoWaitAction, (TutorialManager tm) => {
				// Lowers the blocker raised in the InvokeHeartReady callback.
				WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
			}),
			#endregion

			#region ドラゴンブレイク解説
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]ドラゴンを召喚する事で、攻撃力アップ\nなど、様々な力を秘めているドラゴンブ\nレイクを発動する事ができます。[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]ドラゴンブレイクは発動するまでに少\nし時間がかかりますが、[ef273a]一発逆転の可\n能性を秘めた大技[-]です。[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Smiling),(Story.CHARA_POS.Left),
				"[633b08]さぁ、そろそろ発動しますよ。[-]",
				(true)
			)),
			#endregion

			#region カットインDプログレス
			new TutorialData(TutorialData.TutorialType.NoWaitAction,(TutorialManager tm)=>{
				// Moves cut-in D on just before the dragon break effect plays.
				tm.ProgressTutorialCutin("D1ToD2");
			}),
			#endregion

			#region ドラゴンブレイクの一連の動作
			new TutorialData(TutorialData.TutorialType.WaitAction,(TutorialManager tm)=>{
				// Plays the dragon break with the same first beast heart used at the ready stage;
				// the step ends when the effect calls back.
				var playerBeastHeart = User.Me.UsedDeck.SelectedUserBeastHearts()[0];
				FindObjectOfType<BattleEffectCtrl>().GetComponent<BattleEffectCtrl>().HeartEffect(
					 playerBeastHeart.Heart,
					 playerBeastHeart.UserBeast.BeastId,
					 playerBeastHeart.Level,
					 false,
					()=>{
						// Re-enables the action buttons with combo 75 and resets the heart UI to
						// false, the pair to the true set at the ready stage.
						FindObjectOfType<ActionButtonsCtrl>().ManualUpdateForTutorial(
							true, FIRST_SKILL_COMBO_NUM
						);
						FindObjectOfType<HeartCtrl>().ManualUpdateForTutorial(
						false,
						playerBeastHeart
						);
						tm.FinishWaitingAction();
					}
				);
			}),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Smiling),(Story.CHARA_POS.Left),
				"[633b08]これでドラゴンブレイクが発動しました。\n先ほど増えたコンボも合わせて、もう\n一度攻撃してみましょう！[-]",
				(true)
			)),
			new TutorialData(
				TutorialData.TutorialActionType.OpenSkillPopup,
				(tm)=>{
					// Second skill-popup wait, the same as the first; the next step scripts the
					// final attack.
					tm.FinishWaitingUserAction();
				},
				Vector3.zero, TutorialData.TutorialActionTypeOverrideSetting.None
			),
			#endregion

			#region ３回目の攻撃終了まで直結
			new TutorialData(
				TutorialData.TutorialActionType.InvokeSkill,
				(TutorialManager tm)=>{
					// Same staging as the first attack, with the SECOND_ constants: combo 76 and a
					// larger damage set. Afterwards only the header, the enemy HP and player info
					// are updated.
					tm.reset();
					FindObjectOfType<PopupCtrl>().AllPopupClose();
					GuildDataManager.Instance.EnableUIUpdate = false;
					var log = new GuildBattleLog();
					int[] memberCardId = new int[]{
						TutorialManager.FORWARD_ENEMY_CARD_IDS[0],
						TutorialManager.FORWARD_ENEMY_CARD_IDS[1],
						TutorialManager.FORWARD_ENEMY_CARD_IDS[2],
						TutorialManager.FORWARD_ENEMY_CARD_IDS[3]
					};
					// 75300 + 73500 + 70200 + 81000 = 300000, which is THIRD_PLAYER_BP_VALUE minus
					// SECOND_PLAYER_BP_VALUE (659923 − 359923).
					int playerDamage = 0;
					foreach(int tmpDamage in TutorialManager.SECOND_SKILL_DAMAGES) {
						playerDamage += tmpDamage;
					}
					var skill = User.Me.TutorialSKill();
					var param = new EffectParameterForTest(
						/*log*/log,
						/*skillEffectPrefab*/WhSingletonMonoBehaviour<TutorialManager>.Instance.skillEffectPrefab,
						/*skillLevelMaster*/skill.Id,
						/*fromMemberNum*/memberCardId.Length,
						/*fromMemberIds*/memberCardId,
						/*damages*/TutorialManager.SECOND_SKILL_DAMAGES,//定数で作る
						/*isHaveWeak*///つねに普通より攻撃力低い
						false,
						/*scoreBefore*/playerDamage,
						/*comboBefore*/TutorialManager.SECOND_SKILL_COMBO_NUM, //定数
						/*summonBeforeLen*/TutorialManager.SECOND_SKILL_COMBO_CUTIN_NUM,//定数
						string.Empty,
						string.Empty,
						null
					);
					param.SetMainCardId(TutorialManager.LEADER_CARD_ID);
					param.SetPrevComboCardIds(TutorialManager.FORWARD_PLAYER_CARD_IDS);
					WhSingletonMonoBehaviour<BlockManager>.Instance.Show();
					FindObjectOfType<ActionButtonsCtrl>().ManualUpdateForTutorial(false);
					GameObject.Find("3DObjRoot").GetComponent<BattleEffectCtrl>().startEffect(
						param,
						()=>{
							//ダメージ表示,ポップアップメッセージ,ポップアップのアイコン,Playerクリック時のメッセージ,味方更新
							FindObjectOfType<HeaderCtrl>().ManualUpdateForTutorial(
								TutorialManager.THIRD_PLAYER_BP_VALUE,
								TutorialManager.THIRD_ENEMY_BP_VALUE
							);

							// ENEMY_HP_RATIOS_AFTER_SECOND_SKILL sets the first four enemies to 0
							// and leaves the fifth at 1.
							FindObjectOfType<PlayerEnemiesCtrl>().ManualUpdateForTutorial(
								ENEMY_HP_RATIOS_AFTER_SECOND_SKILL
							);

							FindObjectOfType<PlayerInfoCtrl>().ManualUpdateForTutorial(
								60
							);

							WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
							// Ends the wait; the action buttons stay disabled here, unlike after
							// the first attack.
							tm.FinishWaitingUserAction();
						}
					);
				},
				Vector3.zero, TutorialData.TutorialActionTypeOverrideSetting.Override
			),
			#endregion

			#region 勝利
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Smiling),(Story.CHARA_POS.Left),
				"[633b08]すごーい！！\nさっきよりも威力が上がって[ef273a]大ダメージ[-]\nになってる！[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Smiling2),(Story.CHARA_POS.Left),
				"[633b08]これは予想以上の効果です。\n今の攻撃でBPもたくさん獲得しました\nね。[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]あら？\nちょうどバトル終了時間みたいです。\nさぁ、結果を確認しに行きましょう。[-]",
				(true)
			)),
			new TutorialData(TutorialData.TutorialType.Save, TutorialData.TutorialProgress.BattleEnd),
			new TutorialData(TutorialData.TutorialType.WaitAction,(TutorialManager tm)=>{
				// Reached after the BattleEnd save, so a restart that finds BattleEnd resumes
				// here, at the result screen.
				Hashtable param = new Hashtable();
				tm.changeScene("SceneForTutorialResult", "Prefab/Page/TutorialResultPage" ,param,()=>{
					tm.FinishWaitingAction();
				});
			}),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Smiling),(Story.CHARA_POS.Left),
				"[633b08]やったーっ！勝ったよーー！！\n最後の一撃のおかげだね。[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Smiling2),(Story.CHARA_POS.Left),
				"[633b08]初めての召喚バトル、見事な戦いでした。[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Smiling),(Story.CHARA_POS.Left),
				"[633b08]ずっと召喚バトル目指して頑張ってきた\nもんね…！[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]ですが、気を抜いてはいけませんよ。\nこれからあなたのライバルになるのは\n歴戦の召喚士たちなのです。[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]強い相手が他にもたくさん…\nもっともっと強くならなくちゃね！[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Smiling2),(Story.CHARA_POS.Left),
				"[633b08]ふふっ、あなたならきっと素晴らしい\n召喚士になれますよ。\n私が保証しちゃいます。[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]先ほどのあなたのバトルを見て、たくさ\nんのギルドから[ef273a]勧誘[-]が来ていますよ。[-]",
				(true)
			)),
			new TutorialData(TutorialData.TutorialType.NoWaitAction,(TutorialManager tm)=>{
				// Final main step pair: the result page prompt, then a Pause. Once it is resumed
				// the main loop ends, and the FLAG_ fields choose the branch.
				FindObjectOfType<TutorialResultPage>().ShowPrompt();
			}),
			new TutorialData(TutorialData.TutorialType.Pause)
			#endregion

			#endregion

		};

		//ギルドに所属していない場合のチュートリアルを追加
		//「おすすめ召喚士ギルド参加」
		tutorialRecommendGuildData=new TutorialData[]{
			new TutorialData(TutorialData.TutorialType.Save, TutorialData.TutorialProgress.Recommend),
			#region 未所属チュートリアル

			#region おすすめ召喚士ギルド参加
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Smiling),(Story.CHARA_POS.Left),
				"[633b08]はい、\nこちらのギルドへの加入が\n完了いたしました。[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Smiling2),(Story.CHARA_POS.Left),
				"[633b08]右下のギルドからギルドメンバーの\n確認をしたり、トークで会話することが\nできます。[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]これからお世話になる仲間かぁ。\nどんな人達だろね。[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]まずはトークで挨拶をしてみては\nいかがでしょうか。[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Smiling2),(Story.CHARA_POS.Left),
				"[633b08]ギルドごとに様々な作戦があるので、\n勝利のテクニックを聞いてみるのも\n良いかもしれませんね。[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Smiling),(Story.CHARA_POS.Left),
				"[633b08]ドラゴンブレイクや魔法はみんなでタイ\nミング良く使えば格上の相手にも勝利で\nきるから連携はとっても大切だよ。[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]仲間と連携して戦えることは良い召喚士\nの条件のひとつとも言われてます。[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Smiling2),(Story.CHARA_POS.Left),
				"[633b08]ギルドの仲間に一人前の召喚士とし\nて認めてもらえるよう頑張りましょう。[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]いよいよ召喚士としての戦いが\n始まるんだね。[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Smiling),(Story.CHARA_POS.Left),
				"[633b08]よーし!\n仲間の召喚士と協力してNo1のギルド\nを目指しちゃお！！[-]",
				(true)
			)),
			new TutorialData(TutorialData.TutorialType.NoWaitAction,(TutorialManager tm)=>{
				// Shows the end-page prompt and drops the blocker, then pauses; the "Finish"
				// analytics event is sent only after that Pause is resumed.
				FindObjectOfType<TutorialMakeGuildEndPage>().ShowPrompt();
				WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
			}),
			new TutorialData(TutorialData.TutorialType.Pause),
			new TutorialData(TutorialData.TutorialType.NoWaitAction,(TutorialManager tm)=>{
				// Last step of this branch; after it startTutorialImpl clears NowTutorial.
				WhSingletonMonoBehaviour<AnalyticsManager>.Instance.TrackEvent(
					AnalyticsManager.AnalyticsType.Tutorial, "Finish");
			})

			#endregion

			#endregion
		};

		//ギルド未所属のチュートリアル：ギルド作成
		tutorialMakeGuildData=new TutorialData[]{
			new TutorialData(TutorialData.TutorialType.Save, TutorialData.TutorialProgress.MakeGuild),
			#region 未所属チュートリアル
			#region ギルド作成
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Smiling),(Story.CHARA_POS.Left),
				"[633b08]新ギルド【[user_label]団】\nの設立を受け付けました。[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Arena),(Story.Face.Smiling2),(Story.CHARA_POS.Left),
				"[633b08]ギルド名は[ef273a]ギルドページ[-]で変更できます。\n新しいギルドのマスターとして頑張って\nください。[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Normal),(Story.CHARA_POS.Left),
				"[633b08]まずはギルドの仲間を募集しないとね。\n[ef273a]ギルド案内所[-]からできるみたいだよ。[-]",
				(false)
			)),
			new TutorialData(new Story(
				(Story.CHARA.Limina),(Story.Face.Smiling),(Story.CHARA_POS.Left),
				"[633b08]よーし!\n仲間の召喚士と協力して[ef273a]No1のギルド[-]を\n目指しちゃお！！[-]",
				(true)
			)),
			new TutorialData(TutorialData.TutorialType.NoWaitAction,(TutorialManager tm)=>{
				// Same closing sequence as the recommend branch: prompt, Pause, then the "Finish"
				// event.
				FindObjectOfType<TutorialMakeGuildEndPage>().ShowPrompt();
				WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
			}),
			new TutorialData(TutorialData.TutorialType.Pause),
			new TutorialData(TutorialData.TutorialType.NoWaitAction,(TutorialManager tm)=>{
				WhSingletonMonoBehaviour<AnalyticsManager>.Instance.TrackEvent(
					AnalyticsManager.AnalyticsType.Tutorial, "Finish");
			})
			#endregion
			#endregion
		};

	}

    /// <summary>
    /// Key placed in the colosseum scene parameters on the first visit only.
    /// </summary>
    public const string PARAM_KEY_FROM_OPENING = "fromOpening"; 

	/// <summary>
	/// ２段階目のエリアに進むために、スライムを何体たおせばいいか
	/// </summary>
	public const int SECOND_AREA_SLIME_COUNT = 15;

	/// <summary>
	/// チュートリアル終了までにスライムを１０体たおす必要がある
	/// </summary>
	public const int FINISH_TUTORIAL_SLIME_COUNT = 10;

	/// <summary>
	/// The four fixed forward cards; FORWARD_PLAYER_CARD_IDS puts the user's leader in front of
	/// them.
	/// </summary>
	static readonly int[] FORWARD_PLAYER_CARD_IDS_BASE = new int[] { 10060, 5196, 5221, 10125 };

	/// <summary>
	/// 7/1 から敵ギルドを変えて（カードだけ変更）ターン進行を見直し
	/// </summary>
	public static readonly int[] FORWARD_ENEMY_CARD_IDS = new int[] { 10092, 5108, 10116, 10088, 10080 };

	public const string PLAYER_GUILD_NAME = "ぼく団";
	public const string ENEMY_GUILD_NAME = "ドラゴン団";
	public const int PLAYER_HP_VALUE = 30000;

	/// <summary>
	/// カード30009はいつでるかわからないので、チュートリアル上はマジックがくると強制で30009に変更してスライムを一掃する
	/// </summary>
	public const int BOSS_ID = 30009;

	public const int BOSS_Lv = 20;

	public const int BOSS_HP = 10000;

	public const int BOSS_DROP_RATE = 99;

	/// <summary>
	/// ストーリーでは助っ人という名前で登場している
	/// </summary>
	public const string HELPER_NAME = "助っ人召喚士";
	//同じくストーリー上はマールが出てきた
	public const int HELPER_CARD_ID = 10008;

	/// <summary>
	/// 30007は個体値が最大値で作る。増殖しないようにしておき、天使を前衛に置いて一掃する
	/// </summary>
	public const int GET_BEAST_ID = 30007;


	/// <summary>
	/// 1回目と2回目のほとんど全滅する行動での自分たち前衛のスコアと相手側前衛のスコア
	/// </summary>
	public static readonly int[] FIRST_SKILL_DAMAGES = new int[] { 14781, 13954, 13726, 15539 };
	/// <summary>
	/// Five entries, matching the five IDs in FORWARD_ENEMY_CARD_IDS.
	/// </summary>
	public static readonly float[] ENEMY_HP_RATIOS_AFTER_FIRST_SKILL = new float[] { 0.6f, 0.7f, 0.85f, 0.65f, 1f };

	/// <summary>
	/// These sum to 300000, the BP added by the final attack.
	/// </summary>
	public static readonly int[] SECOND_SKILL_DAMAGES = new int[] { 75300, 73500, 70200, 81000 };
	public static readonly float[] ENEMY_HP_RATIOS_AFTER_SECOND_SKILL = new float[] {0f, 0f, 0f, 0f, 1f };

	/// <summary>
	/// チームBPをチュートリアル側で偽造できるように、自分の先頭カードだけは実際のカードをうわ書きして前衛チームを作る
	/// </summary>
	public static int[] FORWARD_PLAYER_CARD_IDS {
		// Builds a new five-entry array on every read: the user's current leader card ID, then the
		// four base IDs in order.
		get {
			return new int[] { User.Me.LeaderCardId.Value, FORWARD_PLAYER_CARD_IDS_BASE[0], FORWARD_PLAYER_CARD_IDS_BASE[1], FORWARD_PLAYER_CARD_IDS_BASE[2], FORWARD_PLAYER_CARD_IDS_BASE[3] };
		}

	}

	/// <summary>
	/// 2回目１官級は自分の先頭カードのみマールの個体値を変えてそのBPを　(1119837 7月1日テスト時の計測）にする
	/// 既にある前衛と合算してそのBPになるように
	/// </summary>
	public const int FIRST_PLAYER_BP_VALUE = 301923;
	public const int FIRST_ENEMY_BP_VALUE = 613291; 

	/// <summary>
	/// After the first attack the header shows 359923, which is 301923 + 58000 from
	/// FIRST_SKILL_DAMAGES.
	/// </summary>
	public const int SECOND_PLAYER_BP_VALUE = 359923;
	public const int SECOND_ENEMY_BP_VALUE = 613291; 

	/// <summary>
	/// After the final attack the player shows 659923 (359923 + 300000). The enemy value stays
	/// 613291 in all three stages, so only this last total is above it.
	/// </summary>
	public const int THIRD_PLAYER_BP_VALUE = 659923;
	public const int THIRD_ENEMY_BP_VALUE = 613291; 

	/// <summary>
	/// プレイヤー側と敵側のリーダーカードＩＤと特殊カットインＩＤ
	/// </summary>
	public const int LEADER_CARD_ID = 10008; //これは固定
	//＊＊＊この値が勇者イラストIDになる
	public const int MVP_BACK_CARD_ID = 5056;

	/// <summary>
	/// もらえるかどうかフラグとコンボ数
	/// </summary>
	public const int FIRST_SKILL_COMBO_NUM = 75;
	/// <summary>
	/// Cut-in count given as summonBeforeLen to the first attack. The first attack also passes
	/// combo 75, and the action buttons are restored with 75 both after it and after the dragon
	/// break.
	/// </summary>
	public const int FIRST_SKILL_COMBO_CUTIN_NUM = 5;
	/// <summary>
	/// Combo passed to the final attack, one above the first.
	/// </summary>
	public const int SECOND_SKILL_COMBO_NUM = 76;
	public const int SECOND_SKILL_COMBO_CUTIN_NUM = 5; 

	/// <summary>
	/// ガチャの演出で出してくるカードIDは固定の3種類
	/// G品位フェニックス、R品位レイ、R品位ティオ
	/// </summary>
	public const int GACHA_CARD_ID_1 = 5281;
	/// <summary>
	/// These three IDs only feed the label lookup in the dialogue before the summon.
	/// </summary>
	public const int GACHA_CARD_ID_2 = 5285;
	public const int GACHA_CARD_ID_3 = 5141;

	/// <summary>
	/// Returns the Unity coroutine handle, so a caller can yield on it until the whole tutorial,
	/// including any branch array, has finished.
	/// </summary>
	public UnityEngine.Coroutine StartTutorial() {
		return StartCoroutine(startTutorialImpl());
	}

	/// <summary>
	/// Drives the whole run. It resumes from a saved progress value if one exists, runs the rest of
	/// the main array unless a branch flag is already set, then runs at most one branch array.
	/// </summary>
	IEnumerator startTutorialImpl() {

		NowTutorial = true;

		WhSingletonMonoBehaviour<AudioManager>.Instance.DownloadSounds(true);		//tutorial_sound AudioClipを強制的にDL・ロードを行う。AF上、本来DLタイプは必要時にしか行わない為

		// Separate cursors per array; each branch runs from 0 regardless of where the main flow
		// stopped.
		int tutorialIndex = 0;
		int tutorialRecommendIndex = 0;
		int tutorialMakeGuildIndex = 0;
		// Skip-ahead is taken only when a progress value was stored and it is not None; otherwise
		// every array starts at 0.
		if( Setting.User.ExistsTutorialProgress && Setting.User.TutorialProgress != TutorialData.TutorialProgress.None ){
			// Scans for the first entry whose tutorialProgress equals the saved value and stops
			// one past it. Example: saved HomeQuest leaves the index on the colosseum scene change
			// that follows that Save. With no match, the index reaches the array length and the
			// main loop runs nothing.
			while( tutorialIndex < tutorialData.Length ){//途中から読み込む為のループ
				TutorialData data = tutorialData[tutorialIndex++];
				if( data.tutorialProgress == Setting.User.TutorialProgress ) {
					if( Setting.User.TutorialProgress == TutorialData.TutorialProgress.NameRegister ) {
						//ユーザー登録後のパートの前から開始する場合
						Hashtable param = new Hashtable();
							// Resuming after name entry needs the registration scene loaded before
							// the following dialogue; the empty callback is enough because nothing
							// waits on waitingAction here.
							yield return changeScene("UserRegister", "Prefab/Page/UserRegisterPage", param, ()=>{

							});
					}
					break;
				}
			}
			// Resuming inside a branch sets its flag and loads the guild-end page, which also
			// keeps the main loop from running.
			if (Setting.User.TutorialProgress == TutorialData.TutorialProgress.Recommend) {
				TutorialManager.FLAG_RECOMMEND_SERIF = true;
				Hashtable param = new Hashtable();
				yield return changeScene("SceneForTutorialMakeGuildEnd", "Prefab/Page/TutorialMakeGuildEndPage", param, () => {

				});
			}

			// Same as the recommend case, for the guild-creation branch.
			if (Setting.User.TutorialProgress == TutorialData.TutorialProgress.MakeGuild) {
				TutorialManager.FLAG_MAKEGUILD_SERIF = true;
				Hashtable param = new Hashtable();
				yield return changeScene("SceneForTutorialMakeGuildEnd", "Prefab/Page/TutorialMakeGuildEndPage", param, () => {

				});

			}
		}

		//途中から読み込んだ場合、分岐ごとのチュートリアルはスルーする
		if (!TutorialManager.FLAG_RECOMMEND_SERIF && !TutorialManager.FLAG_MAKEGUILD_SERIF){
			//チュートリアル進行
			while( tutorialIndex < tutorialData.Length ){      
				// Each step is awaited in turn; exec may return null, and yielding null just waits
				// one frame.
				yield return exec(tutorialData[tutorialIndex++]);
			}
		}

		//「おすすめ召喚士ギルドに参加」分岐チュートリアル
		if (TutorialManager.FLAG_RECOMMEND_SERIF && !TutorialManager.FLAG_MAKEGUILD_SERIF)
		{
			while (tutorialRecommendIndex < tutorialRecommendGuildData.Length)
			{
				// The branch starts with its Save entry, so the saved value is written again even
				// when this run resumed from it.
				yield return exec(tutorialRecommendGuildData[tutorialRecommendIndex++]);
			}
		}

		//「ギルド新規作成」分岐チュートリアル
		if (!TutorialManager.FLAG_RECOMMEND_SERIF && TutorialManager.FLAG_MAKEGUILD_SERIF)
		{
			while (tutorialMakeGuildIndex < tutorialMakeGuildData.Length)
			{
				yield return exec(tutorialMakeGuildData[tutorialMakeGuildIndex++]);
			}
		}

		// Cleared only when the coroutine reaches the end; stopping it early leaves the flag true.
		NowTutorial = false;
	}

	/// <summary>
	/// 指示を実行
	/// </summary>
	/// <param name="data"></param>
	/// <returns></returns>
	UnityEngine.Coroutine exec(TutorialData data){
		// Stories go to StoryManager, and its coroutine ends when the dialogue does.
		if( data.IsStory() ) {
			//会話
			return WhSingletonMonoBehaviour<StoryManager>.Instance.StartStory(data.story);
		} else if( data.IsWaitUserAction() ) {
			//ユーザに入力を要求し、入力をトリガに進行
			return WaitUserAction( data );
		} else if( data.IsWaitAction() ) {
			// WaitAction: the step ends when the action calls FinishWaitingAction.
			return SyncDo(data);
		} else if( data.IsNoWaitAction() ) {
			//会話進行と平行して行われる処理
			return Do(data);
		} else if( data.IsPause() ) {
			// Pause: the step ends when Resume is called from elsewhere.
			return WaitUntilResume();
		} else if( data.IsPause() ) {
			return WaitUntilResume();
		} else if( data.IsSave() ) {
			// Save: writes the step's progress value and takes one frame.
			return SaveProgress(data);
		} else if ( data.IsWait() ) {
			// Wait: sleeps for the step's waitTime.
			return Wait( data );
		}
		return null;
	}

	/// <summary>
	/// Pause handling; Resume is the only code that clears the flag.
	/// </summary>
	UnityEngine.Coroutine WaitUntilResume() {
		return StartCoroutine(waitUntilResumeImpl());
	}

	IEnumerator waitUntilResumeImpl() {
		// The flag is set when the pause begins, so a Resume that finishes before this step starts
		// has no effect on it.
		waitingResume = true;

		while( waitingResume ) {
			yield return null;
		}
	}

	/// <summary>
	/// Public entry for pages that end a Pause; the optional delay is in seconds, and the default 0
	/// still yields a WaitForSeconds first.
	/// </summary>
	public Coroutine Resume( float wait = 0 ) {
		return StartCoroutine( resumeImpl( wait ) );
	}

	public IEnumerator resumeImpl( float wait ) {
		yield return new WaitForSeconds(wait);
		// Ends waitUntilResumeImpl's loop on its next frame.
		waitingResume = false;
	}

	/// <summary>
	/// Wraps a WaitAction step so its caller can wait until the action signals completion.
	/// </summary>
	UnityEngine.Coroutine SyncDo(TutorialData tutorialData){
		return StartCoroutine(syncDoImpl(tutorialData));
	}

	IEnumerator syncDoImpl(TutorialData tutorialData){

		// Set before the action runs; setting it after would lose a FinishWaitingAction that the
		// action calls at once.
		waitingAction = true;

		// The action receives this manager and must, directly or through a callback, call
		// FinishWaitingAction, or the loop below never exits.
		tutorialData.action(this);

		while ( waitingAction ){
			yield return null;
		}
	}

	/// <summary>
	/// Called from the WaitAction lambdas, usually inside scene-change, timer or effect callbacks.
	/// </summary>
	void FinishWaitingAction(){
		waitingAction = false;
	}

	/// <summary>
	/// NoWaitAction handling: waiting on the returned coroutine costs one frame, then the next step
	/// starts.
	/// </summary>
	UnityEngine.Coroutine Do( TutorialData tutorialData ){
		return StartCoroutine(doImpl(tutorialData));
	}

	IEnumerator doImpl(TutorialData tutorialData){

		// Skips one frame before running the action, so it runs on the frame after the previous
		// step ended.
		yield return null;
		tutorialData.action(this);
	}

	/// <summary>
	/// Wraps a step that waits for a click on the object tagged with the step's action type.
	/// </summary>
	UnityEngine.Coroutine WaitUserAction( TutorialData tutorialData ) {
		return StartCoroutine( WaitUserActionImpl( tutorialData ) );
	}

	/// <summary>
	/// Finds the tagged object, moves it above the tutorial overlay, hooks its click, points the
	/// arrow at it and waits until waitingUserAction is cleared.
	/// </summary>
	IEnumerator WaitUserActionImpl( TutorialData tutorialData ) {

		// The first TutorialSetting whose ActionType the step accepts is used; if several match,
		// the order FindObjectsOfType returns decides.
		TutorialSetting[] tutorialSettings = FindObjectsOfType<TutorialSetting>();

		GameObject button = null;

		foreach( var setting in tutorialSettings ) {
			if( tutorialData.CheckTutorialActionType( setting.ActionType ) ) {
				button = setting.gameObject;
				break;
			}
		}

		// With no matching object, the error is logged and the step ends at once, so the tutorial
		// moves on without waiting for a click.
		if( button == null ) {
			Debug.LogError("この画面では存在しないチュートリアル:" + tutorialData.tutorialActionType.ToString());
			yield break;
		}

		// イベントを受け取れるように設定を変更する
		NGUITools.SetLayer( button, LayerMask.NameToLayer( "UI_Popup_20" ) );

		// The original parent, position and scale are kept for the reset delegate, which puts the
		// button back.
		Transform prevParent = button.transform.parent;
		Vector3 prevLocalPosition = button.transform.localPosition;
		Vector3 prevLocalScale = button.transform.localScale;
		// Setting Transform.parent keeps the world position, so the button stays where it was on
		// screen while its local position becomes relative to Root.
		button.transform.parent = TutorialBlock.Root.transform;    // TutorialBlock にくっつけることで、button とともに TutorialBlock のアニメーションで移動ができる

		// The NGUI UIDragScrollView is disabled so drags on the moved button are no longer sent to
		// its scroll view.
		var uDragScrollView = button.GetComponent<UIDragScrollView>();
		if( uDragScrollView != null ) {
			uDragScrollView.enabled = false;
		}

		// A step with no action gets a handler that only ends the wait.
		if( tutorialData.action == null ) {
			button.GetComponent<UIEventTrigger>().onClick.Add( new EventDelegate(()=>{

				FinishWaitingUserAction();
			} ) );
		} else {
			// Override removes the button's existing click handlers so only the scripted action
			// runs; with None they stay and the action is added after them.
			if( tutorialData.tutorialActionTypeOverrideSetting == TutorialData.TutorialActionTypeOverrideSetting.Override ){
				button.GetComponent<UIEventTrigger>().onClick.Clear();
			}

			button.GetComponent<UIEventTrigger>().onClick.Add( new EventDelegate(()=>{

				tutorialData.action(this);
			} ) );
		}

		//矢印を上に移動させる

		var buttonPos = button.transform.localPosition;
		// The arrow is placed 150 units above the button plus the step's adujstArrow offset.
		// Example: a button at local y −200 with a zero offset puts the arrow at y −50.
		buttonPos.y += 150;
		buttonPos += tutorialData.adujstArrow;
		// Arrow position uses the button's position read after the reparent, so it is relative to
		// Root.
		TutorialBlock.Arrow.transform.localPosition = buttonPos;

		// Shows the overlay only after the button, its click handler and the arrow are in place.
		TutorialBlock.Root.SetActive( true );
		var collider = button.GetComponent<BoxCollider>();

		//カキカエたせいで、触った感じがしなくなるクリックあるので再度クリック有効化する

		button.SetActive(false);
		// The button stays inactive for one frame before it is turned back on.
		yield return null;

		button.SetActive(true);

		// Set only after that frame, so a click is only expected once the button is active again.
		waitingUserAction = true;

		// Captures the saved transform state. Actions can call it early through tm.reset, and it
		// sets itself to null so it cannot run twice.
		reset = ()=>{

			// A button that had a parent goes back to it with its old scale and position. Toggling
			// the parent UIPanel off and on makes NGUI pick the widget up again under that panel.
			if( prevParent != null ) {
				button.transform.parent = prevParent;
				button.transform.localScale = prevLocalScale;
				button.transform.localPosition = prevLocalPosition;

				var panel = button.transform.GetComponentInParent<UIPanel>();

				panel.gameObject.SetActive( false );
				panel.gameObject.SetActive( true );
			} else {
				// A button that had no parent is destroyed rather than left under the overlay.
				Destroy(button);
			}

			TutorialBlock.Root.SetActive( false );

			reset = null;

		};

		// Polled once per frame until a click action, or an effect callback it started, calls
		// FinishWaitingUserAction.
		while( waitingUserAction ) {
			yield return null;
		}


		// Restores the button only when the action did not already call reset itself.
		if ( reset != null ){
			reset();
		}

	}

	/// <summary>
	/// Clears the flag polled by WaitUserActionImpl; called from the click lambdas and from the
	/// scripted effect callbacks.
	/// </summary>
	void FinishWaitingUserAction(){
		waitingUserAction = false;
	}

	/// <summary>
	/// Public wrapper around the progress write, also reachable through Save steps.
	/// </summary>
	public UnityEngine.Coroutine SaveProgress( TutorialData data ) {
		return StartCoroutine( saveCoroutineImpl( data ) );
	}

	IEnumerator saveCoroutineImpl( TutorialData data ) {

		// Stores the step's progress in Setting.User, where startTutorialImpl reads it on the next
		// start; entries other than Save steps are not written here.
		Setting.User.TutorialProgress = data.tutorialProgress;
		yield return null;
	}

	UnityEngine.Coroutine Wait( TutorialData data ) {
		return StartCoroutine( waitImpl( data ) );
	}

	IEnumerator waitImpl( TutorialData data ) {
		// Uses the waitTime given in the step's constructor.
		yield return new WaitForSeconds( data.waitTime );
	}

	/// <summary>
	/// Nothing waits on this; WaitAction lambdas use it and finish their step from the callback.
	/// </summary>
	void waitTime( float waitSecs, System.Action callback ) {
		StartCoroutine(waitTimeImpl(waitSecs, callback));
	}

	IEnumerator waitTimeImpl(float waitSecs, System.Action callback) {
		yield return new WaitForSeconds(waitSecs);
		callback();
	}

	/// <summary>
	/// The callback runs only after the page change has finished; callers either clear
	/// waitingAction in it or pass an empty one when they yield on the result.
	/// </summary>
	UnityEngine.Coroutine changeScene( string sceneName, string pageName, Hashtable param, System.Action turnWaitingFlag ) {
		return StartCoroutine( changePageImpl( sceneName, pageName, param, turnWaitingFlag ) );
	}

	IEnumerator changePageImpl( string sceneName, string pageName, Hashtable param, System.Action turnWaitingFlag ){
		// Always asks PageManager for a forced refresh of the target scene and page, with the
		// scene parameters passed through unchanged.
		yield return WhSingletonMonoBehaviour<PageManager>.Instance.GoScene( sceneName, pageName, param,PageManager.REFRESH_TYPE.Force, false, true );
		turnWaitingFlag();
	}

	/// <summary>
	/// Adds the area-move prefab as a child of the current StoryViewer's object and keeps it for
	/// DeleteSwipePrompt.
	/// </summary>
	void ShowSwipePrompt() {
		var storyViewer = FindObjectOfType<StoryViewer>().gameObject;
		swipePrompt = WhCommon.AddChild(storyViewer, ResourceUtil.LoadPrefab("Prefab/Page/Tutorial/TutorialCutin/TutorialAreaMove"));
	}

	void DeleteSwipePrompt() {
		// Safe to call twice: a cleared reference makes the second call do nothing.
		if (swipePrompt != null) {
			GameObject.Destroy(swipePrompt);
			swipePrompt = null;
		}
	}

	/// <summary>
	/// Replaces any current cut-in with a new instance of the given prefab under the StoryViewer,
	/// and enables its Animator so it starts playing.
	/// </summary>
	void ShowTutorialCutin(string tutorialCutinPrefabPath) {

		// The previous cut-in is destroyed first, so later triggers reach only the new one.
		if (currentTutorialCutin != null) {
			GameObject.Destroy(currentTutorialCutin);
			currentTutorialCutin = null;
		}

		var storyViewer = FindObjectOfType<StoryViewer>().gameObject;


		currentTutorialCutin = WhCommon.AddChild(storyViewer, ResourceUtil.LoadPrefab(tutorialCutinPrefabPath));
		// Enabled explicitly after creation; ProgressTutorialCutin relies on this Animator to
		// receive its triggers.
		currentTutorialCutin.GetComponent<Animator>().enabled = true;
	}

	/// <summary>
	/// Sends a named Animator trigger to the current cut-in; when none exists the call is ignored.
	/// </summary>
	void ProgressTutorialCutin(string triggerName) {
		if (currentTutorialCutin != null) {

			currentTutorialCutin.GetComponent<Animator>().SetTrigger(triggerName);

		}
	}
}
