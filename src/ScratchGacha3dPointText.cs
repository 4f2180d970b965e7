/*
 * Displays a number of one to three digits on 3D digit objects by pointing each digit's material
 * at the matching region of a digit texture. SetNumber counts the digits and picks each one from
 * the left with detectTargetDigitNumber. changeUV then sets the texture offset and scale from one
 * of the ten serialized rects, and only the object group for that digit count is left active.
 */
using UnityEngine;

public class ScratchGacha3dPointText : MonoBehaviour
{
	/// <summary>
	/// There is one UV rect per digit value from 0 to 9. Its x and y become the texture offset, and
	/// its width and height become the texture scale.
	/// </summary>
	[SerializeField]
	Rect	m_UVText0 ;
	[SerializeField]
	Rect	m_UVText1 ;
	[SerializeField]
	Rect	m_UVText2 ;
	[SerializeField]
	Rect	m_UVText3 ;
	[SerializeField]
	Rect	m_UVText4 ;
	[SerializeField]
	Rect	m_UVText5 ;
	[SerializeField]
	Rect	m_UVText6 ;
	[SerializeField]
	Rect	m_UVText7 ;
	[SerializeField]
	Rect	m_UVText8 ;
	[SerializeField]
	Rect	m_UVText9 ;

	/// <summary>
	/// These are the digit quads for the one-digit (MA), two-digit (MB) and three-digit (MC)
	/// layouts. MB1 and MC1 receive the leftmost digit, and the following numbers take the next
	/// digits in order.
	/// </summary>
	[SerializeField]
	GameObject		m_DigitMA1 ;
	[SerializeField]
	GameObject		m_DigitMB1 ;
	[SerializeField]
	GameObject		m_DigitMB2 ;
	[SerializeField]
	GameObject		m_DigitMC1 ;
	[SerializeField]
	GameObject		m_DigitMC2 ;
	[SerializeField]
	GameObject		m_DigitMC3 ;

	/// <summary>
	/// These are the parent groups for the three layouts. For a one- to three-digit number,
	/// SetNumber leaves exactly one of them active.
	/// </summary>
	[SerializeField]
	GameObject		m_Digit1 ;
	[SerializeField]
	GameObject		m_Digit2 ;
	[SerializeField]
	GameObject		m_Digit3 ;

	public string	m_Num = "0" ;

	void Update()
	{
	}

	public void SetNumber( int num )
	{
		int digit = detectDigits(num) ;

		// Counts of four or more digits match no case, so the previous display stays as it was.
		switch(digit)
		{
		case 1:
			Debug.Log(detectTargetDigitNumber(1,num)) ;
			changeUV( m_DigitMA1.renderer.material,detectTargetDigitNumber(1,num) ) ;
			m_Digit1.SetActive(true) ;
			m_Digit2.SetActive(false) ;
			m_Digit3.SetActive(false) ;
			break ;
		case 2:
			changeUV( m_DigitMB1.renderer.material,detectTargetDigitNumber(1,num) ) ;
			changeUV( m_DigitMB2.renderer.material,detectTargetDigitNumber(2,num) ) ;
			m_Digit1.SetActive(false) ;
			m_Digit2.SetActive(true) ;
			m_Digit3.SetActive(false) ;
			break ;
		case 3:
			changeUV( m_DigitMC1.renderer.material,detectTargetDigitNumber(1,num) ) ;
			changeUV( m_DigitMC2.renderer.material,detectTargetDigitNumber(2,num) ) ;
			changeUV( m_DigitMC3.renderer.material,detectTargetDigitNumber(3,num) ) ;
			m_Digit1.SetActive(false) ;
			m_Digit2.SetActive(false) ;
			m_Digit3.SetActive(true) ;
			break ;
		}
	}

	private int detectDigits( int digit )
	{
		// The count is the length of the decimal text, so 7 gives 1 and 250 gives 3. A minus sign
		// would be counted as a digit.
		return digit.ToString().Length ;
	}
	
	private int detectTargetDigitNumber( int digit,int number )
	{
		string numStr = number.ToString() ;
		// The position is 1-based from the left. For 472, digit 2 reads the character '7' and
		// returns 7.
		char pickUpNum = numStr [digit-1] ;
		int numInt = System.Convert.ToInt32(new string (pickUpNum,1));
		
		return numInt ;
	}
	
	private void changeUV( Material material,int num )
	{
		// Values outside 0 to 9 leave the material untouched.
		switch(num)
		{
		case 0:material.SetTextureOffset("_MainTex",new Vector2(m_UVText0.x,m_UVText0.y) ) ;
			material.SetTextureScale("_MainTex",new Vector2(m_UVText0.width,m_UVText0.height) ) ;
			break ;
		case 1:material.SetTextureOffset("_MainTex",new Vector2(m_UVText1.x,m_UVText1.y) ) ;
			material.SetTextureScale("_MainTex",new Vector2(m_UVText1.width,m_UVText1.height) ) ;
			break ;
		case 2:material.SetTextureOffset("_MainTex",new Vector2(m_UVText2.x,m_UVText2.y) ) ;
			material.SetTextureScale("_MainTex",new Vector2(m_UVText2.width,m_UVText2.height) ) ;
			break ;
		case 3:material.SetTextureOffset("_MainTex",new Vector2(m_UVText3.x,m_UVText3.y) ) ;
			material.SetTextureScale("_MainTex",new Vector2(m_UVText3.width,m_UVText3.height) ) ;
			break ;
		case 4:material.SetTextureOffset("_MainTex",new Vector2(m_UVText4.x,m_UVText4.y) ) ;
			material.SetTextureScale("_MainTex",new Vector2(m_UVText4.width,m_UVText4.height) ) ;
			break ;
		case 5:material.SetTextureOffset("_MainTex",new Vector2(m_UVText5.x,m_UVText5.y) ) ;
			material.SetTextureScale("_MainTex",new Vector2(m_UVText5.width,m_UVText5.height) ) ;
			break ;
		case 6:material.SetTextureOffset("_MainTex",new Vector2(m_UVText6.x,m_UVText6.y) ) ;
			material.SetTextureScale("_MainTex",new Vector2(m_UVText6.width,m_UVText6.height) ) ;
			break ;
		case 7:material.SetTextureOffset("_MainTex",new Vector2(m_UVText7.x,m_UVText7.y) ) ;
			material.SetTextureScale("_MainTex",new Vector2(m_UVText7.width,m_UVText7.height) ) ;
			break ;
		case 8:material.SetTextureOffset("_MainTex",new Vector2(m_UVText8.x,m_UVText8.y) ) ;
			material.SetTextureScale("_MainTex",new Vector2(m_UVText8.width,m_UVText8.height) ) ;
			break ;
		case 9:material.SetTextureOffset("_MainTex",new Vector2(m_UVText9.x,m_UVText9.y) ) ;
			material.SetTextureScale("_MainTex",new Vector2(m_UVText9.width,m_UVText9.height) ) ;
			break ;
		}

	}

	void OnDestroy()
	{
		m_DigitMA1 = null ;
		m_DigitMB1 = null ;
		m_DigitMB2 = null ;
		m_DigitMC1 = null ;
		m_DigitMC2 = null ;
		m_DigitMC3 = null ;
		
		m_Digit1 = null ;
		m_Digit2 = null ;
		m_Digit3 = null ;
	}
}
