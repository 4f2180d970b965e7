using UnityEngine;

/// <summary>
/// Mission list cell holding references to its labels and icon; Init sets nothing yet.
/// </summary>
public class MissionItemCtrl : MonoBehaviour
{
	public UISprite iconSprite;
	public UILabel	titleLabel;
	public UILabel	levelLabel;
	public UILabel	countLabel;
	public UILabel	presentLabel;
	public UILabel	completeSprite;

// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}

	public void Init()
	{
		
	}

}
