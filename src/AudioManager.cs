/*
 * Plays background music and sound effects from mp3 files under the app's external resources root,
 * and downloads missing sound files into that root. A BGM request maps an enum to a file name, or
 * to the inspector clip, and a coroutine then loads the file with WWW and plays it on
 * bgmAudioSource. An SE request builds an se_ name from an enum or an id and plays it once on
 * seAudioSource, at the stored SE volume times a per-call factor. Volumes are read from and
 * written to Setting.Audio and copied onto the two sources. Fades and downloads run as coroutines
 * whose handles are kept in fields so they can be stopped or queried.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using System.IO;


public class AudioManager : WhSingletonMonoBehaviour<AudioManager> {

	/// <summary>
	/// PlayBGM maps each value except None and Title to an mp3 file name. None stops playback, and
	/// it is also the starting value of currentBGM because it is the enum default.
	/// </summary>
	public enum BGM {
		None,
		Title,
		HomeNormal,
		HomeFever,
		BeastBattleNormal,
		BeastBattleWin,
		GuildBattleNormal,
		GuildBattleHurry,
		GachaTop,
		GuildTop,
		Others,
		GachaResult,
		GachaStart,
		GuildBattleEventKingWeb,
		GuildBattleEventKingPage,
		ScoutRushEventHeroEnter,
		ScoutRushEventEnemyEnter,
		GachaDartsLoop,
	}

	/// <summary>
	/// The SE enums name files directly: the play methods lowercase the member name and prefix it
	/// with se_, so Hero_006a loads se_hero_006a.mp3. Renaming a member therefore changes the file
	/// it loads.
	/// </summary>
	public enum INTRO_SE {
		Intro,
		Intro_Bell_01,
		Intro_Bell_02,
		Intro_Bell_03,
		Intro_Bell_04,
	}

	public enum HOME_SE {
		Item_001,
		Item_002,
		Item_003,
		Item_004,
		Item_005,
		Item_006,
		Item_007,
		Item_008,
		Item_009,
		Item_010,
		Hero_001,
		Hero_002,
		Hero_003,
		Hero_004,
		Hero_005,
		Hero_006a,
		Hero_006b,
		Hero_006c,
		Hero_007,
		Hero_008,
		Hero_010,
		Hero_011,
		Slime_001,
		Slime_002,
		Slime_003,
		Slime_004,
		Slime_005,
		Slime_006_1,
		Slime_006_2,
		Slime_006_3,
		Slime_006_4,
		Slime_006_5,
		Slime_006_6,
		Boss_001,
		Boss_002,
		Boss_003,
		Boss_004,
		Boss_005,
		Boss_006,
		Boss_007,
		Boss_008,
		Boss_009,
		Boss_010,
		Boss_011,
		Boss_012,
		LevelUp,
		Battle_20,
		Boss_013,
		Boss_014,
		Boss_015,
		Boss_015b,
	}

	public enum GACHA_SE {
		Gacha_01,
		Gacha_02,
		Gacha_Orb,
		Gacha_Egg,
		Gacha_Limina,
		Gacha_Maou,
		Gacha_N_R,
		Gacha_SR,
		Gacha_UR,
		Gacha_Lot,
		Gacha_Lot2,
		Gacha_Egg2,
		Gacha_panel_Enter,
		Gacha_Panel_Exit,
		Gacha_Panel_GetNormal,
		Gacha_Panel_GetRare,
		Gacha_Panel_Select01,
		Gacha_Panel_Select02,
		Gacha_Panel_SelectStop,
		Gacha_Fukubiki_Ball,
		Gacha_Fukubiki_Dooropen,
		Gacha_Fukubiki_Kaiten_Lp,
		Gacha_Fukubiki_Maou_Open,
		Gacha_Fukubiki_Start,
		Gacha_Fukubiki_Ball_Fall,
		Gacha_Scratch_Scratchmask,
		Gacha_Darts_Cutin_Orange,
		Gacha_Darts_Cutin_Rainbow,
		Gacha_Darts_Hit_Normal,
		Gacha_Darts_Hit_Rainbow,
		Gacha_Darts_Rotate_Loop,
		Gacha_Stamp_Zoom,
	}

	public enum PANELGACHA_SE {
		PanelGacha_RouletSpUp,
		PanelGacha_RouletSpDown,
		PanelGacha_HitRar1,
		PanelGacha_HitRar2,
		PanelGacha_HitRar3,
		PanelGacha_HitRar4,
	}

	public enum POWERUP_SE {
		Kyoka_00,
		Kyoka_01,
		Kyoka_02,
		Kyoka_03,
		Kyoka_04,
		Kyoka_05,
		Kyoka_06,
		Kyoka_Dragon,
		Kyoka_Dragon_B,
	}

	/// <summary>
	/// This picks the file name pattern in PlayGuildBattleSE rather than naming a file; the number
	/// in the name comes from the id argument.
	/// </summary>
	public enum GUILD_BATTLE_SE {
		Common,
		T3D,
		T2D,
	}

	public enum UI_SE {
		OK,
		Cancel,
		Drive,
		Start,
		Select,
		LoginBonus,
		NewInfo,
		Potential,
	}

	public enum GUILD_BATTLE_EVENT_KING_SE {
		Fevnir_Env,
		Fevnir_Damage,
		Fevnir_Charge,
		Fevnir_Attack_A,
		Fevnir_Attack_B,
		Fevnir_Revive,
		Fevnir_Break,
		Fevnir_Wake,
		Fevnir_Physic,
		Fevnir_Magic,
		Fevnir_Gekiha,
		Fevnir_Hukkatsu,
		Fevnir_DoragonHit,
		Fevnir_OwnDamage,
	}

	public enum SCOUT_RUSH_EVENT_SE {
		ScoutRush_CriticalRush,
		ScoutRush_Damage_A,
		ScoutRush_Damage_B,
		ScoutRush_Env,
		ScoutRush_GateJump,
		ScoutRush_HeroDive,
		ScoutRush_HeroNotice,
		ScoutRush_ItemFlash,
		ScoutRush_ItemGet,
		ScoutRush_KomaHit_A,
		ScoutRush_KomaHit_B,
		ScoutRush_Lose,
		ScoutRush_SlimeBurst,
		ScoutRush_Win_A,
		ScoutRush_Win_B,
		ScoutRush_Worry,
	}

	/// <summary>
	/// Both paths are relative to the external resources root, and the trailing slash lets a file
	/// name be appended directly.
	/// </summary>
	private const string BGM_PATH = "asset_bundle/sounds/bgm/";
	private const string SE_PATH = "asset_bundle/sounds/se/";
	private const string VOLUME_KEY = "audio_volume";

	/// <summary>
	/// Played directly for BGM.Title, with no file load.
	/// </summary>
	public AudioClip InitialBGM;
	public AudioClip SE_START;

	/// <summary>
	/// Base volumes from the settings. A fade lowers _BGMVolume in place, so it can go below zero
	/// until CancelFade or a reset reloads it.
	/// </summary>
	private float _SEVolume;
	private float _BGMVolume;

	public float SEVolume {
		get {
			return this._SEVolume;
		}
		private set {
			this._SEVolume = value;
		}
	}

	public float BGMVolume {
		get {
			return this._BGMVolume;
		}
		private set {
			this._BGMVolume = value;
		}
	}

	public AudioListener audioListener;
	public AudioSource bgmAudioSource;
	/// <summary>
	/// Holds the last requested track. It is set before the file finishes loading, and PlayBGM
	/// compares against it to ignore a repeated request.
	/// </summary>
	BGM currentBGM;
	public AudioSource seAudioSource;
	private AudioSource uiSeAudioSource;

	/// <summary>
	/// Handle of the most recent fade, which CancelFade uses to stop it.
	/// </summary>
	private Coroutine fadeCoroutine;
	/// <summary>
	/// Set while a download runs; downloadSoundsImpl clears it when it finishes or stops on a
	/// connection error.
	/// </summary>
	private Coroutine<DownloadProgressCtrl.DOWNLOAD_ERROR> downloadSoundsCoroutine;

	/// <summary>
	/// Clips loaded by ShotSE, keyed by the ToString text of the requested value; DestoryCachedSE
	/// clears it.
	/// </summary>
	Dictionary<string, AudioClip> _cacheSes = new Dictionary<string, AudioClip>();

	/// <summary>
	/// Copies the stored volumes onto the sources. The mute setting mutes only the BGM and main SE
	/// sources and leaves their volumes as they are.
	/// </summary>
	private void Start() {
		Debug.Log("Start Audio Manager");
		SEVolume = loadSEVolume();
		BGMVolume = loadBGMVolume();
		Debug.Log("volume:" + SEVolume);
		seAudioSource.volume = SEVolume;
		bgmAudioSource.volume = BGMVolume;
		if (LocalSetting.GetIsBGMSEMute()) {
			bgmAudioSource.mute = true;
			seAudioSource.mute = true;
		}
	}
	
	/// <summary>
	/// Re-reading the setting undoes temporary values, such as a per-call volumeFactor that PlaySE
	/// left on seAudioSource.
	/// </summary>
	public void ResetSEVolume(){
		SEVolume = loadSEVolume();
		seAudioSource.volume = SEVolume;
	}

	public void ResetBGMVolume() {
		BGMVolume = loadBGMVolume();
		bgmAudioSource.volume = BGMVolume;
	}
	
	/// <summary>
	/// Saves the value and applies it at once; later plays multiply it by their volumeFactor.
	/// </summary>
	public void saveSEVolume(float volume){
		Setting.Audio.SEVolume = volume;
		SEVolume = volume;
		seAudioSource.volume = volume;
	}

	public void saveBGMVolume(float volume) {
		Setting.Audio.BGMVolume = volume;
		BGMVolume = volume;
		bgmAudioSource.volume = volume;
	}
	
	float loadSEVolume(){
		return Setting.Audio.SEVolume;
		
	}
	float loadBGMVolume() {
		return Setting.Audio.BGMVolume;
	}

	public float getSEVolume(){
		return SEVolume;
	}

	public float getBGMVolume() {
		return BGMVolume;
	}

	/// <summary>
	/// Fades the current BGM out and then switches to bgm. Yielding the returned Coroutine waits
	/// until the new track's load has been started, not until it plays.
	/// </summary>
	public Coroutine PlayBgmWithFade(BGM bgm) {
		fadeCoroutine = this.StartCoroutine (playBgmWithFadeImpl(bgm));
		return fadeCoroutine;
	}

	/// <summary>
	/// Stopping a fade part-way would leave the music quiet, so the saved volume is reloaded and
	/// reapplied. Nothing happens when no fade is recorded.
	/// </summary>
	public void CancelFade() {
		if (fadeCoroutine != null) {
			this.StopCoroutine (fadeCoroutine);
			fadeCoroutine = null;
			BGMVolume = loadBGMVolume ();
			bgmAudioSource.volume = BGMVolume;
		}
	}

	public Coroutine Fade(System.Action callback = null) {
		fadeCoroutine = this.StartCoroutine(fadeImpl(callback));
		return fadeCoroutine;
	}

	/// <summary>
	/// Lowers the volume by 0.01 each frame until it is below zero, so from 0.5 this takes about 50
	/// frames. The callback runs one frame later. The music is silenced, not stopped.
	/// </summary>
	IEnumerator fadeImpl(System.Action callback = null) {
		while (true) {
			BGMVolume -= 0.01f;
			bgmAudioSource.volume = BGMVolume;
			if (BGMVolume < 0) {
				break;
			}
			yield return null;
		}
		yield return null;
		if (callback != null) {
			callback ();
		}
	}

	/// <summary>
	/// Uses the same per-frame ramp as fadeImpl and then calls PlayBGM, whose CancelFade restores
	/// the saved volume for the new track.
	/// </summary>
	IEnumerator playBgmWithFadeImpl(BGM bgm) {
		while (true) {
			BGMVolume -= 0.01f;
			bgmAudioSource.volume = BGMVolume;
			if (BGMVolume < 0) {
				break;
			}
			yield return null;
		}
		this.PlayBGM (bgm);
	}

	public void PlayBGM(BGM bgm){
		// This runs before the same-track check, so a repeated request still restores the saved
		// volume after a fade.
		CancelFade ();
		Debug.Log (bgm.ToString ());
		// A request for the track already set does nothing, so callers can repeat it without
		// restarting the music.
		if (bgm == currentBGM) {
			return;
		}
		currentBGM = bgm;
		if (bgm == BGM.None) {
			StopBGM ();
			return;
		}
		string bgmName = string.Empty;
		switch (bgm) {
		case BGM.Title:
			playBgm (InitialBGM);
			return;
		case BGM.HomeNormal:
			bgmName = "bgm_02";
			break;
		case BGM.HomeFever:
			bgmName = "bgm_03";
			break;
		case BGM.BeastBattleNormal:
			bgmName = "bgm_04";
			break;
		case BGM.BeastBattleWin:
			bgmName = "bgm_05";
			break;
		case BGM.GuildBattleNormal:
			bgmName = "bgm_06";
			break;
		case BGM.GuildBattleHurry:
			bgmName = "bgm_07";
			break;
		case BGM.GachaTop:
			bgmName = "bgm_08";
			break;
		case BGM.GuildTop:
			bgmName = "bgm_10";
			break;
		case BGM.Others:
			bgmName = "bgm_11";
			break;
		case BGM.GachaResult:
			bgmName = "bgm_12";
			break;
		case BGM.GachaStart:
			bgmName = "bgm_13";
			break;
		case BGM.GuildBattleEventKingWeb:
			bgmName = "bgm_14";
			break;
		case BGM.GuildBattleEventKingPage:
			bgmName = "bgm_15";
			break;
		case BGM.ScoutRushEventHeroEnter:
			bgmName = "bgm_16";
			break;
		case BGM.ScoutRushEventEnemyEnter:
			bgmName = "bgm_17";
			break;
		case BGM.GachaDartsLoop:
			bgmName = "bgm_18";
			break;
		}
		var path = BGM_PATH + bgmName;
		StartCoroutine (playBgmImpl (path));
	}

	/// <summary>
	/// UnloadUnusedAssets afterwards lets the previous clip be freed once the source no longer
	/// references it.
	/// </summary>
	void playBgm(AudioClip clip) {
		bgmAudioSource.clip = clip;
		bgmAudioSource.Play ();
		Resources.UnloadUnusedAssets ();
	}

	IEnumerator playBgmImpl(string filePath) {
		string path = "file://" + WhSingletonMonoBehaviour<ApplicationManager>.Instance.GetAppExtenalResourcesRootPath() + "/" +filePath+ ".mp3";
		var www = new WWW(path);
		yield return www;
		if (www.error == null) {
			// The false argument asks for a non-3D clip.
			var clip = www.GetAudioClip(false);
			if (clip != null) {
				bgmAudioSource.clip = clip;
				bgmAudioSource.Play ();
				Resources.UnloadUnusedAssets ();
			}
		} else {
			Debug.Log (www.error);
		}
	}

	/// <summary>
	/// Resetting currentBGM lets the next PlayBGM call with the same track start it again.
	/// </summary>
	public void StopBGM() {
		bgmAudioSource.Stop ();
		currentBGM = BGM.None;
	}

	/// <summary>
	/// SEを再生する
	/// </summary>
	/// <param name="se">SE</param>
	public void PlayGuildBattleSE(GUILD_BATTLE_SE se, int id, int count = 0){
		// For example, Common with id 7 gives se_battle_07, T2D with id 123 gives se_2D_00123, and
		// a count of 2 appends _2. An id longer than the format keeps all its digits.
		var seName = string.Empty;
		switch (se) {
		case GUILD_BATTLE_SE.Common :
			seName = "se_battle_" + string.Format ("{0:00}", id);
			break;
		case GUILD_BATTLE_SE.T2D :
			seName = "se_2D_" + string.Format ("{0:00000}", id);
			break;
		case GUILD_BATTLE_SE.T3D :
			seName = "se_3D_" + string.Format ("{0:00000}", id);
			break;
		}
		if (count > 0) {
			seName += "_" + count;
		}
		this.PlaySE (seName);
	}

	public void PlayIntroSE(INTRO_SE se, float volumeFactor = 1){
		var seName = "se_" + se.ToString ().ToLower ();
		this.PlaySE (seName, volumeFactor);
	}

	public void PlayHomeSE(HOME_SE se, float volumeFactor = 1){
		var seName = "se_" + se.ToString ().ToLower ();
		this.PlaySE (seName, volumeFactor);
	}

	public void PlayGachaSE(GACHA_SE se, float volumeFactor = 1){
		var seName = "se_" + se.ToString ().ToLower ();
		this.PlaySE (seName, volumeFactor);
	}

	public void PlayPowerupSE(POWERUP_SE se, float volumeFactor = 1){
		var seName = "se_" + se.ToString ().ToLower ();
		this.PlaySE (seName, volumeFactor);
	}

	public void PlayUiSE(UI_SE se, float volumeFactor = 1){
		var seName = "se_" + se.ToString ().ToLower ();
		this.PlaySE (seName, volumeFactor);
	}

	public void PlayGuildBattleEventKingSE(GUILD_BATTLE_EVENT_KING_SE se, float volumeFactor = 1) {
		var seName = "se_" + se.ToString ().ToLower ();
		this.PlaySE (seName, volumeFactor);
	}

	public void PlayScoutRushEventSE(SCOUT_RUSH_EVENT_SE se, float volumeFactor = 1) {
		var seName = "se_" + se.ToString ().ToLower ();
		this.PlaySE (seName, volumeFactor);
	}

	/// <summary>
	/// Plays an already loaded clip with no wait, and a null clip is ignored. The pitch and volume
	/// written to the shared SE source stay until the next play or ResetSEVolume.
	/// </summary>
	public void PlaySE(AudioClip audio, float volumeFactor = 1, float pitch = 1) {
		if (audio != null) {
			seAudioSource.pitch = pitch;
			seAudioSource.volume = SEVolume * volumeFactor;
			seAudioSource.PlayOneShot(audio);
		}
	}

	/// <summary>
	/// The volume is fixed when the request is made, before the load finishes.
	/// </summary>
	public void PlaySE(string clipPath, float volumeFactor = 1){
		StartCoroutine(playSEImpl(SE_PATH + clipPath, SEVolume * volumeFactor));
	}

	/// <summary>
	/// Each call reads the file again, because this path uses no cache, unlike ShotSE. The pitch is
	/// reset to 1 when the clip plays.
	/// </summary>
	IEnumerator playSEImpl(string clipPath, float volume, float pitch = 1) {
		Debug.Log("PLAY " + clipPath);
		string path = "file://" + WhSingletonMonoBehaviour<ApplicationManager>.Instance.GetAppExtenalResourcesRootPath() + "/" +clipPath+ ".mp3";
		var www = new WWW(path);
		yield return www;
		if (www.error == null) {
			var clip = www.GetAudioClip(false);
			if (clip != null) {
				seAudioSource.pitch = pitch;
				seAudioSource.volume = volume;
				seAudioSource.PlayOneShot(clip);
			}
		} else {
			Debug.Log (www.error);
		}
	}
	
	/// <summary>
	/// Returns the request without waiting; the caller must yield it or check isDone before reading
	/// the clip.
	/// </summary>
	public WWW LoadUISEAudioClip(UI_SE se){
		string clipPath = SE_PATH  + "se_" + se.ToString ().ToLower ();
		string path = "file://" + WhSingletonMonoBehaviour<ApplicationManager>.Instance.GetAppExtenalResourcesRootPath() + "/" + clipPath + ".mp3";
		return new WWW(path);
	}
	
	/// <summary>
	/// Meant to run under StartCoroutine. After the load it yields the AudioClip as its last value,
	/// which the caller reads from Current. On error nothing more is yielded and the error is
	/// logged.
	/// </summary>
	public IEnumerator LoadSEAudioClip(string seName){
		string clipPath = SE_PATH  + "se_" + seName.ToLower();
		string path = "file://" + WhSingletonMonoBehaviour<ApplicationManager>.Instance.GetAppExtenalResourcesRootPath() + "/" + clipPath + ".mp3";
		var www = new WWW(path);
		yield return www;
		if (www.error == null) {
			var audio = www.GetAudioClip(false);
			yield return audio;
		}
		else {
			Debug.LogError(www.error);
		}
	}

	/// <summary>
	/// Starts the download and keeps the handle for isDownloading and CancelDownloading. The
	/// DOWNLOAD_ERROR value yielded last is the coroutine's result.
	/// </summary>
	public Coroutine<DownloadProgressCtrl.DOWNLOAD_ERROR> DownloadSounds(bool onlyInitialResource, bool stopOnError = true , System.Action updateDownloadProgress = null) {
		downloadSoundsCoroutine = this.StartCoroutine<DownloadProgressCtrl.DOWNLOAD_ERROR>(downloadSoundsImpl(onlyInitialResource, stopOnError, updateDownloadProgress));
		return downloadSoundsCoroutine;
	}

	public bool isDownloading() {
		return downloadSoundsCoroutine != null;
	}

	public void CancelDownloading() {
		if (isDownloading()) {
			downloadSoundsCoroutine.Cancel();
		}
	}

	/// <summary>
	/// Checks the disk on every call, so the count drops as files are written.
	/// </summary>
	public int GetTotalDownloadCount(bool onlyInitialResource) {
		return NeedDownloadSounds(onlyInitialResource).Count;
	}

	IEnumerator downloadSoundsImpl(bool onlyInitialResource, bool stopOnError = true, System.Action updateDownloadProgress = null) {
		// Each file gets up to three attempts, and a timeout or any WWW error starts a new
		// request.
		var maxRetryCount = 3;
		var needDownloadSounds = NeedDownloadSounds(onlyInitialResource);
		var totalNeedDownloadCount = needDownloadSounds.Count;
		
		// The directory step runs inside try/catch and the yield comes after it, because C# does
		// not allow yield return inside a try block that has a catch clause.
		bool ioError = false;
		try {
			string bgmDirectoryPath = Path.Combine(WhSingletonMonoBehaviour<ApplicationManager>.Instance.GetAppExtenalResourcesRootPath(), BGM_PATH);
			string seDirectoryPath = Path.Combine(WhSingletonMonoBehaviour<ApplicationManager>.Instance.GetAppExtenalResourcesRootPath(), SE_PATH);
		
			if (!Directory.Exists(bgmDirectoryPath)) {
				Directory.CreateDirectory(bgmDirectoryPath);
			}
		
			if (!Directory.Exists(seDirectoryPath)) {
				Directory.CreateDirectory(seDirectoryPath);
			}
		} catch (IOException e) {
			ioError = true;
			Debug.Log(e.ToString());
		}
		if (ioError) {
			yield return DownloadProgressCtrl.DOWNLOAD_ERROR.IOError;
			yield break;
		}
		
		foreach (var s in needDownloadSounds) {
			// The same relative path is used for the server URL and for the local file, so
			// NeedDownloadSounds finds the file on its next check.
			var commonFileName = "asset_bundle/sounds/" + s.GetKindName() + "/" + s.FileName;
			var remoteFileName = WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.UrlBase() + commonFileName;
			var success = false;
			
			WWW www = null;
			for (int retryCount = 0; retryCount < maxRetryCount; retryCount++) {
				www = new WWW(remoteFileName);
				var requestStartTime = Time.time;
				var isTimeout = false;
				// Polls every frame and compares the elapsed Time.time with the API timeout limit.
				while (!www.isDone) {
					if (Time.time - requestStartTime > WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.TIMEOUT_LIMIT_SECONDS) {
						Debug.Log("timeout");
						isTimeout = true;
						break;
					}
					yield return 0;
				}
				
				if (isTimeout || !string.IsNullOrEmpty(www.error)) {
					continue;
				}
				
				success = true;
				break;
			}
			
			// When stopOnError is false, a file that failed every attempt is skipped and the loop
			// goes on to the next file.
			if (stopOnError && !success) {
				downloadSoundsCoroutine = null;
				yield return DownloadProgressCtrl.DOWNLOAD_ERROR.ConnectinonError;
				yield break;
			}
			
			if (success) {
				ioError = false;
				try {
					IOUtil.FileWriteAllBytes( Path.Combine(WhSingletonMonoBehaviour<ApplicationManager>.Instance.GetAppExtenalResourcesRootPath(), commonFileName), www.bytes);
				} catch (IOException e) {
					ioError = true;
					Debug.Log(e.ToString());
				}
				if (ioError) {
					yield return DownloadProgressCtrl.DOWNLOAD_ERROR.IOError;
					yield break;
				}
			}
			// The 0.1 second pause spaces the requests apart. The progress callback runs once for
			// each listed file that the loop gets past.
			www.Dispose();
			yield return new WaitForSeconds(0.1f);
			if (updateDownloadProgress != null) {
				updateDownloadProgress();
			}
		}
		
		downloadSoundsCoroutine = null;
		// None is the result that callers read from the returned Coroutine.
		yield return DownloadProgressCtrl.DOWNLOAD_ERROR.None;
	}
	
	/// <summary>
	/// Only the file's presence is checked, so any existing file is skipped whatever its content.
	/// With onlyInitialResource set, only models flagged InitResource are considered.
	/// </summary>
	private List<Sound> NeedDownloadSounds(bool onlyInitialResource) {
		var needDownloadSound = new List<Sound>();
		List<Sound> targetSounds = null;
		if (onlyInitialResource) {
			targetSounds = Sound.Where(s => (s.InitResource)).ToList();
		} else {
			targetSounds = Sound.Models.ToList();
		}
		foreach (Sound s in targetSounds) {
			var commonFileName = "asset_bundle/sounds/" + s.GetKindName() + "/" + s.FileName;
			var localFileName = WhSingletonMonoBehaviour<ApplicationManager>.Instance.GetAppExtenalResourcesRootPath() + "/" + commonFileName;
			if (File.Exists(localFileName)) {
				continue;
			}
			needDownloadSound.Add(s);
		}
		return needDownloadSound;
	}

	/// <summary>
	/// Plays any value whose ToString, lowercased and prefixed with se_, names an SE file; for
	/// example HOME_SE.LevelUp plays se_levelup. Loaded clips are cached under that text.
	/// </summary>
	public void ShotSE<T>(T se, float volumeFactor = 1.0f) {
		this.StartCoroutine(this.ShotSEImpl<T>(se, volumeFactor));
	}

	IEnumerator ShotSEImpl<T>(T se, float volumeFactor) {
		var key = se.ToString ();
		// A failed load caches null, which this lookup treats as missing, so the file is tried
		// again on the next call.
		var clip = this._cacheSes.GetValueOrDefault (key, null);
		if (clip == null) {
			var waitor = Instance.LoadSEAudioClip (key);
			yield return this.StartCoroutine (waitor);
			// Current holds the clip only when loading succeeded; otherwise the as cast gives
			// null.
			clip = waitor.Current as AudioClip;
			this._cacheSes [key] = clip;
		}
		if (clip != null) {
			Instance.PlaySE(clip, volumeFactor);
		}
	}

	public void DestoryCachedSE(){
		// 1度でもLoadされているSEをMemoryから削除
		this._cacheSes.Clear();
		// Dropping every reference before UnloadUnusedAssets lets the cached clips be freed.
		this._cacheSes = new Dictionary<string, AudioClip>();
		Resources.UnloadUnusedAssets();
	}
}
