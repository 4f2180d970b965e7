using UnityEngine;

/// <summary>
/// Holds the chat input field; its methods have no body.
/// </summary>
public class ChatAction : MonoBehaviour
{
	public UIInput input;
    
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
        
	}

	public void SendMessage()
	{

	}
}
