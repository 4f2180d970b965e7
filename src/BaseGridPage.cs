/*
 * Base for pages that pick units from a grid. Awake adds a GridSelectCtrl under Root and hooks its
 * decide and cancel events. Init reads the candidates, the current selection and an optional item
 * from the parameter table, starts the grid with the subclass's SortType and SelectableCount, and
 * refreshes the labels. Deciding goes back with the same table, whose "selectUserCards" entry now
 * holds the grid's selection; cancelling goes back without parameters.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public abstract class BaseGridPage : BasePage {

    protected GridSelectCtrl gridSelectCtrl ;
    protected UserItem userItem;
    /// <summary>
    /// Kept from Init so Back writes the selection into the table the caller passed; Back therefore
    /// requires that Init received a table.
    /// </summary>
    protected Hashtable param;

    protected abstract SortPopup.SORT_TYPE SortType { get; }

    /// <summary>
    /// Awake runs when the page is instantiated, before Init, so gridSelectCtrl is ready there.
    /// </summary>
    private void Awake() {
        GameObject gsco = NGUITools.AddChild( Root, ResourceUtil.LoadPrefab( "Prefab/Card/GridSelectCtrl" ) );
        gsco.name = "gridSelectCtrl";
        gridSelectCtrl = gsco.GetComponent<GridSelectCtrl>();
        gridSelectCtrl.onClickCancel += OnClickCancel;
        gridSelectCtrl.onClickDecide += OnClickDecide;

    }

    public override IEnumerator Init( Hashtable param = null ) {
        yield return StartCoroutine( base.Init( param ) );

        List<IUserUnit> unitList = new List<IUserUnit>();


        List<IUserUnit> selectUserUnitList = new List<IUserUnit>();


        if( param != null ) {
            this.param = param;
            // A missing or differently typed entry becomes an empty list instead of null.
            selectUserUnitList = ( param[ "selectUserCards" ] as List<IUserUnit> ) ?? new List<IUserUnit>();


            var selectableUserCards = param[ "selectableUserCards" ];
            // List<UserCard> and List<UserBeast> do not convert to List<IUserUnit>, so they are
            // copied item by item; anything else is cast directly and must be a List<IUserUnit> or
            // null.
            if( selectableUserCards is List<UserCard> ) {
                foreach( var userCards in (List<UserCard>)selectableUserCards ) {
                    unitList.Add( userCards );
                }
            } else if( selectableUserCards is List<UserBeast> ) {
                foreach( var userBeast in (List<UserBeast>)selectableUserCards ) {
                    unitList.Add( userBeast );
                }
            } else {
                unitList = (List<IUserUnit>)selectableUserCards;
            }

            if( param.Contains( "userItem" ) ) {
                userItem = (UserItem)param[ "userItem" ];
            }
        }


        // Started but not awaited, so UpdateLabels below can run before the grid has finished its
        // setup.
        StartCoroutine(
                        gridSelectCtrl.Init( unitList,
                                            selectUserUnitList,
                                            null,
                                            this,
                                            new Action( OnSelectedUserUnitChanged ),
                                            SortType,
                                            SelectableCount)
                                            );

        UpdateLabels();

        // With true as the default, the header is hidden and the grid's first child moved to local
        // y -50 unless the table sets hideHeader to false.
        if( Extentions.GetValueOrDefault( param, "hideHeader", true ) ) {
            var child = gridSelectCtrl.transform.GetChild( 0 );
            child.SetLocalY( -50f );

            CommonHeaderCtrl.Hide();
        }

    }

    private void UpdateItemLabel() {
        if( userItem != null ) {
            gridSelectCtrl.itemNameLabel.text = userItem.Item.Label;
            gridSelectCtrl.itemAmountLabel.text = userItem.Amount.ToString();
        }
    }

    /// <summary>
    /// Passed to the grid in Init as its selection-changed callback.
    /// </summary>
    private void OnSelectedUserUnitChanged() {
        UpdateLabels();
        UpdateItemLabel();
    }

    protected virtual void UpdateLabels() {

    }

    protected virtual void OnClickDecide() {
        Back();
    }


    protected virtual void Back() {
        param[ "selectUserCards" ] = gridSelectCtrl.SelectedUserUnitList;
        WhSingletonMonoBehaviour<PageManager>.Instance.Back( PageManager.ANIME.Black, param, PageManager.REFRESH_TYPE.Force );
    }

    protected virtual void OnClickCancel() {
        WhSingletonMonoBehaviour<PageManager>.Instance.Back( PageManager.ANIME.Black, null, PageManager.REFRESH_TYPE.None );
    }

    protected virtual int SelectableCount {
        get {
            return 1;
        }
    }

    /// <summary>
    /// Shows the header on exit whether or not Init hid it.
    /// </summary>
    public override void StartExit() {
        CommonHeaderCtrl.Show();
    }
}
