#if UniLinqToSystemLinq
using SystemLinq = System.Linq;
#else
#endif

#pragma warning disable 1591 // Missing XML comment for publicly visible type or member
namespace UniLinq
{
	enum SortDirection
	{
		Ascending,
		Descending
	}
}
