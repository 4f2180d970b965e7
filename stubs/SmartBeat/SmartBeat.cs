// Stand-in for the SmartBeat crash-report SDK: nothing is sent; the user id is kept.
namespace SmartBeat
{
	public class SmartBeat
	{
		public static string UserId { get; private set; }

		public static void setUserId(string userId) { UserId = userId; }
	}
}
