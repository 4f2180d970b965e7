using System.Collections;
using System.Collections.Generic;
#if UniLinqToSystemLinq
using SystemLinq = System.Linq;
#else
using System.Collections.Generic;
#endif

#pragma warning disable 1591 // Missing XML comment for publicly visible type or member
namespace UniLinq
{
#if UniLinqToSystemLinq
	public interface IGrouping<TKey, TElement> : SystemLinq.IGrouping<TKey, TElement>, ILookup<TKey, TElement>, SystemLinq.ILookup<TKey, TElement> { }
#else
	public interface IGrouping<TKey, TElement> : IEnumerable, IEnumerable<TElement>
	{
		TKey Key { get; }
	}
#endif
}
