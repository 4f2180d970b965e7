/*
 * Builds a row of five PagerButtonCtrl instances under a child named "Grid". Init numbers them
 * with consecutive pages and hides the surplus, while InitToLimit shows only a first and a last
 * page as a jump row. Both highlight the showing page and shift the grid so the visible buttons
 * sit centered.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ページャーの最大5ページ分のボタンを管理するクラス
/// </summary>
public class PagerButtonsCtrl : MonoBehaviour {

    private const int PAGER_BUTTON_NUM = 5;

    [SerializeField]
    private GameObject pagerButtonCtrlPrefab;

    private UIGrid _grid;

    private List<PagerButtonCtrl> buttons = new List<PagerButtonCtrl>();

	private UIGrid Grid
	{
		get { return _grid ?? (_grid = transform.Find("Grid").GetComponent<UIGrid>()); }
	}


    public void Init(int fromPage, int pageSize, int showingPage, Action<int> callback)
    {
        int page = fromPage;

        // Each call appends five new buttons to the list, whereas InitToLimit creates buttons only
        // when the list is empty.
        for (var i = 0; i < PAGER_BUTTON_NUM; i++)
        {   
            
			var go = NGUITools.AddChild(Grid.gameObject, this.pagerButtonCtrlPrefab);
			go.name = i + "_button";
			var button = go.GetComponent<PagerButtonCtrl>();
            buttons.Add(button);

            // For example, Init(6, 3, 7, cb) shows pages 6, 7 and 8 with 7 highlighted and hides
            // the last two buttons.
            if (page < fromPage + pageSize)
            {
                button.Show(page, page == showingPage, callback);
            }
            else
            {
                button.Hide();
            }
            page++;
        }
        UpdateButtons(showingPage);

        RepositionGrid(pageSize);
    }

    /// <summary>
    /// 表示ページの範囲を、fromPageとtoPageの間に制限して表示する
    /// </summary>
    public void InitToLimit(int fromPage, int toPage, int showingPage, Action<int> callback)
    {

        if (fromPage == toPage)
        {
            // Equal bounds become a single-button row; this path returns before showingPage is
            // highlighted.
            Init(fromPage, 1, 0, callback);
            return;
        }

	    if (!buttons.Any())
	    {
		    for (var i = 0; i < PAGER_BUTTON_NUM; i++)
		    {   
			    
			    var go = NGUITools.AddChild(Grid.gameObject, this.pagerButtonCtrlPrefab);
			    go.name = i + "_button";
			    var button = go.GetComponent<PagerButtonCtrl>();
			    buttons.Add(button);
		    }
	    }

        buttons[0].Show(fromPage, false, callback);
        buttons[1].Hide();
        buttons[2].Show(toPage, false, callback);
        buttons[3].Hide();
        buttons[4].Hide();

        UpdateButtons(showingPage);

        RepositionGrid(PAGER_BUTTON_NUM - 2);
    }
    
    private void RepositionGrid(int buttonCount)
    {
        Grid.Reposition();
        // Shifts 50 units per missing button: 5 buttons give -200, 3 give -100 and 1 gives 0.
        Grid.transform.SetLocalX(-200 + 50 * (5 - buttonCount));
    }

    public void UpdateButtons(int page)
    {
        foreach (var button in buttons)
        {
            if (button.gameObject.activeSelf)
            {
                button.ShowSprite(page == button.page);
            }
        }
    }

    public void SetButtonsEnabled(bool isEnalbed)
    {
        foreach (var button in buttons)
        {
            button.SetButtonEnabled(isEnalbed);
        }
    }
    
}
