/*
 * Builds the skill inheritance tab. Init lays out a base-card selector, then a feed-card selector
 * once a base is set, then one skill row per skill the base can inherit from the chosen feed, and
 * shows the held ring count throughout. The selectors open grid pages with the current choice
 * pre-marked. Picking a skill runs ring, selection and money checks and opens InheritConfirmPopup,
 * whose decide action calls Inherit. Inherit sends the base card Id and skill Id; on success it
 * clears popups, stores parameters for the powerup page and opens the effect scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InheritTabCtrl : CardBaseTabCtrl
{
	[SerializeField] UITable				inheritTable		= null ;		// 下層レイヤにアロケートされるもの
	[SerializeField] GameObject 			listItemSkillCtrlPrefab		;	// スキルアイテム
	[SerializeField] GameObject 			inheritFeedBelt				;	// 素材にするカードベルト
	[SerializeField] GameObject 			inheritSkillBelt			;	// 継承するスキルベルト
	[SerializeField] UILabel				inheritItemNumLabel			;	// 所有アイテム数
	[SerializeField] UILabel				InheritItemName				;	// 継承の儀指輪の名称
	[SerializeField] UITexture				inheritItemTexture			;	// 継承の儀指輪のテクスチャ

	/// <summary>
	/// Cached by InheritUserItem after the first non-null lookup; a null result is looked up again
	/// on each access.
	/// </summary>
	UserItem				_InheritItem = null		;			// インヘリットユーザアイテム
	UserCard				inheritFeedUserCard		;			// スキルを継承するために削除するカード
	/// <summary>
	/// Set by OnClickInherit before its checks; Inherit reads it when the popup's decide action
	/// runs.
	/// </summary>
	UserCardSkill			inheritUserCardSkill	;			// 継承するスキル

	[SerializeField] GameObject		_HintRoot;
	[SerializeField] UITexture _CharaTexture;
	[SerializeField] UITexture _HintFrame;
	[SerializeField] UILabel _HintText;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name='selectType'>Select type.</param>
	/// <param name='powerupPage'>Powerup page.</param>
	/// <param name='baseUserCard'>Base user card.</param>
	/// <param name='feedUserCard'>Feed user card.</param>
	public void Init(SELECT_TYPE selectType, PowerupPage powerupPage, UserCard baseUserCard, UserCard feedUserCard)
	{
		this.baseUserUnit = baseUserCard;
		this.inheritFeedUserCard = feedUserCard;
		base.Init(selectType, powerupPage);


		// The hint objects are changed only when a hint for the inherit page exists.
		var hint = Hint.Sample(Hint.PAGE.CardInherit);
		if (hint != null)
		{
			_HintRoot.SetActive(true);
			_CharaTexture.mainTexture = ResourceUtil.LoadTexture(hint.MainTexture());
			_HintText.text = hint.Text;
			_HintFrame.mainTexture = ResourceUtil.LoadTexture(hint.FukidashiTexture());
		}

		// 継承の儀指輪
		Item ringItem = Item.Find(351) ;
		// Shows 0 when no ring is held, followed by the item's unit text.
		inheritItemNumLabel.text = (InheritUserItem != null ? InheritUserItem.Amount : 0).ToString() + ringItem.Unit;
		InheritItemName.text = ringItem.Label;
		StartCoroutine( WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture( ringItem, ICON_PING_TYPE.LargeNoFrame, inheritItemTexture ) );
		
		// The base selector is added even with no base, so the tab always offers a way to pick
		// one.
		GameObject selectCard = NGUITools.AddChild(inheritTable.gameObject, this.selectCardCtrlPrefab);
		selectCard.name = "03_InheritCard";
		SelectCardCtrl selectCardCtrl = selectCard.GetComponent<SelectCardCtrl>();
		selectCardCtrl.Init(this.OnClickSelectBase, true, CardBaseTabCtrl.SELECT_TYPE.Inherit, this.baseUserUnit);
		
		// 被継承カードが選択されていない場合
		if(this.baseUserUnit == null)
		{
			// 素材カードと継承スキルベルトを非表示（選択肢で表示非表示を切り替える）
			inheritSkillBelt.SetActive(false);
			// Without a base, only the base selector remains; the early return skips the feed
			// selector and skill rows, so Reposition must run before it.
			inheritFeedBelt.SetActive(false);
			// 入れ物の位置修正
			inheritTable.Reposition();
			return ;
		}
		// 素材カードを選択するボタン
		GameObject selectFeedCard = NGUITools.AddChild(inheritTable.gameObject, selectCardCtrlPrefab) ;
		// The 05 prefix places this between the 03 base selector and the 07 skill rows.
		selectFeedCard.name = "05_InheritFeedCard" ;
		SelectCardCtrl selectFeedCardCtrl = selectFeedCard.GetComponent<SelectCardCtrl>() ;
		selectFeedCardCtrl.Init(this.OpenInheritFeedCardSelect, false, CardBaseTabCtrl.SELECT_TYPE.InheritFeed, this.inheritFeedUserCard) ;
		// 素材カードが選択されていない場合
		if(this.inheritFeedUserCard == null)
		{
			// 入れ物の位置修正
			inheritTable.Reposition();
			// With no feed chosen, no skill rows are built, because the inheritable skills depend
			// on the feed.
			return ;
		}

		// The list comes from the base card with the chosen feed, so changing either card changes
		// the rows.
		List<UserCardSkill> skills = ((UserCard)this.baseUserUnit).InheritableSkillsByFeedUserCard( this.inheritFeedUserCard ) ;													// 継承可能なスキルリスト
		for( int i = 0; i < skills.Count; ++i )																									// 継承可能なスキルの数だけ
		{
			UserCardSkill userCardSkill = skills[ i ] ;
			GameObject listItemSkill = NGUITools.AddChild( inheritTable.gameObject, listItemSkillCtrlPrefab ) ;									// スキルを子に追加する
			// The index is padded to two digits, so index 3 gives 07_skill_03.
			listItemSkill.name = "07_skill_" + string.Format( "{0:00}", i ) ;
			// Each closure captures its own userCardSkill local; the skill argument passed in by
			// the row is ignored.
			listItemSkill.GetComponent<ListItemSkillCtrl>().Init( userCardSkill.Skill, null, ListItemSkillCtrl.BUTTON_TYPE.SelectInheritSkill, (_skill) => { OnClickInherit( userCardSkill ) ; }, null, (UserCard)this.baseUserUnit, null ) ;
		}
		// 入れ物の位置修正
		this.inheritTable.Reposition();
	}
	
	/// <summary>
	/// Lazily finds the user's ring item and caches it once found.
	/// </summary>
	private UserItem InheritUserItem
	{
		get
		{
			if(this._InheritItem == null)
			{
				this._InheritItem = UserItem.FindInheritItem();
			}
			return this._InheritItem;
		}
	}
	
	/// <summary>
	/// 被継承ユーザカードのボタンが押された時の処理
	/// </summary>
	public override void OnClickSelectBase()
	{
		// 継承の指輪チェック
		if(this.InheritUserItem == null || this.InheritUserItem.Amount <= 0 )
		{
			// The ring check comes first, so without a ring the base cannot even be chosen.
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("継承の指輪がありません。");
			return ;
		}
		
		List<IUserUnit> selectUserCards = new List<IUserUnit>();
		if(this.baseUserUnit != null)
		{
			// Pre-marks the current base on the grid page.
			selectUserCards.Add((UserCard)this.baseUserUnit);
		}
		List<UserCard> feedableUserCards = UserCard.InheritableUserCards() ;	// 被継承カード取得
		if(feedableUserCards.Count == 0)
		{
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("選択できるユニットがありません。");
			return ;
		}
		Hashtable pageParam = this.CreateCardSelectParam(CardBaseTabCtrl.SELECT_TYPE.Inherit);
		pageParam.Add("selectUserCards", selectUserCards);
		pageParam.Add("selectableUserCards", feedableUserCards);
		// The ring is passed under userItem here, while the feed page below gets it under items.
		pageParam.Add("userItem", this.InheritUserItem);
		WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/GridInheritCardPage", PageManager.ANIME.SlideLeft, pageParam, PageManager.REFRESH_TYPE.Force, false, true);
	}
	
	/// <summary>
	/// 素材カードのボタンが押された時の処理
	/// </summary>
	public void OpenInheritFeedCardSelect()
	{
		// 被継承カードが未選択の場合
		if(this.baseUserUnit == null)
		{
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("継承されるオーブを選んでください。");
			return ;
		}
		// 素材カード用リストの取得
		List<IUserUnit> selectUserCards = new List<IUserUnit>();
		if(this.inheritFeedUserCard != null)
		{
			selectUserCards.Add(this.inheritFeedUserCard);
		}
		// 継承スキルの素材になるカード
		List<UserCard> feedableUserCards = ((UserCard)this.baseUserUnit).InheritFeeds();
		// スキルを継承するために削除するカードのチェック
		if(feedableUserCards.Count == 0)
		{
			// Shows this alert and opens no page when the base has no feed candidates.
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("選択できるユニットがありません。");
			return ;
		}
		// テンポラリ生成
		Hashtable pageParam = this.CreateCardSelectParam(CardBaseTabCtrl.SELECT_TYPE.InheritFeed);
		// The feed page also receives the base card, under userCard.
		pageParam.Add("userCard", this.baseUserUnit);
		pageParam.Add("selectUserCards", selectUserCards);
		pageParam.Add("selectableUserCards", feedableUserCards);
		pageParam.Add("items", this.InheritUserItem);
		WhSingletonMonoBehaviour<PageManager>.Instance.Go( "Prefab/Page/GridInheritFeedPage", PageManager.ANIME.SlideLeft, pageParam, PageManager.REFRESH_TYPE.Force, false, true );
	}
	
	/// <summary>
	/// スキル継承ボタンが押された時の処理
	/// </summary>
	/// <param name="userCardSkill">User card skill.</param>
	public void OnClickInherit( UserCardSkill userCardSkill )
	{
		// Stored before the checks, so a failed check still changes the skill that Inherit would
		// use.
		this.inheritUserCardSkill = userCardSkill;
		// InheritUserItem is null-checked here, as in OnClickSelectBase.
		if(this.InheritUserItem == null || this.InheritUserItem.Amount <= 0)
		{	// 所持数チェック（継承の指輪）
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("継承の指輪がありません。");
			return ;
		}
		if(this.baseUserUnit == null)                                                                                 
		{	// 継承されるカードの選択
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("継承されるオーブを選んでください。");
			return ;
		}
		if(userCardSkill == null)
		{	// スキルを選択されていない状態
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("継承するスキルを選んでください。");
			return ;
		}
		// The cost is the base card's InheritPenny for one inheritance.
		if(((UserCard)this.baseUserUnit).InheritPenny > User.Me.Amount(Item.Types.Penny))
		{	// 所持ギルの確認ー＞ギルが足りない場合、メッセージを表示
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("所持ギルが足りません。");
			return ;
		}
		
		Hashtable param	= new Hashtable();
		// The keys match those that InheritConfirmPopup.Init reads.
		param.Add("inheritUserCard", this.baseUserUnit);
		param.Add("inheritedUserCardSkill", this.inheritUserCardSkill);
		param.Add("userItem", this.InheritUserItem);
		System.Action OnDecide = () => Inherit();																				// このポップアップでYESを選んだらInherit()が実行される
		param.Add("OnDecide", OnDecide);
		WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/Powerup/InheritConfirmPopup", param);				// ポップアップ生成		
	}
	
	/// <summary>
	/// 継承API発行処理
	/// </summary>
	public void Inherit()
	{
		// 継承の指輪
		var item = InheritUserItem.Item;
		// 継承するスキル
		var skill = inheritUserCardSkill.Skill;
		// The ring item and skill read just above are captured for the effect parameters; the
		// failure callback does nothing, so popups stay open.
		CardsApi.Inherit(
			((UserCard)this.baseUserUnit).Id,
			this.inheritUserCardSkill.Id,
			(data) =>
			{
				// On success, clears popups, stores the powerup page parameters, then switches to
				// the effect scene.
				WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyAllPopup() ;													// 表示中のポップアップを全て削除
				Hashtable param = CreateBaseParam() ;																				// テンポラリ（ゴシップ）用意
				WhSingletonMonoBehaviour<DataManager>.Instance.SetBeforeSceneParam("Prefab/Page/PowerupPage", param) ;				// 継承が終わった後、飛ぶシーンを決定し、パラメータをゴシップする
				Hashtable param02 = CreateInheritEffectParam(item, skill);															// エフェクトページ用パラメータ
				WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("04_PowerupEffect", "Prefab/Page/PowerupEffectPage", param02, PageManager.REFRESH_TYPE.Force, false, false);	// エフェクトページへ推移する
				return null;
			},
			(data, e) => { return null; }
		) ;
	}
	
	/// <summary>
	/// スキル辞典ボタンが押された時の処理
	/// </summary>
	public void OnClickSkillDictionary()
	{
		// Opens the skill dictionary page with no parameters.
		WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/DictionarySkillPage", PageManager.ANIME.Black, null, PageManager.REFRESH_TYPE.Force, false, true);
	}
}
