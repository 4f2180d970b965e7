// Stand-in for Prime31.Utils (prettyPrintJson): logs the JSON indented.
namespace Prime31
{
	public static class Utils
	{
		public static void prettyPrintJson(string json)
		{
			try {
				UnityEngine.Debug.Log(System.Text.Json.Nodes.JsonNode.Parse(json).ToJsonString(new System.Text.Json.JsonSerializerOptions { WriteIndented = true }));
			} catch (System.Text.Json.JsonException) {
				UnityEngine.Debug.Log(json);
			}
		}
	}
}
