/*
 * Drives the scout touchdown step. Init clones the 3D view prefab picked by the page's touchdown
 * name, parents the UI object under the page and leaves everything inactive; Init must run before
 * Enter. Enter activates the views and starts a coroutine that restarts the hero, plays the hero
 * and camera animations, waits the configured time and then tells the page to go on. Exit stops
 * the loop early and hides everything.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ScoutTouchDownViewCtrl : MonoBehaviour 
{
    public enum TouchDownStateType
    { 
        wait_state = 0,
        start_state,
        end_state,
    }

    private TouchDownStateType m_State;

    //ループのＯＦＦスイッチ
    private bool m_Loop;

    //ＵＩのゲームオブジェクト
    private GameObject m_UIGameObj;

    //３ＤのＧａｍｅＯｂｊｅｃｔ
    private GameObject m_3DGameObj;
    //３Ｄのコントロールスクリプト
    private ScoutTouchDownView3D m_3D;

    //ＵＩのスクリプト
    private ScoutTouchDownViewUI m_UI;

    //ページスクリプト
    private ScoutPage m_page;

	void Start () 
    {
		
	}
	
	void Update () 
    {
		
	}

    public void Init(Dictionary<string, GameObject> go3ds, GameObject goUi, GameObject scoutPage)
    {
        //ページスクリプト取得

        this.m_page = scoutPage.GetComponent<ScoutPage>();

        //３Ｄビューをロードしてコンポーネント類を取得
        this.m_3DGameObj = (GameObject)GameObject.Instantiate(go3ds[this.m_page.m_PfbNameTouchdownView]);
        this.m_3DGameObj.name = "ScoutTouchdownView3D";
        this.m_3DGameObj.transform.localPosition = Vector3.zero;
        this.m_3DGameObj.transform.localScale = Vector3.one;
        this.m_3D = m_3DGameObj.GetComponent<ScoutTouchDownView3D>();
        this.m_3DGameObj.SetActive(false);

        //UIビューをロードしてコンポーネント類を取得
        if (goUi != null)
        {
            this.m_UIGameObj = goUi;
            this.m_UIGameObj.name = "ScoutTouchdownViewUI";
            // Only the UI object is parented under the page, not the 3D clone; a null goUi leaves
            // m_UI unset.
            this.m_UIGameObj.transform.parent = this.m_page.transform;
            this.m_UIGameObj.transform.localPosition = Vector3.zero;
            this.m_UIGameObj.transform.localScale = Vector3.one;
            this.m_UI = m_UIGameObj.GetComponent<ScoutTouchDownViewUI>();
            this.m_UIGameObj.SetActive(false);
        }

        //自分を消しておく
        this.gameObject.SetActive(false);
    }

    //エンター＝タッチダウンビュー開始
    public void Enter()
    {
        this.gameObject.SetActive(true);
        this.m_3DGameObj.SetActive(true);


        this.StartMainLoop();
    }

    //エグジット＝タッチダウンビュー終了
    public void Exit()
    {
        this.m_Loop = false;
        // Setting m_Loop to false ends the loop at its next check, and deactivating this object
        // below halts its running coroutines in Unity.
        this.StopCoroutine("MainLoop");

        this.m_3DGameObj.SetActive(false);

        this.gameObject.SetActive(false);
    }

    private void StartMainLoop()
    {
        this.StartCoroutine(MainLoop());


        // StartCoroutine runs MainLoop up to its first yield before the state is set here, so that
        // first pass still sees the earlier state; start_state applies from the next frame.
        m_State = TouchDownStateType.start_state;
    }

    private IEnumerator MainLoop()
    {
        this.m_Loop = true;
        while (this.m_Loop)
        {
            switch (this.m_State)
            {
                case TouchDownStateType.wait_state:
                    {

                    }
                    break;
                case TouchDownStateType.start_state:
                    {
                        //アクティブを切りかえてヒーローを待機モーションからスタートさせる
                        this.m_3D.HeroGO.SetActive(false);
                        yield return null;
                        this.m_3D.HeroGO.SetActive(true);
                        yield return null;

                        //アニメーション開始
                        this.m_3D.StartAnimation();
                        //カメラアニメーション開始
                        this.m_3D.StartCameraAnimation();

                        //設定時間後に終了する
                        yield return new WaitForSeconds(this.m_3D.AnimationDuration);

                        // After the wait the state moves to end_state, whose pass clears m_Loop;
                        // the while check then exits on the following frame.
                        this.m_State = TouchDownStateType.end_state;

                    }
                    break;
                case TouchDownStateType.end_state:
                    {
                        this.m_Loop = false;
                    }
                    break;
                default:
                    break;
            }
            // Each pass yields one frame, so the state is polled once per frame.
            yield return null;
        }


        //ページ制御に次へどうぞを送る。
        this.m_page.GoNext();
    }
}
