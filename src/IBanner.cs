/// <summary>
/// Adds one image string to the integer Id inherited from IModel.
/// </summary>
public interface IBanner : IModel
{
	string ComplementedImageUrl { get; }       // Tokoyoから読み込む場合は絶対Pathに補完されたもの、埋め込みバナーの場合はSpriteName.
}
