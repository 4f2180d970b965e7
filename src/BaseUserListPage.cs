/*
 * Base for user list pages: Init awaits the base initialization and then calls the subclass's
 * Refresh. OnGetUsers rebuilds the table from users. It removes rows from an earlier build,
 * creates one row per user through CreateChild, names each row by its index and repositions the
 * table.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

//
//
// フレンドページ、あまりものページなどのリストを表示する場合につかうベースクラス
//
// BaseUserListPageを継承してRefreshメソッドを実装
//
//
public abstract class BaseUserListPage : BasePage {
    public GameObject userListItemPrefab;

    public UILabel userSumLabel;
    public UILabel userSumMaxLabel;
    public UITable userTable;

    public UILabel noUserLabel;

    protected List<User> users;



    public abstract void Refresh();

	// Use this for initialization
	void Start () {

    }

    // Update is called once per frame
    void Update() {

    }

    public override IEnumerator Init( Hashtable param = null ) {

        yield return StartCoroutine( base.Init( param ) );

        Refresh();
    }

    protected void OnGetUsers() {

        foreach( Transform child in userTable.transform ) {
            // Only children with the row prefix are removed, leaving other table children;
            // deactivating first hides them at once, as Destroy waits for frame end.
            if( child.gameObject.name.StartsWith( "04_user_" ) ) {
                child.gameObject.SetActive( false );
                Destroy( child.gameObject );
            }
        }

        Transform setTarget = null;

        for( int i = 0 ; i < users.Count ; i ++) {
            User user = users[ i ];
            GameObject go = CreateChild( user );

			// E.g. index 7 gives "04_user_007", which carries the prefix removed on the next
			// rebuild.
			go.name = "04_user_" + String.Format ("{0:000}", i);

            if (i == users.Count - 1) {
                setTarget = go.transform;
            }
        }

        userTable.Reposition();
    }

    public void OnShowDetail( User user ) {
    }

    protected abstract GameObject CreateChild( User user );
}
