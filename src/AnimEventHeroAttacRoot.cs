using UnityEngine;

public class AnimEventHeroAttacRoot: MonoBehaviour 
{	
    [SerializeField]
    private int index;

	// Use this for initialization
	void Start () 
	{

	}
		
	// Update is called once per frame
	void Update () 
	{

	}

	private void OnHit()
	{		
        var homeBossPage = FindObjectOfType<HomeBossPage>();
        homeBossPage.OnAttackEffectHit(index);
	}
}
