// Stand-in for the MiniJSON copy shipped with the Android Native plug-in (ANMiniJSON.Json), over System.Text.Json.
namespace ANMiniJSON
{
	public static class Json
	{
		public static string Serialize(object obj)
		{
			return JsonFx.Json.JsonWriter.Serialize(obj);
		}
	}
}
