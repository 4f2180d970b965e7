using System.Collections.Generic;

namespace MiniMessagePack
{
	/// <summary>
	/// デシリアライズのネストが Map 内にある場合に使用します.
	/// </summary>
	public interface MapCapture
	{
		/// <summary>
		/// デシリアライズのネストが Map 内にあるかをチェックします.
		/// </summary>
		/// <returns>Map 内にある場合は, true.</returns>
		bool Capture( List<string> levels );

		/// <summary>
		/// Map 内にあるバイナリを渡します.
		/// </summary>
		/// <param name="levels">Key であるネスト（ルートを除く）.</param>
		/// <param name="bytes">Deserialize する前のバイナリ.</param>
		void Captured( List<string> levels, byte[] bytes );
	}
}
