using UnityEngine;

public class TouchBlock : MonoBehaviour
{
	[SerializeField]
	private GameObject _ObjRoot = null;

	public bool IsShow {
		// Reports the root's own active flag, not whether it is visible in the hierarchy.
		get { return this._ObjRoot.activeSelf; }
	}

	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{

	}

	public void Show ()
	{
		this._ObjRoot.SetActive (true);
	}

	public void Hide ()
	{
		this._ObjRoot.SetActive (false);
	}
}
