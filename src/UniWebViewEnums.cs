/// <summary>
/// UniWebView enums.
/// </summary>

/// <summary>
/// UniWebView's screen position.
/// </summary>
public enum ScreenPosition {
	/// <summary>
	/// This is a 3x3 grid read row by row, so Right = 5 is row 5/3 = 1 and column 5%3 = 2.
	/// </summary>
	UpperLeft = 0,		//!< 左上
	UpperMiddle,		//!< 上
	UpperRight,			//!< 右上
	Left,				//!< 左
	Middle,				//!< 中
	Right,				//!< 右
	LowerLeft,			//!< 左下
	LowerMiddle,		//!< 下
	LowerRight,			//!< 右下
}

/// <summary>
/// UniWebView orientation type.
/// </summary>
public enum UniWebViewOrientation {
	Portrait = 0,	//!< 縦
	LandScape,		//!< 横
}
