/*
 * Downloads movie files, keeps them AES-encrypted on disk, decrypts them for playback and tracks
 * which version of each movie is stored. NeedDownloadMovies feeds downloadMovies, which saves each
 * file to the encrypted folder and records its version in PlayerPrefs. DecryptMovie then moves a
 * movie into the decrypted folder, ShowMovie plays that copy, and DeletePlayedMovies clears the
 * folder. The saved PlayerPrefs version is shared by both existence checks, so raising a movie's
 * VersionNumber makes its stored files count as missing.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Linq;

public class MovieUtil
{
	// 暗号化された動画ファイルを保存・読み込みするディレクトリ
	private static string encryptedMovieDirectoryPath
	{
		get
		{
			return string.Format("{0}/asset_bundle/movie/e/", WhSingletonMonoBehaviour<ApplicationManager>.Instance.GetAppExtenalResourcesRootPath());
		}
	}

	// 復号化された動画ファイルを保存・読み込みするディレクトリ
	private static string decryptedMovieDirectoryPath
	{
		get
		{
			return string.Format("{0}/asset_bundle/movie/d/", WhSingletonMonoBehaviour<ApplicationManager>.Instance.GetAppExtenalResourcesRootPath());
		}
	}

	// 暗号化された動画ファイルのフルパス
	private static string encryptedMovieFilePath(Movie movie)
	{
		return string.Format("{0}/{1}.mp4", encryptedMovieDirectoryPath, movieFileNameBase(movie));
	}
	
	// 復号化された動画ファイルのフルパス
	private static string decryptedMovieFilePath(Movie movie)
	{
		return string.Format("{0}/{1}.mp4", decryptedMovieDirectoryPath, movieFileNameBase(movie));
	}
	
	// ダウンロードする動画のURL
	private static string remoteMovieFilePath(Movie movie)
	{
		// Example: Id 7 with VersionNumber 3 gives UrlBase +
		// "asset_bundle/movie/movie_0007_03/movie_0007.mp4". The version appears only in the
		// remote folder name, not in the local file name, so the PlayerPrefs version is what tells
		// a stale local file apart.
		return string.Format("{0}asset_bundle/movie/{1}{2}.mp4", WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.UrlBase(), movieDirectoryBase(movie), movieFileNameBase(movie));
	}

	private static string movieFileNameBase(Movie movie)
	{
		// The 0000 format pads to at least four digits, and an id above 9999 keeps all of its
		// digits.
		return string.Format("movie_{0:0000}", movie.Id);
	}

	private static string movieDirectoryBase(Movie movie)
	{
		return string.Format("movie_{0:0000}_{1:00}/", movie.Id, movie.VersionNumber);
	}

	/// <summary>
	/// Runs downloadMovies on the AsyncManager singleton, typed to the DOWNLOAD_ERROR value the
	/// iterator yields after its downloads.
	/// </summary>
	public static Coroutine<DownloadProgressCtrl.DOWNLOAD_ERROR> DownloadAllMovies(System.Action updateProgress)
	{
		return WhSingletonMonoBehaviour<AsyncManager>.Instance.StartCoroutine<DownloadProgressCtrl.DOWNLOAD_ERROR>(downloadMovies(updateProgress));
	}

	// バックグラウンドにて動画をダウンロード。プログレス関数を引数に取りDLの進捗・エラーを指定して返す
	private static System.Collections.IEnumerator downloadMovies(System.Action updateProgress)
	{
		// The list is built once when the coroutine starts, so movies that become eligible during
		// the run are not picked up.
		foreach(var movie in NeedDownloadMovies())
		{
			var w = new WWW(remoteMovieFilePath(movie));
			yield return w;
			if (w.error == null)
			{
				// A flag is needed because C# does not allow yield return inside a try block that
				// has a catch clause.
				bool isIOError = false;
				try
				{
					if (!Directory.Exists(encryptedMovieDirectoryPath))
						Directory.CreateDirectory(encryptedMovieDirectoryPath);
					IOUtil.FileWriteAllBytes(encryptedMovieFilePath(movie), EncryptionUtil.EncryptAES(w.bytes));
					// The version is saved only after the write succeeds, so a failed write leaves
					// the movie in NeedDownloadMovies for the next run.
					setSavedVersion(movie);
					
					updateProgress();
				}
				catch(IOException e)
				{
					Debug.Log(e.ToString());
					isIOError = true;
				}
				if (isIOError)
				{
					// The run stops at the first failure. Movies saved earlier keep their version,
					// so a retry downloads only the rest.
					yield return DownloadProgressCtrl.DOWNLOAD_ERROR.IOError;
					yield break;
				}	
			}
			else
			{
				Debug.Log("path: "+remoteMovieFilePath(movie) + "\n" + w.error);
				yield return DownloadProgressCtrl.DOWNLOAD_ERROR.ConnectinonError;
				yield break;
			}
		}
		yield return DownloadProgressCtrl.DOWNLOAD_ERROR.None;
	}
	
	// 動画再生
	public static void ShowMovie(Movie movie)
	{
		var path = decryptedMovieFilePath(movie);

		var moviePath = string.Empty;
		
		moviePath = path;
		Handheld.PlayFullScreenMovie(moviePath, Color.black, FullScreenMovieControlMode.Hidden);
	}
	
	// 動画を復号化し復号化ディレクトリに保存後、暗号化ファイルを削除
	public static void DecryptMovie(Movie movie)
	{
		var encryptedPath = encryptedMovieFilePath(movie);
		var decryptedPath = decryptedMovieFilePath(movie);
		if (!File.Exists(encryptedPath))
			return;
		if (!Directory.Exists(decryptedMovieDirectoryPath))
			Directory.CreateDirectory(decryptedMovieDirectoryPath);
		
		using (FileStream fs = new FileStream(encryptedPath, System.IO.FileMode.Open, FileAccess.Read))
		{
			using (BinaryReader br = new BinaryReader(fs))
			{
				// The whole file is read into memory. The int cast limits the length that can be
				// read.
				var bytes = br.ReadBytes((int)br.BaseStream.Length);
				IOUtil.FileWriteAllBytes(decryptedPath, EncryptionUtil.DecryptAES(bytes));
			}
		}
		// The encrypted file is deleted only after the decrypted copy is written. If decryption or
		// the write throws, the encrypted file stays.
		File.Delete(encryptedPath);
	}

	// 暗号化された動画ファイルが存在すれば true
	public static bool IsEncryptedMovieExist(Movie movie)
	{
		// Example: a saved version of 2 and a VersionNumber of 3 give false even when the file
		// exists.
		return getSavedVersion(movie) == movie.VersionNumber && File.Exists(encryptedMovieFilePath(movie));
	}

	// 復号化された動画ファイルが存在すれば true
	public static bool IsDecryptedMovieExist(Movie movie)
	{
		return getSavedVersion(movie) == movie.VersionNumber && File.Exists(decryptedMovieFilePath(movie));
	}

	// 復号化された動画ファイルを、まとめて削除
	public static void DeletePlayedMovies()
	{
		if (Directory.Exists(decryptedMovieDirectoryPath))
		   IOUtil.DirectoryDelete(decryptedMovieDirectoryPath, true);
	}


	public static int GetTotalDownloadCount()
	{
		return NeedDownloadMovies().Count();
	}

	public static List<Movie> NeedDownloadMovies()
	{		
		// A movie is downloaded when it is downloadable on this OS, has no current encrypted copy
		// and is not listed as played.
		return Movie.Models.Where(a => a.IsDownload() && 
            									a.IsPlayOs() && 
		                						!IsEncryptedMovieExist(a) && 
									            !Setting.PlayedMovie.PlayedMovieIds.Contains(a.Id)).ToList();
	}

	public static List<Movie> NeedDecreptMovies()
	{
		// Selects published movies whose current encrypted copy is waiting to be decrypted.
		return Movie.Models.Where(a => a.InPublish() && 
		                               a.IsPlayOs() && 
		                               IsEncryptedMovieExist(a) && 
		                               !Setting.PlayedMovie.PlayedMovieIds.Contains(a.Id)).ToList();
	}

	public static List<Movie> NeedPlayMovies()
	{
		return Movie.Models.Where(a => a.InPublish() && 
		                               a.IsPlayOs() && 
		                               IsDecryptedMovieExist(a) && 
		                               !Setting.PlayedMovie.PlayedMovieIds.Contains(a.Id)).ToList();
	}
	
	
	// データバージョンの保存
	static int getSavedVersion(Movie movie)
	{
		// Returns 0 when no version has been saved, so a movie whose VersionNumber is 0 matches
		// before any download.
		return PlayerPrefs.GetInt("saved_movie_" + movie.Id, 0);
	}
	static void setSavedVersion(Movie movie)
	{
		PlayerPrefs.SetInt("saved_movie_" + movie.Id, movie.VersionNumber);
	}
}
