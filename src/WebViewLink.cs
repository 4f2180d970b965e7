/// <summary>
/// Page link opened from a web view message or a web URL (PageLinkUtil.Open).
/// </summary>
public class WebViewLink : IPageLink {
	public WebViewLink(string pageName, string url) {
		this.PageName = pageName;
		this.LinkUrl = url;
	}

	public string PageName { get; protected set; }
	public string LinkUrl { get; protected set; }
}
