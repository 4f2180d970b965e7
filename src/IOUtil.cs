/*
 * Thin static wrappers over Directory.Delete and File.WriteAllBytes. They pass their arguments
 * straight through and add no handling.
 */
using System.IO;

// File系のヘルパクラス.
public class IOUtil
{
    // コンストラクタ.
    public IOUtil() {}
    // フォルダを削除.
    public static void DirectoryDelete(string path, bool recursive)
    {
        Directory.Delete(path, recursive);
    }
    // ファイルに書き込む.
    public static void FileWriteAllBytes(string path, byte[] bytes)
    {
        File.WriteAllBytes(path, bytes);
    }
}
