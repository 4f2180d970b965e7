public static class MathUtil
{
	/// <summary>unit 単位で丸めてから切り上げる（3.0000002 → 3、3.01 → 4）。unit は 1/n の値</summary>
	public static int Ceil(float value, float unit)
	{
		int per = (int)System.Math.Round(1.0 / unit);
		return (int)System.Math.Ceiling(System.Math.Round((double)value * per) / per);
	}
}
