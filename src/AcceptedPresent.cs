/// <summary>
/// 足跡情報をアクセプト情報
/// </summary>
public class AcceptedPresent : Present
{
    #region レンダリングロジ用
    
    /// <summary>ページ遷移先ページ名</summary>
    public string PageLinkName { get; protected set; }

    #endregion
}
