/*
 * Builds the evolution tab of the powerup page. Init lays out a base-card selector in a UITable.
 * When the base card can still evolve and has feed candidates, it also adds one EvolFeedCtrl row
 * per candidate. Clicking a row stores that feed card and, after money and deck checks, opens a
 * confirm popup whose decide action calls Evol. The bulk button instead picks enough non-deck
 * feeds to reach the maximum step and runs EvolByFeeds in a coroutine. Both paths capture the base
 * card's skills and the medal count before the request, then on success clear popups, store
 * parameters for the powerup page and load the effect scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UniLinq;

public class EvolTabCtrl : CardBaseTabCtrl
{
	public	GameObject		EvolFeedCtrlPrefab		;
	public	UITable			evolTable				;
	public	GameObject		evolFeedBelt			;
	public	UILabel			evolLabel				;
	
	/// <summary>
	/// Filled only in Init, from the base card's EvolFeeds, or set to an empty list when no base
	/// card is set; OnClickEvolutionBulk filters and trims this same list.
	/// </summary>
	List<UserCard>			evolutionFeedUserCards	;	// 素材にできるカード一覧
	/// <summary>
	/// Set by OnClickEvolution before its checks, even when a check fails; Evol reads it when the
	/// popup's decide action runs, so it holds the feed from the row clicked last.
	/// </summary>
	private	UserCard		evolFeedUserCard		;
	public	UILabel			coutionLabel			;	// 例）	◆デッキ編成中のオーブは素材としてはずされます。
	public	UISprite		coutionLabelBg			;	// 同 背景
	/// <summary>
	/// Also hidden when no base card is set or the base is at its final step; only the branch with
	/// at least one feed shows it.
	/// </summary>
	public	GameObject		EvolButtons				;	// 進化選択ボタン, ただし進化素材がない場合は非表示にする

	/// <summary>
	/// These hint objects are changed only when Hint.Sample returns a hint for the evolution page;
	/// otherwise they keep their prefab state.
	/// </summary>
	[SerializeField] GameObject _HintRoot = null;
	[SerializeField] UITexture _CharaTexture  = null;
	[SerializeField] UITexture _HintFrame  = null;
	[SerializeField] UILabel _HintText  = null;

	public void Init(SELECT_TYPE selectType, PowerupPage powerupPage, UserCard baseUserCard)
	{
		this.baseUserUnit	= baseUserCard ;
		base.Init( selectType, powerupPage ) ;

		var hint = Hint.Sample(Hint.PAGE.CardEvol);
		if (hint != null)
		{
			_HintRoot.SetActive(true);
			_CharaTexture.mainTexture = ResourceUtil.LoadTexture(hint.MainTexture());
			_HintText.text = hint.Text;
			_HintFrame.mainTexture = ResourceUtil.LoadTexture(hint.FukidashiTexture());
		}

		// A null base gives an empty list, so the Count check below and the bulk query never see
		// null.
		this.evolutionFeedUserCards = ( this.baseUserUnit != null ) ? ((UserCard)this.baseUserUnit).EvolFeeds() : (new List<UserCard>()) ;
		// The selector row is named with a 03 prefix, ahead of the 05 prefix used for feed rows;
		// clicking it calls OnClickSelectBase.
		GameObject g01Go = NGUITools.AddChild( evolTable.gameObject, this.selectCardCtrlPrefab) ;
		g01Go.name = "03_EvolCard" ;
		SelectCardCtrl g01Ctrl = g01Go.GetComponent<SelectCardCtrl>() ;
		g01Ctrl.Init( this.OnClickSelectBase, true, CardBaseTabCtrl.SELECT_TYPE.Evol, this.baseUserUnit ) ;

		if( this.baseUserUnit == null )
		{	// 被進化カードが未設定
			evolFeedBelt.SetActive(false) ;	// 素材カード表示非表示
			EvolButtons.SetActive(false) ;	// 素材選択ボタン表示非表示
		}
		else
		{			
			// When EvolStep equals MaxEvolStep the card cannot evolve, so feed rows and buttons
			// stay hidden even if feeds exist.
			if(((UserCard)this.baseUserUnit).Card.EvolStep == ((UserCard)this.baseUserUnit).Card.MaxEvolStep)
			{	// できない（最終形態だから）
				evolFeedBelt.SetActive(false) ;	// 素材カード表示非表示
				EvolButtons.SetActive(false) ;	// 素材選択ボタン表示非表示
			}
			else
			{
				if( this.evolutionFeedUserCards.Count == 0 )
				{	// 素材が無い場合
					evolFeedBelt.SetActive(false) ;	// 素材カード表示非表示
					EvolButtons.SetActive(false) ;	// 素材選択ボタン表示非表示
					// With no feeds, the caution label moves to a fixed spot and its background is
					// set to height 100 to hold the two-line message.
					Vector2 position = new Vector2( -335.0f, -33.0f ) ;
					coutionLabel.transform.localPosition = position ; 
					coutionLabel.text = "◆進化素材となるオーブがありません。\n◆デッキに設定中のオーブは素材として選択できません。" ;
					coutionLabelBg.GetComponent<UISprite>().height = 100 ; 
				}
				else
				{
					EvolButtons.SetActive(true) ;	// 素材選択ボタン表示

					for( int i = 0; i < this.evolutionFeedUserCards.Count; ++i )
					{	// 素材カードの数だけ
						// Copying the element into a per-iteration local gives each click closure
						// its own card, which the lambda passes to OnClickEvolution.
						UserCard feedUserCard = this.evolutionFeedUserCards[ i ] ;
						GameObject g05Go = NGUITools.AddChild( evolTable.gameObject, this.EvolFeedCtrlPrefab ) ;
						// The index is padded to three digits, so index 7 gives 05_card_007.
						g05Go.name = "05_card_" + string.Format( "{0:000}", i ) ;
						EvolFeedCtrl g05Ctrl = g05Go.GetComponent<EvolFeedCtrl>() ;
						g05Ctrl.Init( feedUserCard, baseUserCard, () => { OnClickEvolution( feedUserCard ) ; } ) ;
					}
				}
			}
		}
		
		// This runs apart from the branches above and only when a base card is set, replacing the
		// label text at the final step.
		if(this.baseUserUnit != null 
		&& ((UserCard)this.baseUserUnit).Card.EvolStep == ((UserCard)this.baseUserUnit).Card.MaxEvolStep)
		{
			evolLabel.text = "最終進化に到達しました。これ以上進化できません。";
		}

		// Reposition runs once, after every row is added, so the table lays them out together.
		this.evolTable.Reposition( ) ;
	}
	
	// ベースカード変更処理
	public override void OnClickSelectBase()
	{
		// Base candidates are StrongestInEvolUserCards filtered from EvolableUserCards.
		List<UserCard> evolableUserCards = UserCard.EvolableUserCards() ;														// 全カード
		List<UserCard> strongestInEvolUserCards = UserCard.StrongestInEvolUserCards( evolableUserCards ) ;						// 進化可能なカード
		List<IUserUnit> selectUserCards = new List<IUserUnit>() ;																// 選択カード
		if(this.baseUserUnit != null)
		{	// すでにベースカードが設定されたいる場合
			// The current base is pre-marked on the grid page only if it is still among the
			// candidates.
			if(strongestInEvolUserCards.Contains((UserCard)this.baseUserUnit))
			{	// ベースカードが[進化可能なオーブ]リストに存在したら
				selectUserCards.Add((UserCard)this.baseUserUnit) ;												// レイヤー表示に追加
			}
		}
		// With no candidates the alert shows and no page opens.
		if(strongestInEvolUserCards.Count == 0)
		{
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("進化できるオーブを所持していません。");				// 進化できるカードが無い場合
			return ;
		}
		Hashtable pageParam = this.CreateCardSelectParam(CardBaseTabCtrl.SELECT_TYPE.Evol) ;									// ベースカード選択テンポラリパラメータ生成
		pageParam.Add("selectUserCards", selectUserCards) ;																		// レイヤー表示ユーザカード
		pageParam.Add("selectableUserCards", strongestInEvolUserCards) ;														// 選択可能ユーザカード
		WhSingletonMonoBehaviour<PageManager>.Instance.Go
		(
			"Prefab/Page/GridEvolCardPage", 
			PageManager.ANIME.SlideLeft, 
			pageParam, 
			PageManager.REFRESH_TYPE.Force, 
			false, 
			true
		);
	}

	// 進化素材を一括選択する処理ー＞ベースカードを最大レベルにするために必要な分だけ、自動で素材カードを選択する処理
	public void OnClickEvolutionBulk()
	{
		// A null baseUserUnit casts to null, which the next check catches.
		UserCard baseCard = (UserCard)this.baseUserUnit;																		// ベースカードの取得
		if(baseCard == null)
		{
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("進化するオーブを選んでください。");
			return ;
		}
		List<UserCard> userCards = User.Me.UserCardsInDeck() ;																	// 自分の所有しているカードの内、デッキに編成されているカードの取得
		// Deck cards are removed by Id, the rest are sorted by EvolStep then Exp ascending, and
		// MaxEvolStep minus EvolStep are kept. For example, max 4, current 1 and five eligible
		// feeds keeps the three lowest-step cards, with ties broken by lowest Exp.
		List<UserCard> feedCards = evolutionFeedUserCards															
									.ExceptBy( userCards, x => x.Id )															// データから、デッキ編成に設定されているカードを除外して...
									.OrderBy( x => x.EvolStep )																	// ・・・進化段階に従って取り出して				-----------
									.ThenBy( x => x.Exp )																		// ・・・その２											|
									.Take( baseCard.Card.MaxEvolStep - baseCard.Card.EvolStep )									// ・・・ユニットの進化上限値-現在の進化値分のリストを作る
									.ToList<UserCard>( ) ;																		// ・・・リストに変換							-----------
		// The deck message shows whenever the filtered list is empty.
		if(feedCards.Count == 0)
		{	// リストにカードが存在しない場合
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("デッキ編成中のオーブを素材とすることはできません。");
			return ;
		}
		// Cost scales with the count: EvolPenny 500 and three feeds need 1500, compared against
		// the Penny held.
		if(baseUserUnit.EvolPenny * feedCards.Count > User.Me.Amount(Item.Types.Penny))
		{
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("所持ギルが足りません。");
			return ;
		}
		Hashtable param	= new Hashtable();																						// テンポラリ生成
		param.Add("evolUserCards", baseUserUnit);																				// ベースのユーザカード設定
		// The closure captures this feedCards list, so the popup's decide runs EvolBulk with
		// exactly the cards priced here.
		param.Add("OnDecide", new System.Action(()=>{ EvolBulk( feedCards ); } ) ) ;
		bool isBulk	= true;
		param.Add("feedCards", isBulk);
		// needPenny is the same product used in the check above.
		param.Add("needPenny", baseUserUnit.EvolPenny*feedCards.Count);
		WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/Powerup/EvolConfirmPopup", param);					// ポップアップ生成
	}
	
	// 素材を選んだら進化させますか？
	public void OnClickEvolution( UserCard userCard )
	{
		this.evolFeedUserCard = userCard ;	// 素材になるカード
		if(this.baseUserUnit == null)
		{
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("進化するオーブを選んでください。");
			return ;
		}
		// Only one feed's cost is checked here, because a single evolution uses one feed.
		if(((UserCard)this.baseUserUnit).EvolPenny > User.Me.Amount(Item.Types.Penny))
		{	// ベースユーザカードの所持金チェック
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("所持ギルが足りません。");
			return ;
		}
		// This checks the deck at click time, not the list built in Init.
		if(User.Me.UserCardsInDeck().Contains(this.evolFeedUserCard))
		{	// 素材がデッキ編成中かのチェック
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("デッキ編成中のオーブを素材とすることはできません。");
			return ;
		}
		
		Hashtable param	= new Hashtable();																						// テンポラリ生成
		param.Add("evolUserCard", baseUserUnit);																				// ベースのユーザカード設定
		System.Action OnDecide = () => Evol() ;																					// このポップアップでYESを選んだらEvol()が実行される
		param.Add("OnDecide", OnDecide);
		WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/Powerup/EvolConfirmPopup", param) ;					// ポップアップ生成
	}

	// 進化API発行
	public void Evol()
	{
		// Skills and the medal count are captured before the request and passed to the effect page
		// parameters after success.
		List<UserCardSkill> userCardSkills	= ((UserCard)this.baseUserUnit).UserCardSkills ;
		int medal							= User.Me.Amount(Item.Types.Medal);

		// 本来ならISuDeck.Evol()で良いがスキルなどの受け渡しがある（2014/08/30 10:55）
		CardsApi.Evol(
			((UserCard)this.baseUserUnit).Id,
			this.evolFeedUserCard.Id,
			(data) =>
			{
				// On success, all popups close, the powerup page parameters are stored, and the
				// effect scene loads with the feed as a one-item list.
				WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyAllPopup();
				Hashtable param = CreateBaseParam();
				WhSingletonMonoBehaviour<DataManager>.Instance.SetBeforeSceneParam("Prefab/Page/PowerupPage", param);	// 進化案内ページ
				Hashtable param02 = CreateEvolEffectParam(userCardSkills, new List<UserCard>(){this.evolFeedUserCard}, medal);
				WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("04_PowerupEffect", "Prefab/Page/PowerupEffectPage", param02, PageManager.REFRESH_TYPE.Force, false, false);
				return null;
			},
			(data, e) => { return null; }
		);
	}
	
	// 一括進化API発行
	private void EvolBulk( List<UserCard> feedCards )
	{
		// Starts the coroutine on this component; the decide closure returns at once.
		this.StartCoroutine(this.EvolBulkImpl( feedCards ) ) ;
	}
	
	// 一括進化処理
	private IEnumerator EvolBulkImpl( List<UserCard> feedCards )
	{
		List<UserCardSkill> userCardSkills	= ((UserCard)this.baseUserUnit).UserCardSkills ;
		int medal							= User.Me.Amount(Item.Types.Medal) ;
		
		// 本来ならISuDeck.Evol()で良いがスキルなどの受け渡しがある（2014/08/30 10:55）
		var c = CardsApi.EvolByFeeds(
			((UserCard)this.baseUserUnit).Id,
			feedCards.Select( x => x.Id ).ToList( ),
			null,
			null
		) ;		
		// Waits for the request; on error the coroutine ends, leaving popups open and the page
		// unchanged.
		yield return c.Wait ;
		if( ApiCommon.HasError( c.Value ) )
		{
			yield break ;
		}
		
		// Same success path as Evol, but the effect parameters get the whole feed list.
		WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyAllPopup();
		Hashtable param = CreateBaseParam();
		WhSingletonMonoBehaviour<DataManager>.Instance.SetBeforeSceneParam("Prefab/Page/PowerupPage", param);									// 進化案内ページ
		Hashtable param02 = CreateEvolEffectParam(userCardSkills, feedCards, medal);
		WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("04_PowerupEffect", "Prefab/Page/PowerupEffectPage", param02, PageManager.REFRESH_TYPE.Force, false, false);
	}
}
