/*
 * Popup holding the user search filters: guild size, mood, needed level and sort order. Init
 * restores earlier choices from the passed Hashtable or uses defaults, and each picker updates a
 * label and its id. OnClickSearchExecute hands the filters to the open UserSearchPage for a fresh
 * first-page search, then closes the popup.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class UserSearchPopup : BaseSearchPopup 
{
    /// <summary>
    /// Each search started from this popup asks for page 1.
    /// </summary>
    private const int FIRST_PAGE = 1;

    public UILabel NeededUserCountLabel;
    public UILabel MoodLabel;
    public UILabel NeededLevelLabel;
    public UILabel OrderLabel;

    private int needed_users_count_id;
    private int mood_id;
    private int needed_level_id;
    private int user_search_order_id;

    public override void Init(Hashtable param = null)
    {
        // init
        if(param != null)
        {
            // A passed Hashtable must hold all four keys as boxed ints; a missing key returns null
            // and the unboxing cast throws.
            needed_users_count_id = (int)param["needed_users_count_id"];
            needed_level_id = (int)param["needed_level_id"];
            mood_id = (int)param["mood_id"];
            user_search_order_id = (int)param["user_search_order_id"];
        }
        else
        {
            needed_users_count_id = 0;
            mood_id = 0;
            needed_level_id = 0;
            // The defaults are 0 for each filter and 1 for the order, so UserSearchOrderItems must
            // contain key 1.
            user_search_order_id = 1;
        }
       
        NeededUserCountLabel.text = NeededUserCountItems[needed_users_count_id];
        MoodLabel.text = MoodItems[mood_id];
        NeededLevelLabel.text = NeededLevelItems[needed_level_id];
        OrderLabel.text = UserSearchOrderItems[user_search_order_id];
    }

    public void OnClickNeedUserCount()
    {     
        var _items = NeededUserCountItems;
        var _picker = new Picker();
        // The picker gives a row index, and the same index reads the label from Values and the id
        // from Keys.
        _picker.show(_items.Values.ToArray(), (val) => {
            NeededUserCountLabel.text = _items.Values.ToList()[(int)val];
            needed_users_count_id = _items.Keys.ToList()[(int)val];
        });
    }

    public void OnClickMood()
    {
        var _items = MoodItems;
        var _picker = new Picker();
        _picker.show(_items.Values.ToArray(), (val) => {
            MoodLabel.text = _items.Values.ToList()[(int)val];
            mood_id = _items.Keys.ToList()[(int)val];
        });
    }

    public void OnClickNeedLevel()
    {
        var _items = NeededLevelItems;
        var _picker = new Picker();
        _picker.show(_items.Values.ToArray(), (val) => {
            NeededLevelLabel.text = _items.Values.ToList()[(int)val];
            needed_level_id = _items.Keys.ToList()[(int)val];
        });
    }

    public void OnClickOrder()
    {
        var _items = UserSearchOrderItems;
        var _picker = new Picker();
        _picker.show(_items.Values.ToArray(), (val) => {
            OrderLabel.text = _items.Values.ToList()[(int)val];
            user_search_order_id = _items.Keys.ToList()[(int)val];
        });
    }

    public void OnClickSearchExecute()
    {
        // FindObjectOfType already returns the UserSearchPage, so GetComponent yields the same
        // component; a UserSearchPage must exist in the scene.
        var _UserSearchPage = FindObjectOfType<UserSearchPage>().GetComponent<UserSearchPage>();
        _UserSearchPage.ReturnSettingPopup(
            FIRST_PAGE, 
            needed_users_count_id, 
            mood_id, 
            needed_level_id, 
            user_search_order_id
            );
        // The popup is destroyed after the page has its filters, so the page runs the search
        // before the popup goes away.
        WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup(gameObject);
    }

    public void OnClickSearchCancel()
    {  
        WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup(gameObject);
    }

}
