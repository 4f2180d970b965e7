/*
 * Loads the first page of a guild's battle history before the page is shown, then builds one
 * result row per entry and sizes the background to fit them. BeforeInit stores the API response in
 * param under "ParamKeyBeforeInitValue", and Init reads it back from that key after the base
 * setup, so BeforeInit must have succeeded before Init runs. The two click handlers either open a
 * detail popup for one entry or go back to the guild page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// -----
/// 血盟バトル結果詳細 メインページ
/// -----
public class GuildBattleHistoryPage : GuildBasePage
{
	// 初回取得数
	private const int HISTORY_COUNT = 10;
	// 背景余白
	private const int RESULT_MARGIN = 10;
	// 表の見出し
	private const int TABLE_HEAD_MARGIN = 73;

	private bool initialized = false;

	[SerializeField] private UITable BattleHistoryTable;
	[SerializeField] private GameObject BattleResultItemCtrlPrefab;
	[SerializeField] private UITable HistoryTable;
	[SerializeField] private GameObject NoHistoryLabel;
	[SerializeField] private UISprite HistoryGridBG;
	[SerializeField] private int BgHeight;

	/// -----
	/// リクエスト前処理
	/// -----
	public override IEnumerator BeforeInit( Hashtable param )
	{
		// The cast needs param to hold a boxed int under "guildId"; a missing or non-int value
		// throws.
		int guildId = ( int )param["guildId"];
		// ギルド対戦履歴一覧のリクエストクエリ作成処理
		var coroutine = MyGuildsApi.Histories( 1, guildId, HISTORY_COUNT );
		// Suspends until the request finishes, so Value is read only once the response is in.
		yield return coroutine.Wait;
		var returnData = coroutine.Value as Data;
		// エラーチェック　　
		if( ApiCommon.HasError( returnData ) ) {
			// Yielding false reports failure to the caller, and nothing is stored for Init to
			// read.
			yield return ( false );
		} else {
			// データベースを上書き
			param[ "ParamKeyBeforeInitValue" ] = returnData;
			yield return ( true );
		}
	}
	
	/// -----
	/// データベース取得完了後の更新処理
	/// -----
	public override IEnumerator Init( Hashtable param = null )
	{
		// 基底クラスのpublic virtual IEnumerator Init( Hashtable param )を継続して実行
		yield return StartCoroutine( base.Init( param ));
		Data data = ( Data )param[ "ParamKeyBeforeInitValue" ];
		Pager<GuildBattleHistory> histories = data[ "histories" ].As<Pager<GuildBattleHistory>>();
		// 各ボックスを表示。
		this.dispView( histories );
	}
	
	/// -----
	/// 表示処理
	///   param GBHs: 履歴一覧
	/// -----
	private void dispView( Pager<GuildBattleHistory> GBHs )
	{
		int count = GBHs.List.Count;
		// 結果を一つ一つ表示する
		for( int i = 0; i < count; i++ ) {
			GuildBattleHistory GBH = GBHs.List[ i ];
			GameObject resultGo = NGUITools.AddChild( HistoryTable.gameObject, BattleResultItemCtrlPrefab );
			var brCtrl = resultGo.GetComponent<BattleResultItemCtrl>();
			brCtrl.Init( GBH, BattleResultItemCtrl.TYPE.HistoryList );
			resultGo.name = string.Format( "21BattleResultItemCtrl_{0:000}", i );
			// BgHeight starts from its inspector value and grows by each row's background height
			// plus RESULT_MARGIN; with a start of 0 and two rows of height 100 it becomes 220, and
			// the background below becomes 73 + 220 = 293.
			BgHeight = BgHeight + resultGo.GetComponent<BattleResultItemCtrl>().BG.GetComponent<UISprite>().height + RESULT_MARGIN;
		}
		// 履歴が存在しないときは、履歴が存在しない旨を表示する
		NoHistoryLabel.SetActive( count == 0 );
		// 背景の高さを変更する
		// 対戦成績ゼロの時は高さが足らないので固定値を入れる
		if( count > 0 ) {
			HistoryGridBG.height = TABLE_HEAD_MARGIN + BgHeight;
		} else {
			HistoryGridBG.height = 300;
		}
		// Both tables are repositioned only after every row has been added, so the layout includes
		// the new children.
		HistoryTable.Reposition();
		BattleHistoryTable.Reposition();
	}
	
	/// -----
	/// クリック処理
	///   対戦結果詳細ボタン処理
	/// 
	///   TLばとるちぇっく移植
	/// 
	///   param GBH: クリック要素
	/// -----
	public void OnClickDetailButton( GuildBattleHistory GBH )
	{
		// The clicked entry reaches the popup prefab only through this table.
		Hashtable argHash = new Hashtable();
		// 重要度: 高
		// ギルド対戦情報を渡す
		argHash.Add( "GuildBattleHistory", GBH );
		// 対戦結果詳細ポップアップを開く。
		WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup( "Prefab/GuildBattlePrepare/BattleResultDetailPopup", argHash );
	}
	
	/// -----
	/// クリック処理
	///   血盟バトルTOPボタン処理
	/// 
	///   TLばとるちぇっく移植
	/// -----
	public void OnClickGuildBattleTopButton()
	{
		// 血盟トップページを開く
		WhSingletonMonoBehaviour<PageManager>.Instance.Go(
			"Prefab/Page/GuildPage", PageManager.ANIME.Black, null,
			PageManager.REFRESH_TYPE.Force, false, true
		);
	}	
}
