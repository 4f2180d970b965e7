// Stand-in for GalledexCore, an outside core library the gacha effect bench names: only the asset bundle type it passes as a version.
namespace GalledexCore
{
	public static class Cnf
	{
		public static class E_ASSET_BUNDLE_TYPE
		{
			public const int BUT_SCRATCH = 1;
		}
	}
}
