/*
 * A page subclass whose three init coroutine overrides each yield once and do no other work.
 */
using System.Collections;
using UnityEngine;

public class HomePage : BasePage
{
	public HomePage()
	{
	}

	public override IEnumerator BeforeInit(Hashtable param)
	{
		yield return true;
	}

	public override IEnumerator Init(Hashtable param)
	{
		yield return null;
	}

	public override IEnumerator AfterInit(Hashtable param)
	{
		yield return null;
	}
}
