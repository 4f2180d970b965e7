/// <summary>
/// 結果遷移
/// </summary>
public enum ScoutResultType 
{
	/// <summary>
	/// Values count up from zero, so inserting a member renumbers those after it.
	/// </summary>
	GreatSuccessed = 0 ,		//!< 大成功
	Successed		,			//!< 成功
	Failed			,			//!< 失敗
	Continued		,			//!< 続行
}
