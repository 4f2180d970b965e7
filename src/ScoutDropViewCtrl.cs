/*
 * Plays the scout drop sequence as a per-frame coroutine state machine: hero fall, optional gate
 * stories, a gacha ball whose pickup icon flies into the UI, then the exit animation, ending with
 * the page's GoNext. While the icon tween runs, the loop is parked in wait_state until the tween's
 * callback moves it on, so the coroutine and the callbacks share m_State. Init must run before
 * Enter or Exit, since both use the 3D object it creates.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections;
using System.Collections.Generic;

public class ScoutDropViewCtrl : MonoBehaviour
{
	public enum StateType
	{
		wait_state = 0,
		start_state,
		tutorial_state,
		item_framein_state,
		item_frameout_state,
		frameout_state,
		end_state,
	}

	/// <summary>
	/// Read by mainLoop once per pass and written by the loop itself, StartMainLoop, ItemGet and
	/// the tween callback.
	/// </summary>
	private StateType m_State = StateType.wait_state;

	/// <summary>
	/// Keeps mainLoop running; it is cleared by end_state or Exit and checked after each pass's
	/// frame yield.
	/// </summary>
	private bool m_Loop = false;

	private GameObject m_UIItem = null;
	private GameObject m_3DGameObj = null;

	private GameObject m_GetItemObj = null; // Get.png が載っている小さい矩形

	private Dictionary<string, GameObject> m_UIObjectDict = new Dictionary<string, GameObject>();
	private Dictionary<string, GameObject> m_3DObjectDict = new Dictionary<string, GameObject>();


	private ScoutDropView3D m_3D = null;
	private ScoutDropViewUI m_UI = null;

	private ScoutPage m_page = null;

	void Start ()
	{
	}

	void Update () {
	}

	#region Selection
	/// <summary>
	/// Prefabs are looked up by the names the page holds; the created 3D view and this object stay
	/// inactive until Enter.
	/// </summary>
	public void Init(Dictionary<string, GameObject> go3ds, Dictionary<string, GameObject> goUis, GameObject scoutPage)
	{
		m_3DObjectDict = go3ds;
		m_UIObjectDict = goUis;

		m_page = scoutPage.GetComponent<ScoutPage>();

		// マイページへの派生対応などは見当たらなかったので、とりあえず生成时に突っ込む方式に変更。

		// 3차원 공간의 생성
		m_3DGameObj = (GameObject)Instantiate(go3ds[m_page.m_PfbNameDropView]);
		m_3DGameObj.name = "ScoutDropView3D";
		m_3DGameObj.transform.localPosition = Vector3.zero;
		m_3DGameObj.transform.localScale = Vector3.one;
		m_3D = m_3DGameObj.GetComponent<ScoutDropView3D>();

		m_3DGameObj.SetActive( false );
		Debug.Log("ScoutDropViewCtrl.Init Finish!");
		gameObject.SetActive( false );
	}
	public void Enter()
	{
		gameObject.SetActive( true );

		m_3DGameObj.SetActive( true );

		StartMainLoop();
	}
	/// <summary>
	/// Forces the loop into the item frame-in step on its next pass, whatever step it was in.
	/// </summary>
	public void ItemGet()
	{
		m_State = StateType.item_framein_state;
	}
	public void Exit()
	{
		m_Loop = false;
		m_3DGameObj.SetActive( false );
		StopCoroutine( "MainLoop" );

		gameObject.SetActive( false );
	}
	#endregion

	#region Callback
	/// <summary>
	/// Given to HOTween as the move tween's completion handler; this is what releases the loop from
	/// wait_state.
	/// </summary>
	private void OnCompleteGetObjectMove()
	{
		m_State = StateType.item_frameout_state;
	}
	#endregion

	#region MainLoop
	private void StartMainLoop()
	{
		// The coroutine runs up to its first yield before the state below is set, so on a fresh
		// instance its first pass sees wait_state and the fall starts one frame later.
		StartCoroutine( mainLoop() );

		// ここからスタート
		m_State = StateType.start_state;
	}

	private IEnumerator mainLoop()
	{
		m_Loop = true;
		while( m_Loop )
		{
			switch( m_State )
			{
			case StateType.wait_state:
				// 待ち状態なので何もしません
				break;

			case StateType.start_state:
				m_3D.HeroAnimator.Play( ScoutDropView3D.ANIME_HERO_FALL_ENTER );
				m_3D.DropViewAnimator.Play( ScoutDropView3D.ANIME_DROPVIEW_FALL_ENTER );

				// ヒーローのギューン落下が終わるまでに背景出しておく
				yield return new WaitForSeconds( m_3D.FallEnterDuration );

				// ここはチュートリアル出すかどうかの分岐
				if (m_page.ScDataBridge.IsNeedGateStories())
				{
					m_State = StateType.tutorial_state;
				}
				else
				{
					m_State = StateType.item_framein_state;
				}
				break;

			//　チュートリアル。
			case StateType.tutorial_state:
				// Stories play only when the list is non-null and non-empty; in every case the
				// loop goes on to item frame-in.
				if (m_page.ScDataBridge.IsNeedGateStories())
				{
					List<Story> storyList = m_page.ScDataBridge.GetGateStories();

					if (null != storyList)
					{
						if (0 < storyList.Count)
						{
							yield return WhSingletonMonoBehaviour<StoryManager>.Instance.StartStories (storyList.ToArray());
						}
					}
				}
				m_State = StateType.item_framein_state;
				break;

			// ガチャボールがポップアップから破裂して散っていくまで
			case StateType.item_framein_state:

				// ピックアップされているモノがが無い場合はスルーで進める
				if( m_page.ScDataBridge.PickUpItemId == null && m_page.ScDataBridge.PickUpStamina == null )
				{
					yield return new WaitForSeconds(1f);
					m_State = StateType.frameout_state;
					// This break leaves only the switch, so the frame yield at the end of the pass
					// still runs.
					break;
				}
				GameObject ball = (GameObject)Instantiate(m_3DObjectDict[m_page.m_PfbNameScoutFallItem]);
				ball.transform.parent = m_3D.ItemCreatePoint;
				ball.transform.localPosition = Vector3.zero;
				ball.transform.localScale = Vector3.one;
				// Tilts the ball by a random Z angle between -25 and 25 degrees.
				ball.transform.SetLocalEulerAngleZ(Random.Range(-25f,25f));

				yield return new WaitForSeconds( m_3D.ItemPopToBurstDuration );

				// The moving part's world position after the burst is projected through the 3D
				// camera into NGUI space, so the UI icon appears where the ball burst.
				Vector3 targetStartWorldPos = ball.GetComponent<ScoutFallItem>().MoveObject.transform.position;
				Vector3 targetStartNguiPos = WhCommon.DetectNguiPositionFromWorldPosition(m_3D.Camera3D, targetStartWorldPos);
				// Zero local position under the page, so the icon flies to the page's origin.
				Vector3 targetEndNguiPos = Vector3.zero;

				// スタミナが指定されている場合はスタミナ用のスプライトを生成する
				if( m_page.ScDataBridge.PickUpStamina != null )
				{
					m_GetItemObj = (GameObject)Instantiate(m_UIObjectDict[m_page.m_PfbNameGetSP]);
				}
				// アイテム指定されているばあいはアイテムテキスチャを読み込む様に変更する
				else
				{
					// ここからマスタデータを参照して画像を貼る
					m_GetItemObj = (GameObject)Instantiate(m_UIObjectDict[m_page.m_PfbNameGetItem]);

					UITexture iconTex = m_GetItemObj.GetComponent<ScoutGetItem>().IconUITexture;

					Item data = Item.Find( m_page.ScDataBridge.PickUpItemId );
					// Get.png が読み込まれて、子に展開された後で呼びます。
					yield return StartCoroutine( WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(data, ICON_PING_TYPE.Small, iconTex, -1, -1) );
				}

				m_GetItemObj.transform.parent = m_page.transform;
				m_GetItemObj.transform.localPosition = targetStartNguiPos;
				m_GetItemObj.transform.localScale = Vector3.one;

				// HOTween
				TweenParms param = new TweenParms();
				param.Prop("localPosition", targetEndNguiPos);
				param.Ease( EaseType.EaseOutCirc );
				param.OnComplete(OnCompleteGetObjectMove);
				// Moves the icon from the burst point to the page origin over
				// IconPopToMoveEndDuration.
				HOTween.To(m_GetItemObj.transform, m_3D.IconPopToMoveEndDuration, param);

				// 受け取りのアイテム枠の移動が終わるまで待つ
				m_State = StateType.wait_state;
				break;

			// 受け取りのアイテム枠が動いた後、しばらく観測時間を取る
			case StateType.item_frameout_state:
				yield return new WaitForSeconds( m_3D.IconStayDuration );

				// 数字も、st_scoutの収束速度で変わるので、コントロールに変更
				m_GetItemObj.GetComponent<Animator>().enabled = true;
				m_GetItemObj.GetComponent<Animator>().Play( ScoutGetItem.ANIME_ITEM_START );

				yield return new WaitForSeconds( m_3D.IconMeltDuration );

				// ここで画面外に出して終わる
				m_State = StateType.frameout_state;
				break;

			// 画面外にビューを出ていくフェイズ
			case StateType.frameout_state:
				// Both animators leave through their IsExit parameter; the wait below covers the
				// exit length.
				m_3D.DropViewAnimator.SetBool("IsExit", true);
				m_3D.HeroAnimator.SetBool("IsExit", true);

				yield return new WaitForSeconds( m_3D.ExitStartToEndDuration );
				m_State = StateType.end_state;
				break;

			// 次へ
			case StateType.end_state:
				// The while check after this pass's frame yield ends the loop, and GoNext then
				// hands control back to the page.
				m_Loop = false;
				break;
			}
			yield return null;
		}

		m_page.GoNext();
	}
	#endregion
}
