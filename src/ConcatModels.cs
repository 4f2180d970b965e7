using System.Collections;
using System.Collections.Generic;

public class ConcatModels<I> : IEnumerable<I> where I : IModel {

	private IEnumerable ie1;
	private IEnumerable ie2;

	public ConcatModels(IEnumerable e1, IEnumerable e2) {
		this.ie1 = e1;
		this.ie2 = e2;
	}

	IEnumerator IEnumerable.GetEnumerator() {
		return GetEnumerator ();
	}

	public IEnumerator<I> GetEnumerator() {
		// Enumeration is lazy, so ie2 is not touched until ie1 is exhausted.
		IEnumerator i = ie1.GetEnumerator ();
		while (i.MoveNext ()) {
			yield return (I)i.Current;
		}
		IEnumerator j = ie2.GetEnumerator ();
		while (j.MoveNext ()) {
			yield return (I)j.Current;
		}
		yield break;
	}
}
