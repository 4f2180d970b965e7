/*
 * Keeps a fixed table of atlas image names with version numbers. It downloads each atlas PNG whose
 * versioned local file is missing and loads a saved atlas from disk as a Texture. The local and
 * remote paths both contain the name and a three-digit version, so raising a version changes the
 * file name, makes the file count as missing and causes a fresh download. DownloadAllTextures runs
 * the download loop through the Coroutine<T> wrapper, whose first yielded DOWNLOAD_ERROR value
 * becomes the result. GetTotalDownloadCount uses the same existence check to report how many files
 * that loop would fetch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class AtlasManager : WhSingletonMonoBehaviour<AtlasManager>
{
	//[仕様]atlasの画像を差し替えたらpict上のversionを上げる 
	// ex 変更前 AndroidVersion = 4, IOSVersion = 4,		
	//	  変更後 AndroidVersion = 5, IOSVersion = 5,
	public class AtlasVersion
	{
		/// <summary>
		/// File names are built from AtlasName and AndroidVersion only; no path in this class uses
		/// IOSVersion.
		/// </summary>
		public string AtlasName;
		public int IOSVersion;
		public int AndroidVersion;	

	}

	// AtlasのVersion管理場所
	private List<AtlasVersion> AtlasVersions = new List<AtlasVersion>() { 
		new AtlasVersion() { AtlasName = "AtlasCardFrame", IOSVersion = 1 , AndroidVersion =1},
		new AtlasVersion() { AtlasName = "AtlasCardSelect", IOSVersion = 3 , AndroidVersion =3},
		new AtlasVersion() { AtlasName = "AtlasDeck", IOSVersion = 1 ,AndroidVersion = 1},
		new AtlasVersion() { AtlasName = "AtlasFav", IOSVersion = 1 ,	AndroidVersion =1},
		new AtlasVersion() { AtlasName = "AtlasGacha", IOSVersion = 2 ,	AndroidVersion =2},
		new AtlasVersion() { AtlasName = "AtlasGemPurchase", IOSVersion = 1 , AndroidVersion =1},
		new AtlasVersion() { AtlasName = "AtlasGuild", IOSVersion = 6 ,	AndroidVersion =6},
		new AtlasVersion() { AtlasName = "AtlasGuildBattle", IOSVersion = 5 , AndroidVersion =5},
		new AtlasVersion() { AtlasName = "AtlasGuildBattle32bit", IOSVersion = 12 , AndroidVersion =12 },
		new AtlasVersion() { AtlasName = "AtlasGuildBattleAdd", IOSVersion = 1 , AndroidVersion =1},
		new AtlasVersion() { AtlasName = "AtlasGuildBattlePrepare", IOSVersion = 6 , AndroidVersion =6},
		new AtlasVersion() { AtlasName = "AtlasGuildSearch", IOSVersion = 6 , AndroidVersion =6},
		new AtlasVersion() { AtlasName = "AtlasHomeBoss", IOSVersion = 1 , AndroidVersion =1},			
		new AtlasVersion() { AtlasName = "AtlasHomeBossSelect", IOSVersion = 1 ,AndroidVersion =1},			
		new AtlasVersion() { AtlasName = "AtlasHomeQuest", IOSVersion = 16 ,AndroidVersion = 16},
		new AtlasVersion() { AtlasName = "AtlasLoginBonus", IOSVersion = 1 , AndroidVersion =1},
		new AtlasVersion() { AtlasName = "AtlasOpenDeck", IOSVersion = 1 , AndroidVersion =1},
		new AtlasVersion() { AtlasName = "AtlasPosition", IOSVersion = 1 ,	AndroidVersion =1},
		new AtlasVersion() { AtlasName = "AtlasPowerUp", IOSVersion = 2 , AndroidVersion =2},
		new AtlasVersion() { AtlasName = "AtlasKyouka", IOSVersion = 2 , AndroidVersion =2},
		new AtlasVersion() { AtlasName = "AtlasPresent", IOSVersion = 6 ,AndroidVersion =6},
		new AtlasVersion() { AtlasName = "AtlasProfile", IOSVersion = 4 ,AndroidVersion =4},
		new AtlasVersion() { AtlasName = "AtlasResignPopup", IOSVersion = 1 , AndroidVersion =1},
		new AtlasVersion() { AtlasName = "AtlasSettings", IOSVersion = 3 ,AndroidVersion =3},
		new AtlasVersion() { AtlasName = "AtlasSkill", IOSVersion = 2 ,AndroidVersion =2},
		new AtlasVersion() { AtlasName = "AtlasStatusAllocation", IOSVersion = 1 ,AndroidVersion =1},
		new AtlasVersion() { AtlasName = "AtlasStory", IOSVersion = 1 , AndroidVersion =1},
		new AtlasVersion() { AtlasName = "AtlasTutorial", IOSVersion = 2 , AndroidVersion =2},
		new AtlasVersion() { AtlasName = "AtlasTutorialGuildBattle", IOSVersion = 1 , AndroidVersion =1},
		new AtlasVersion() { AtlasName = "AtlasTwitter", IOSVersion = 6 , AndroidVersion =6},	
		new AtlasVersion() { AtlasName = "AtlasCaptureEvent", IOSVersion = 4 ,AndroidVersion =4},
		new AtlasVersion() { AtlasName = "AtlasGuildBattleEventKing", IOSVersion = 1 , AndroidVersion =1},
		new AtlasVersion() { AtlasName = "AtlasGuildBattleEventKingAdd", IOSVersion = 1 , AndroidVersion =1},
		new AtlasVersion() { AtlasName = "AtlasBingoMission", IOSVersion = 1 , AndroidVersion =1}
		};

	// アトラスの総数を取得
	public int GetTotalDownloadCount()
	{
		// Counts the entries whose versioned file is absent; for example, if every file is saved
		// except AtlasGacha002.png, the result is 1.
		var count = 0;
		foreach (AtlasVersion atlasVersion in AtlasVersions)
		{
			var isDL = isFileExist(atlasVersion);
			
			if ( !isDL ) { count++; }
		}

		return count;
	}

		// ファイルのダウンロード
	public Coroutine<DownloadProgressCtrl.DOWNLOAD_ERROR> DownloadAllTextures(Action updateProgress)
	{
		// The caller yields on Wait, then reads Value: None when every missing file was saved,
		// otherwise IOError or ConnectinonError for the first failure.
		return this.StartCoroutine<DownloadProgressCtrl.DOWNLOAD_ERROR>(DownloadTexture(updateProgress));
	}

	private IEnumerator DownloadTexture(Action UpdateDownloadProgress)
	{
		foreach (AtlasVersion atlasVersion in AtlasVersions)
		{
			var isSaved = isFileExist(atlasVersion);

			if (!isSaved)
			{
				string fileName = RemoteFilePath(atlasVersion);
				var localFileName = LocalFilePath(atlasVersion);
				var directory = LocalDirectoryPath(atlasVersion);
				var www = new WWW(fileName);

				// A WWW is not a DOWNLOAD_ERROR, so the wrapper hands it to Unity and resumes this
				// loop once the request finishes.
				yield return www;
				string error = www.error;

				if (string.IsNullOrEmpty(error))
				{

					bool ioError = false;

					try
					{
						// Deleting the whole per-atlas directory before the write removes files
						// saved under older version numbers, leaving only the current one.
						if (Directory.Exists(directory))
						{
						  IOUtil.DirectoryDelete(directory, true);
						}

						Directory.CreateDirectory(directory);
						IOUtil.FileWriteAllBytes(localFileName, www.bytes);
					}
					catch (IOException e)
					{
						// Only IOException is caught here; any other exception escapes the
						// iterator and is stored as the wrapper's Exception.
						ioError = true;
						Debug.Log(e.ToString());
					}


					if (ioError)
					{
						// Yielding the error value ends the wrapper at once, so atlases later in
						// the table are not attempted in this run.
						yield return DownloadProgressCtrl.DOWNLOAD_ERROR.IOError;
						yield break;
					}

					// Progress is reported once per saved file, after unused assets are released.
					yield return Resources.UnloadUnusedAssets();
					UpdateDownloadProgress();
				}
				else
				{
					Debug.Log("path: " + fileName + "\n" + error);
					// A failed request stops the loop in the same way; files saved earlier in this
					// run stay on disk, so a later run fetches only the rest.
					yield return DownloadProgressCtrl.DOWNLOAD_ERROR.ConnectinonError;
					yield break;
				}
			}
		}

		yield return DownloadProgressCtrl.DOWNLOAD_ERROR.None;
	}

	// アトラスを取得
	public Texture LoadAtlasTexture(String name)
	{
		AtlasVersion atlasVersion = null;

		// The lookup matches the exact, case-sensitive name; an unknown name gives null.
		if (AtlasVersions.Exists(a => a.AtlasName.Equals(name)))
		{
			atlasVersion = AtlasVersions.Where(a => a.AtlasName.Equals(name)).First();
		}

		if (atlasVersion == null)
			return null;

		return LoadLocalTexture(atlasVersion);
	}



	private Texture LoadLocalTexture(AtlasVersion atlasVersion)
	{
		byte[] bytes = null;
		
		// ファイル名の設定        
		string fileName = LocalFilePath(atlasVersion);
		Debug.Log(fileName);

		// A missing file leaves bytes null, so the method returns null instead of throwing.
		if (File.Exists(fileName))
		{
			try
			{
				// Any read failure is logged and turned into a null result.
				using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
				using (BinaryReader bin = new BinaryReader(fs))
				{
					bytes = bin.ReadBytes((int)bin.BaseStream.Length);
				}
			}
			catch (Exception ex)
			{
				Debug.Log(ex);
				return null;
			}
		
		}

		  
		if (bytes == null || bytes.Length == 0)
		{
			return null;
			
		}

		try
		{
		   //Formatは減色しないためになるべく使わない　
		   Texture2D texture = new Texture2D(1, 1, TextureFormat.BGRA32, false);
		   // The 1x1 size is only a placeholder; LoadImage resizes the texture to the dimensions
		   // of the decoded image.
		   texture.LoadImage(bytes);
		   Debug.Log("height" + texture.height + ", width : " + texture.width);
		   return texture;
		}
		catch (Exception e)
		{
		   Debug.Log(e);
		   return null;
		}
	}

	private bool isFileExist(AtlasVersion atlasVersion)
	{
		return File.Exists(LocalFilePath(atlasVersion));
	}

	private string RemoteFilePath(AtlasVersion atlasVersion)
	{
		// UrlBase() is joined directly to the relative path; for example, AtlasGacha at version 2
		// ends in "asset_bundle/images/atlas/AtlasGacha/AtlasGacha002.png".
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.UrlBase() + "asset_bundle/images/atlas/" + atlasVersion.AtlasName + "/" + atlasVersion.AtlasName + String.Format("{0:000}", atlasVersion.AndroidVersion) + ".png";
	}

	private String LocalFilePath(AtlasVersion atlasVersion)
	{
		// Uses the same relative layout under the external resources root, with a '/' inserted;
		// the version is zero-padded to three digits, so 16 becomes "016".
		return WhSingletonMonoBehaviour<ApplicationManager>.Instance.GetAppExtenalResourcesRootPath() + "/asset_bundle/images/atlas/" + atlasVersion.AtlasName + "/"
			+ atlasVersion.AtlasName + String.Format("{0:000}", atlasVersion.AndroidVersion) + ".png";
	}

	private String LocalDirectoryPath(AtlasVersion atlasVersion)
	{
		// DownloadTexture deletes and recreates this directory before each write.
		return WhSingletonMonoBehaviour<ApplicationManager>.Instance.GetAppExtenalResourcesRootPath()
			+ "/asset_bundle/images/atlas/" + atlasVersion.AtlasName;
	}
}
