/*
 * Shows a count badge. Values over 99 read "+99", text of two or more characters gets the wider 55
 * sprite and a single character gets 40, and the badge is hidden for zero or less.
 */
using UnityEngine;

public class PresentBadgeCtrl : MonoBehaviour 
{
    [SerializeField]
    private GameObject badgeRoot;

    [SerializeField]
    private UILabel numLabel;

    [SerializeField]
    private UISprite badgeSprite;

    public void SetNum(int num)
    {
        if (num > 99)
        {
            this.numLabel.text = "+99";
        }
        else
        {
            this.numLabel.text = "" + num;
        }

        if (this.numLabel.text.Length > 1)
        {
            this.badgeSprite.width = 55;
        }
        else
        {
            this.badgeSprite.width = 40;
        }
            
        this.badgeRoot.SetActive(num > 0);
    }

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
