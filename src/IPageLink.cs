/// <summary>
/// Pairs a page name with a link URL, both as read-only strings.
/// </summary>
public interface IPageLink
{
	string PageName { get; }
	string LinkUrl { get; }
}
