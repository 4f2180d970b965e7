/// <summary>
/// Login bonus image kinds (ImageDownloadManager.GetFileName picks the file per kind).
/// </summary>
public enum LOGIN_PING_TYPE
{
	Banner,
	InfoTitle,
	InfoTop,
	InfoBottom,
	InfoText
}
