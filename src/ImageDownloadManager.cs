/*
 * Downloads game images on demand, saves them under versioned folders on the device and decodes
 * them into textures held in static caches. Every entry point first builds an ImageInfo with a
 * CreateImageInfo overload, which fixes the file name, the folder base and the version. It then
 * checks the local path with IsImageFileExist, runs Download only when that exact version is
 * missing, and decodes through the private LoadTexture into imageTextures or the persistent
 * dontDestoryImageTextures cache. The CreateAtlas overloads pack many such images into one NGUI
 * UIAtlas and name each sprite by its ImageInfo.cacheKey, so the UISprite overloads of LoadTexture
 * can later point a sprite at it. Stamp atlases are cached per group, and a shared flag makes
 * their builds run one at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using System.Security.Cryptography;
using System.Linq;
using System.Text;

/// <summary>
/// Every public loader keeps the same order: build the ImageInfo, download only when the file for
/// that version is absent, then decode from the cache or disk. The ImageInfo fixes both the server
/// path and the local path, so a change to how one is built changes where files are looked for;
/// files saved under an earlier naming are then not found again.
/// </summary>
public class ImageDownloadManager : WhSingletonMonoBehaviour<ImageDownloadManager>
{
    /// <summary>
    /// Upper bound in pixels for a packed card or icon atlas, and the base that
    /// MaxCardCountToCreateAtlas divides by the sprite size.
    /// </summary>
    private const int MAX_ATLAS_SIZE = 2048;
    /// <summary>
    /// Passing -1 keeps the decoded image at its own size, because LoadLocalTexture resizes only
    /// when width and height are both above zero; the atlas builder replaces -1 with the first
    /// texture's size.
    /// </summary>
    public const int NO_RESIZE = -1;

    /// <summary>
    /// Static cache of decoded textures keyed by ImageInfo.cacheKey and shared by every caller;
    /// ClearAllTextureMemory and the ClearTextureMemory overloads destroy entries here.
    /// </summary>
    private static Dictionary<string, Texture> imageTextures = new Dictionary<string, Texture>();
    /// <summary>
    /// Cache that LoadTexture switches to when isDontDestroy is true (combined card and beast
    /// images, small icons); no method in this class clears it, so those textures stay loaded.
    /// </summary>
    private static Dictionary<string, Texture> dontDestoryImageTextures = new Dictionary<string, Texture>();

    /// <summary>
    /// Inspector values that, in a debug build with SHOW_TEST_IMAGES set, replace the real image
    /// number, evolution step and version in the card and beast CreateImageInfo overloads, so every
    /// unit shows the same test image.
    /// </summary>
    [SerializeField] private int TEST_IMAGE_NUMBER;
    [SerializeField] private int TEST_EVOL_STEP;
    [SerializeField] private int TEST_VIRSION_NUMBER;
    /// <summary>
    /// Icon id that Icon.Find looks up in place of every requested icon under the same debug
    /// switch.
    /// </summary>
    [SerializeField] private int TEST_ICON_ID;
    [SerializeField] private bool SHOW_TEST_IMAGES;

    /// <summary>
    /// ES2 key holding the Unix time of the last banner folder wipe; DeleteBannerDirectroy adds
    /// MIN_DELETE_DAYS to it to decide whether to wipe again.
    /// </summary>
    private const string DELETE_BANNERS_DIRECTORY_DATE_KEY = "delete_banners_directory_date";
    private const int MIN_DELETE_DAYS = 10;

    /// <summary>
    /// Counts the backgrounds whose file for the current version is not on disk;
    /// downloadAllBackgroundImagesImpl makes one UpdateDownloadProgress call per file it downloads,
    /// so this is the total that progress runs up to when every download succeeds.
    /// </summary>
    public int GetTotalBackgroundImageDownloadCount()
    {
        int totalImageFileNotExistCount = 0;
        // BG_KIND.None is skipped; every other value is treated as a downloadable background.
        foreach(BG_KIND bgKind in System.Enum.GetValues(typeof(BG_KIND)))
        {
            if(bgKind == BG_KIND.None)
            {
                continue;
            }
            ImageInfo imageInfo = CreateImageInfo(bgKind);
            if(IsImageFileExist(imageInfo) == false)
            {
                totalImageFileNotExistCount++;
            }
        }
        return totalImageFileNotExistCount;
    }

    /// <summary>
    /// Runs the background download as a typed coroutine, so the caller can wait on it and then
    /// read a DOWNLOAD_ERROR, which is None once every missing background was saved.
    /// </summary>
    public Coroutine<DownloadProgressCtrl.DOWNLOAD_ERROR> DownloadAllBackgroundImages(System.Action UpdateDownloadProgress)
    {
        return this.StartCoroutine<DownloadProgressCtrl.DOWNLOAD_ERROR>(this.downloadAllBackgroundImagesImpl(UpdateDownloadProgress));
    }

    /// <summary>
    /// Downloads the missing backgrounds one at a time in enum order. Files already present are
    /// skipped without a progress call, so the number of progress calls matches
    /// GetTotalBackgroundImageDownloadCount.
    /// </summary>
    private IEnumerator downloadAllBackgroundImagesImpl(System.Action UpdateDownloadProgress) {

        Coroutine<DownloadProgressCtrl.DOWNLOAD_ERROR> downloadErrorCoroutine = null;
        foreach(BG_KIND bgKind in System.Enum.GetValues(typeof(BG_KIND))) {
            if(bgKind == BG_KIND.None) {
                continue;
            }
            ImageInfo imageInfo = CreateImageInfo(bgKind);
            if(IsImageFileExist(imageInfo)) {
                continue;
            }
            // Each download gets its own typed coroutine, so the DOWNLOAD_ERROR that Download
            // yields last can be read through Value once Wait finishes.
            downloadErrorCoroutine = this.StartCoroutine<DownloadProgressCtrl.DOWNLOAD_ERROR>(Download(imageInfo));
            yield return downloadErrorCoroutine.Wait;
            // The first failure ends the loop: that error is yielded as this coroutine's result
            // and the rest are left for a later run. Progress is reported only after a download
            // succeeds.
            if(downloadErrorCoroutine.Value != DownloadProgressCtrl.DOWNLOAD_ERROR.None) {
                yield return downloadErrorCoroutine.Value;
                yield break;
            }
            UpdateDownloadProgress();
        }
        // Reached only when every attempted download succeeded, including the case where nothing
        // was missing.
        yield return DownloadProgressCtrl.DOWNLOAD_ERROR.None;
    }

    /// <summary>
    /// Builds one atlas from the cards' images. Images are fetched one after another and decoded
    /// into a local dictionary, not the shared cache, so duplicate cards in the list share one
    /// sprite and an image that fails to decode gets no sprite. MaxCardCountToCreateAtlas gives how
    /// many sprites of a given size fill the 2048 square.
    /// </summary>
    public IEnumerator CreateAtlas(List<Card> cardList, CARD_PING_TYPE type, int width = NO_RESIZE, int height = NO_RESIZE, Action<UIAtlas> onCreateAtlas = null)
    {
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        foreach (Card card in cardList)
        {
            ImageInfo info = CreateImageInfo(card, type);

            if (IsImageFileExist(info) == false)
            {
                // Download runs with this same ImageInfo, so the fetched bytes are on
                // info.imageBinary and LoadTexture decodes them without reading the saved file
                // back.
                yield return StartCoroutine(Download(info));
            }

            // The return value is not needed: LoadTexture stores the texture in textures under
            // info.cacheKey, and that key becomes the sprite name in the atlas.
            LoadTexture(info, width, height, false, textures);
        }

        // Yields one more frame after the last load; the packing below then runs synchronously
        // within a single frame.
        yield return null;
        CreateAtlas(textures, width, height, onCreateAtlas);
    }

    /// <summary>
    /// Same flow as the Card overload, with beast file names taken from BEAST_PING_TYPE.
    /// </summary>
    public IEnumerator CreateAtlas(List<Beast> cardList, BEAST_PING_TYPE type, int width = NO_RESIZE, int height = NO_RESIZE, Action<UIAtlas> onCreateAtlas = null)
    {
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        foreach (Beast card in cardList)
        {
            ImageInfo info = CreateImageInfo(card, type);

            if (IsImageFileExist(info) == false)
            {
                yield return StartCoroutine(Download(info));
            }

            LoadTexture(info, width, height, false, textures);
        }

        yield return null;
        CreateAtlas(textures, width, height, onCreateAtlas);
    }

    /// <summary>
    /// Same flow for mixed units; FileNameBase(IUnit) picks the evolution step by IsBeast, and a
    /// non-beast unit that is not a Card throws when its name is built.
    /// </summary>
    public IEnumerator CreateAtlas(List<IUnit> cardList, CARD_PING_TYPE type, int width = NO_RESIZE, int height = NO_RESIZE, Action<UIAtlas> onCreateAtlas = null)
    {
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        foreach (IUnit card in cardList)
        {
            ImageInfo info = CreateImageInfo(card, type);

            if (IsImageFileExist(info) == false)
            {
                yield return StartCoroutine(Download(info));
            }

            LoadTexture(info, width, height, false, textures);
        }

        yield return null;
        CreateAtlas(textures, width, height, onCreateAtlas);
    }

    /// <summary>
    /// Same flow for item icons resolved through Icon.GetItemIcon; an item whose icon is null gives
    /// an ImageInfo with none of its fields set here.
    /// </summary>
    public IEnumerator CreateAtlas(List<Item> itemList, ICON_PING_TYPE type, int width = NO_RESIZE, int height = NO_RESIZE, Action<UIAtlas> onCreateAtlas = null)
    {
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        foreach (Item item in itemList)
        {
            ImageInfo info = CreateImageInfo(item, type);

            if (IsImageFileExist(info) == false)
            {
                yield return StartCoroutine(Download(info));
            }

            LoadTexture(info, width, height, false, textures);
        }

        yield return null;
        CreateAtlas(textures, width, height, onCreateAtlas);
    }

    /// <summary>
    /// Same flow for skill icons resolved through Icon.GetSkillIcon.
    /// </summary>
    public IEnumerator CreateAtlas(List<Skill> skillList, ICON_PING_TYPE type, int width = NO_RESIZE, int height = NO_RESIZE, Action<UIAtlas> onCreateAtlas = null)
    {
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        foreach (Skill card in skillList)
        {
            ImageInfo info = CreateImageInfo(card, type);

            if (IsImageFileExist(info) == false)
            {
                yield return StartCoroutine(Download(info));
            }

            LoadTexture(info, width, height, false, textures);
        }

        yield return null;
        CreateAtlas(textures, width, height, onCreateAtlas);
    }

    /// <summary>
    /// Same flow for heart icons resolved through Icon.GetHeartIcon.
    /// </summary>
    public IEnumerator CreateAtlas(List<Position> positionList, ICON_PING_TYPE type, int width = NO_RESIZE, int height = NO_RESIZE, Action<UIAtlas> onCreateAtlas = null)
    {
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        foreach (Position position in positionList)
        {
            ImageInfo info = CreateImageInfo(position, type);

            if (IsImageFileExist(info) == false)
            {
                yield return StartCoroutine(Download(info));
            }

            LoadTexture(info, width, height, false, textures);
        }

        yield return null;
        CreateAtlas(textures, width, height, onCreateAtlas);
    }

    /// <summary>
    /// Built stamp atlases per group; they stay here until ReleaseStampAtlas or
    /// ReleaseStampAtalases destroys them.
    /// </summary>
    private Dictionary<StampGroup, UIAtlas> stampAtlases = new Dictionary<StampGroup, UIAtlas>();
    /// <summary>
    /// True while a stamp atlas is being built, so concurrent CreateAtlas(StampGroup) coroutines
    /// run one at a time; waiting calls check it once per frame.
    /// </summary>
    private bool isCreateAtlasStarted;

    /// <summary>
    /// Returns the cached atlas for the group or builds one from the group's single stamp sheet.
    /// The sheet is laid out as a grid of 256-pixel cells, four per row, in the order of
    /// stampGroup.Stamps.
    /// </summary>
    public IEnumerator CreateAtlas(StampGroup stampGroup, Action<UIAtlas> onCreateAtlas = null)
    {
        // Nothing yields between the last check of the flag and setting it below, so two
        // coroutines cannot both get past this point in the same frame.
        while (isCreateAtlasStarted)
        {
            yield return null;
        }
        isCreateAtlasStarted = true;

        // A cached atlas for the group is handed back as is. onCreateAtlas is called here and
        // below only when a callback was passed.
        if (stampAtlases.ContainsKey(stampGroup))
        {
            if (onCreateAtlas != null)
                onCreateAtlas(stampAtlases[stampGroup]);
            isCreateAtlasStarted = false;
            yield break;
        }       

        List<UISpriteData> spriteList = new List<UISpriteData>();
        
        int count = 0;
        int spriteSize = 256;
        int lineCount = 4;

        foreach (Stamp stamp in stampGroup.Stamps)
        {
            UISpriteData spriteData = new UISpriteData();
            spriteData.name = stamp.SpriteName;

            // Cell index to pixel rect: with four per row, stamp 3 starts at (768, 0) and stamp 5
            // at column 1, row 1, so at (256, 256).
            spriteData.SetRect(spriteSize * (count % lineCount), spriteSize * (count / lineCount), spriteSize, spriteSize);

            spriteList.Add(spriteData);
            count++;
        }

        // The atlas is a component on this manager's own game object rather than on a page, so its
        // lifetime follows this manager until it is released.
        var atlas = gameObject.AddComponent<UIAtlas>();        
        var material = new Material(Shader.Find("Unlit/Transparent Colored"));

        // Decodes the sheet into the material in ARGB4444 without resizing; the sprite rects above
        // assume the sheet keeps its original pixel size.
        yield return StartCoroutine(LoadTexture(stampGroup, STAMP_PING_TYPE.Stamp, material));

        atlas.spriteMaterial = material;
        atlas.spriteList = spriteList;
        // Stored before the callback, so a call that was waiting on the flag finds the atlas in
        // the cache and returns it at once.
        stampAtlases[stampGroup] = atlas;

        if (onCreateAtlas != null)
            onCreateAtlas(atlas);
        // The flag is cleared on both completion paths; a waiting call goes on at its next
        // per-frame check.
        isCreateAtlasStarted = false;
    }

    /// <summary>
    /// Destroys and forgets one group's atlas, so a later CreateAtlas for that group rebuilds it
    /// from the sheet; a group with no atlas is ignored.
    /// </summary>
    public void ReleaseStampAtlas(StampGroup stampGroup)
    {
        if (stampAtlases.ContainsKey(stampGroup))
        {
            var atlas = stampAtlases[stampGroup];
            NGUITools.Destroy(atlas);
            stampAtlases.Remove(stampGroup);
        }
    }

    /// <summary>
    /// Destroys every cached stamp atlas and empties the dictionary, so each group is rebuilt on
    /// its next request.
    /// </summary>
    public void ReleaseStampAtalases()
    {
        foreach (var atlas in stampAtlases.Values)
        {
            NGUITools.Destroy(atlas);
        }
        stampAtlases.Clear();
    }

    /// <summary>
    /// Number of width-by-height cells that fit in one 2048 atlas, by integer division: 256×256
    /// gives 8×8 = 64 and 300×400 gives 6×5 = 30. A width or height of zero throws
    /// DivideByZeroException.
    /// </summary>
    public static int MaxCardCountToCreateAtlas(int width, int height)
    {
        int smallWidthCnt = MAX_ATLAS_SIZE / width;
        int smallHeightCnt = MAX_ATLAS_SIZE / height;
        return smallWidthCnt * smallHeightCnt;
    }

// Card

    public Coroutine LoadTexture(IUnit card, CARD_PING_TYPE type, UISprite sprite, UIAtlas atlas)
    {
        // Loads nothing: it points the sprite at an atlas built by CreateAtlas for the same unit
        // kind and type, where sprite names are ImageInfo cache keys, and returns null.
        ImageInfo info = CreateImageInfo(card, type);
        sprite.atlas = atlas;
        sprite.spriteName = info.cacheKey;

        return null;
    }

    public Coroutine LoadTexture(IUnit card, CARD_PING_TYPE type, UISprite sprite, List<UIAtlas> atlases)
    {
        ImageInfo info = CreateImageInfo(card, type);

        foreach (UIAtlas atlas in atlases)
        {
            // The loop does not stop at a match, so when several atlases hold the key the last one
            // wins; when none does, the sprite keeps its old atlas and name.
            if (atlas.GetListOfSprites().Contains(info.cacheKey))
            {
                sprite.atlas = atlas;
                sprite.spriteName = info.cacheKey;
            }
        }

        return null;
    }

// Items

    public Coroutine LoadTexture(Item item, ICON_PING_TYPE type, UISprite sprite, UIAtlas atlas)
    {
        // The sprite name is the icon's cacheKey, so only an atlas built from items with the same
        // ICON_PING_TYPE holds a matching sprite.
        ImageInfo info = CreateImageInfo(item, type);
        sprite.atlas = atlas;
        sprite.spriteName = info.cacheKey;

        return null;
    }
// Skills
    public Coroutine LoadTexture(Skill skill, ICON_PING_TYPE type, UISprite sprite, UIAtlas atlas)
    {
        // Same naming rule as the item overload, using the skill's icon.
        ImageInfo info = CreateImageInfo(skill, type);
        sprite.atlas = atlas;
        sprite.spriteName = info.cacheKey;

        return null;
    }
    // Heart アトラス
    public Coroutine LoadTexture(Position position, ICON_PING_TYPE type, UISprite sprite, UIAtlas atlas)
    {
        // Same naming rule, using the heart icon of the position.
        ImageInfo info = CreateImageInfo(position, type);
        sprite.atlas = atlas;
        sprite.spriteName = info.cacheKey;

        return null;
    }

    /// <summary>
    /// Loader for a folder the caller chooses: baseDirPath becomes folderNameBase unchanged and the
    /// version suffix is appended to it directly, so 'foo_' with version 3 gives the folder
    /// 'foo_03'.
    /// </summary>
    public IEnumerator LoadTexture(string baseDirPath, string fileName, int version, UITexture texture, int width = NO_RESIZE, int height = NO_RESIZE)
    {
        ImageInfo info = CreateImageInfo(baseDirPath, fileName, version);

        if (IsImageFileExist(info) == false)
        {
            // DownloadTexture builds its own ImageInfo, so the bytes it fetches are held there and
            // not on this info; what is decoded below is the file it wrote.
            yield return StartCoroutine(DownloadTexture(baseDirPath, fileName, version));
        }

        // The texture is kept in imageTextures, so ClearAllTextureMemory destroys it even while
        // this UITexture still references it.
        texture.mainTexture = LoadTexture(info, width, height, false, imageTextures);
    }

    public IEnumerator LoadTexture(Setting.User.MiniTutorialType miniTutorialType, int version, UITexture texture, int width = NO_RESIZE, int height = NO_RESIZE)
    {
        ImageInfo info = CreateImageInfo(miniTutorialType, version);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(DownloadTexture(miniTutorialType, version));
        }

        // Uses the non-caching overload: each call decodes a new texture that no cache tracks, so
        // ClearAllTextureMemory does not free it.
        texture.mainTexture = LoadTexture(info, width, height);
    }

    public IEnumerator LoadTexture(IUnit card, CARD_PING_TYPE type, UITexture texture, int width = NO_RESIZE, int height = NO_RESIZE)
    {
        ImageInfo info = CreateImageInfo(card, type);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(DownloadTexture(card, type));
        }

        // isDontDestroy sends Combined images to the persistent cache; every other card type goes
        // to imageTextures.
        texture.mainTexture = LoadTexture(info, width, height, isDontDestroy(type), imageTextures);
    }

    public IEnumerator LoadTexture(IUnit card, BEAST_PING_TYPE type, UITexture texture, int width = NO_RESIZE, int height = NO_RESIZE)
    {
        ImageInfo info = CreateImageInfo(card, type);
        
        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(DownloadTexture(card, type));
        }
        
        // Same cache choice for beasts: only Combined goes to the persistent cache.
        texture.mainTexture = LoadTexture(info, width, height, isDontDestroy(type), imageTextures);
    }

    public IEnumerator LoadTexture(Item item, ICON_PING_TYPE type, UITexture texture, int width = NO_RESIZE, int height = NO_RESIZE)
    {
        ImageInfo info = CreateImageInfo(item, type);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(DownloadTexture(item, type));
        }

        // For ICON_PING_TYPE.Small the texture goes to the persistent cache, which
        // ClearAllTextureMemory leaves alone.
        texture.mainTexture = LoadTexture(info, width, height, isDontDestroy(type), imageTextures);
    }
    //Skill
    public IEnumerator LoadTexture(Skill skill, ICON_PING_TYPE type, UITexture texture, int width = NO_RESIZE, int height = NO_RESIZE)
    {
        ImageInfo info = CreateImageInfo(skill, type);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(DownloadTexture(skill, type));
        }

        texture.mainTexture = LoadTexture(info, width, height, isDontDestroy(type), imageTextures);
    }

    public IEnumerator LoadTexture(Position position, ICON_PING_TYPE type, UITexture texture, int width = NO_RESIZE, int height = NO_RESIZE)
    {
        ImageInfo info = CreateImageInfo(position, type);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(DownloadTexture(position, type));
        }

        texture.mainTexture = LoadTexture(info, width, height, isDontDestroy(type), imageTextures);
    }

    public IEnumerator LoadTexture(Heart heart, UITexture texture, int width = NO_RESIZE, int height = NO_RESIZE)
    {
        ImageInfo info = CreateImageInfo(heart);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(DownloadTexture(heart));
        }

        // Heart labels always go to imageTextures, whatever their size.
        texture.mainTexture = LoadTexture(info, width, height, false, imageTextures);
    }

    public IEnumerator LoadTexture(ScoutEvent scoutEvent, string path, UITexture texture, int width = NO_RESIZE, int height = NO_RESIZE)
    {
        // The path argument is used as the file name inside scout_event/<id>_01, since the scout
        // event version is fixed at 1.
        ImageInfo info = CreateImageInfo(scoutEvent, path);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(DownloadTexture(scoutEvent, path));
        }

        // Non-caching decode, so every call returns a new texture.
        texture.mainTexture = LoadTexture(info, width, height);
    }

    public IEnumerator LoadTexture(GuildBattleEvent battleEvent, UITexture texture, int width = NO_RESIZE, int height = NO_RESIZE)
    {
        ImageInfo info = CreateImageInfo(battleEvent);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(DownloadTexture(battleEvent));
        }

        // Non-caching decode, as for scout events.
        texture.mainTexture = LoadTexture(info, width, height);
    }

    public IEnumerator LoadTexture(UserBoss userBoss, BOSS_PING_TYPE bossType, UITexture texture, int width = NO_RESIZE, int height = NO_RESIZE)
    {
        // The boss folder depends on the boss's level, so a boss that reaches its evolution level
        // switches to a different image set.
        ImageInfo info = CreateImageInfo(userBoss, bossType);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(DownloadTexture(userBoss, bossType));
        }

        texture.mainTexture = LoadTexture(info, width, height, false, imageTextures);
    }

    public IEnumerator LoadTexture(LoginReward loginReward, LOGIN_PING_TYPE loginBonusType, UITexture texture, int width = NO_RESIZE, int height = NO_RESIZE)
    {
        ImageInfo info = CreateImageInfo(loginReward, loginBonusType);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(DownloadTexture(loginReward, loginBonusType));
        }

        texture.mainTexture = LoadTexture(info, width, height, false, imageTextures);
    }

    public IEnumerator LoadTexture(IBanner banner, UITexture texture, int width = NO_RESIZE, int height = NO_RESIZE)
    {
        // Banners are fetched from their own URL and stored as banners/<md5>.png; after
        // DeleteBannerDirectroy clears that folder they are downloaded again on the next request.
        ImageInfo info = CreateImageInfo(banner);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(DownloadTexture(banner));
        }

        texture.mainTexture = LoadTexture(info, width, height, false, imageTextures);
    }

    public IEnumerator LoadTexture(Trophy trophy, UITexture texture, int width = NO_RESIZE, int height = NO_RESIZE)
    {
        ImageInfo info = CreateImageInfo(trophy);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(DownloadTexture(trophy));
        }

        texture.mainTexture = LoadTexture(info, width, height, false, imageTextures);
    }

    public IEnumerator LoadTexture(Title title, UITexture texture, int width = NO_RESIZE, int height = NO_RESIZE)
    {
        ImageInfo info = CreateImageInfo(title);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(DownloadTexture(title));
        }

        texture.mainTexture = LoadTexture(info, width, height, false, imageTextures);
    }

    public IEnumerator LoadTexture(Mission mission, BingoMissionBoard bmb, BINGO_PING_TYPE type, UITexture texture, int width = NO_RESIZE, int height = NO_RESIZE)
    {
        // The version comes from the bingo board and the folder from the mission id.
        ImageInfo info = CreateImageInfo(mission, bmb, type);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(DownloadTexture(mission, bmb, type));
        }

        texture.mainTexture = LoadTexture(info, width, height, false, imageTextures);
    }


    public IEnumerator LoadTexture(IUnit card, CARD_PING_TYPE type, Material material, int width = NO_RESIZE, int height = NO_RESIZE)
    {
        ImageInfo info = CreateImageInfo(card, type);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(DownloadTexture(card, type));
        }

        // Material counterpart of the UITexture loader above, with the same cache choice for
        // Combined.
        material.mainTexture = LoadTexture(info, width, height, isDontDestroy(type), imageTextures);
    }

    public IEnumerator LoadTexture(IUnit card, BEAST_PING_TYPE type, Material material, int width = NO_RESIZE, int height = NO_RESIZE)
    {
        ImageInfo info = CreateImageInfo(card, type);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(DownloadTexture(card, type));
        }

        material.mainTexture = LoadTexture(info, width, height, isDontDestroy(type), imageTextures);
    }

    public IEnumerator LoadTexture(Item item, ICON_PING_TYPE type, Material material, int width = NO_RESIZE, int height = NO_RESIZE)
    {
        ImageInfo info = CreateImageInfo(item, type);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(DownloadTexture(item, type));
        }

        material.mainTexture = LoadTexture(info, width, height, isDontDestroy(type), imageTextures);
    }

    public IEnumerator LoadTexture(Position position, ICON_PING_TYPE type, Material material, int width = NO_RESIZE, int height = NO_RESIZE)
    {
        ImageInfo info = CreateImageInfo(position, type);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(DownloadTexture(position, type));
        }

        // Position icons loaded into a material follow the Small rule for the persistent cache.
        material.mainTexture = LoadTexture(info, width, height, isDontDestroy(type), imageTextures);
    }

    public IEnumerator LoadTexture(UserBoss userBoss, BOSS_PING_TYPE type, Material material, int width = NO_RESIZE, int height = NO_RESIZE)
    {
        ImageInfo info = CreateImageInfo(userBoss, type);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(DownloadTexture(userBoss, type));
        }

        // isDontDestroy(BOSS_PING_TYPE) always returns false, so boss textures always go to
        // imageTextures.
        material.mainTexture = LoadTexture(info, width, height, isDontDestroy(type), imageTextures);
    }

    public IEnumerator LoadTexture(IBanner banner, Material material, int width = NO_RESIZE, int height = NO_RESIZE)
    {
        ImageInfo info = CreateImageInfo(banner);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(DownloadTexture(banner));
        }

        material.mainTexture = LoadTexture(info, width, height, false, imageTextures);
    }

    public IEnumerator LoadTexture(Icon icon, ICON_PING_TYPE type, Material material, int width = NO_RESIZE, int height = NO_RESIZE)
    {
        ImageInfo info = CreateImageInfo(icon, type);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(DownloadTexture(icon, type));
        }

        // Loads the Icon directly, without resolving it from an item, skill or position.
        material.mainTexture = LoadTexture(info, width, height, isDontDestroy(type), imageTextures);
    }

    public IEnumerator LoadTexture(IUnit card, CARD_PING_TYPE type, int width = NO_RESIZE, int height = NO_RESIZE, Action<Texture> callback = null)
    {
        // The callback gets the texture after any download, or null when nothing could be decoded.
        ImageInfo info = CreateImageInfo(card, type);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(DownloadTexture(card, type));
        }

        var tex = LoadTexture(info, width, height, isDontDestroy(type), imageTextures);

        if (callback != null)
            callback(tex);
    }

    public IEnumerator LoadTexture(IUnit card, BEAST_PING_TYPE type, int width = NO_RESIZE, int height = NO_RESIZE, Action<Texture> callback = null)
    {
        ImageInfo info = CreateImageInfo(card, type);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(DownloadTexture(card, type));
        }

        var tex = LoadTexture(info, width, height, isDontDestroy(type), imageTextures);

        if (callback != null)
            callback(tex);
    }

    public IEnumerator LoadTexture(IBanner banner, int width = NO_RESIZE, int height = NO_RESIZE, Action<Texture> callback = null)
    {
        // Same callback form for banners, always cached in imageTextures.
        ImageInfo info = CreateImageInfo(banner);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(DownloadTexture(banner));
        }

        var tex = LoadTexture(info, width, height, false, imageTextures);

        if (callback != null)
            callback(tex);
    }

    //スタンプ画像（UITexture）
    public IEnumerator LoadTexture(StampGroup stampGroup, STAMP_PING_TYPE type, UITexture texture, int width = NO_RESIZE, int height = NO_RESIZE)
    {        
        // Sheet or thumbnail decoded in the default ARGB32 format, unlike the material overload
        // below.
        ImageInfo info = CreateImageInfo(stampGroup, type);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(DownloadTexture(stampGroup, type));
        }

        texture.mainTexture = LoadTexture(info, width, height, false, imageTextures);
    }

    //スタンプ画像（マテリアル）
    public IEnumerator LoadTexture(StampGroup stampGroup, STAMP_PING_TYPE type, Material material, int width = NO_RESIZE, int height = NO_RESIZE)
    {        
        ImageInfo info = CreateImageInfo(stampGroup, type);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(DownloadTexture(stampGroup, type));
        }

        // ARGB4444 uses 16 bits per pixel instead of 32, at the cost of colour depth; a cache hit
        // returns the earlier texture without decoding again, so it keeps whichever format it was
        // first decoded with.
        material.mainTexture = LoadTexture(info, width, height, false, imageTextures, TextureFormat.ARGB4444);
    }

    /// <summary>
    /// Never downloads: it waits a frame and decodes whatever DownloadAllBackgroundImages saved for
    /// the current version, so a background absent from disk leaves no loaded image.
    /// </summary>
    public IEnumerator LoadTexture(BG_KIND bgKind, UITexture texture, int width = NO_RESIZE, int height = NO_RESIZE)
    {
        yield return null;
        ImageInfo info = CreateImageInfo(bgKind);
        texture.mainTexture = LoadTexture(info, width, height, false, imageTextures);
    }

    /// <summary>
    /// Loads the list one card at a time; textures that fail to load are left out, so the callback
    /// list can be shorter than cards and its indexes need not match the cards' indexes.
    /// </summary>
    public IEnumerator LoadTextures(List<Card> cards, CARD_PING_TYPE type, int width = NO_RESIZE, int height = NO_RESIZE, Action<List<Texture>> callback = null)
    {
        var textures = new List<Texture>();

        foreach (var card in cards)
        {
            ImageInfo info = CreateImageInfo(card, type);

            if (IsImageFileExist(info) == false)
            {
                yield return StartCoroutine(DownloadTexture(card, type));
            }

            var tex = LoadTexture(info, width, height, isDontDestroy(type), imageTextures);
            if (tex != null)
            {
                textures.Add(tex);
            }
        }

        if (callback != null)
            callback(textures);
    }

    public IEnumerator LoadTextures(List<Beast> cards, BEAST_PING_TYPE type, int width = NO_RESIZE, int height = NO_RESIZE, Action<List<Texture>> callback = null)
    {
        // Same list flow for beasts.
        var textures = new List<Texture>();

        foreach (var card in cards)
        {
            ImageInfo info = CreateImageInfo(card, type);

            if (IsImageFileExist(info) == false)
            {
                yield return StartCoroutine(DownloadTexture(card, type));
            }

            var tex = LoadTexture(info, width, height, isDontDestroy(type), imageTextures);
            if (tex != null)
            {
                textures.Add(tex);
            }
        }

        if (callback != null)
            callback(textures);
    }


    public IEnumerator LoadTextures(List<Item> items, ICON_PING_TYPE type, int width = NO_RESIZE, int height = NO_RESIZE, Action<List<Texture>> callback = null)
    {
        // Same list flow for item icons, with Small going to the persistent cache.
        var textures = new List<Texture>();

        foreach (var item in items)
        {
            ImageInfo info = CreateImageInfo(item, type);

            if (IsImageFileExist(info) == false)
            {
                yield return StartCoroutine(DownloadTexture(item, type));
            }

            var tex = LoadTexture(info, width, height, isDontDestroy(type), imageTextures);
            if (tex != null)
            {
                textures.Add(tex);
            }
        }

        if (callback != null)
            callback(textures);
    }

    /// <summary>
    /// Download-only counterpart of LoadTexture: fetches the file for the current version when
    /// missing and decodes nothing. The DOWNLOAD_ERROR yielded by Download is not read here, so a
    /// failure shows up only as a file that is still missing.
    /// </summary>
    public IEnumerator DownloadTexture(string baseDirPath, string fileName, int version)
    {
        ImageInfo info = CreateImageInfo(baseDirPath, fileName, version);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(Download(info));
        }
    }

    /// <summary>
    /// For mini tutorials, the folder word comes from GetFileName(MiniTutorialType) and the file is
    /// always info.png.
    /// </summary>
    public IEnumerator DownloadTexture(Setting.User.MiniTutorialType miniTutorialType, int version)
    {
        ImageInfo info = CreateImageInfo(miniTutorialType, version);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(Download(info));
        }
    }

    public IEnumerator DownloadTexture(IUnit card, CARD_PING_TYPE type)
    {
        ImageInfo info = CreateImageInfo(card, type);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(Download(info));
        }
    }

    public IEnumerator DownloadTexture(IUnit card, BEAST_PING_TYPE type)
    {
        ImageInfo info = CreateImageInfo(card, type);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(Download(info));
        }
    }

    public IEnumerator DownloadTexture(Item item, ICON_PING_TYPE type)
    {
        ImageInfo info = CreateImageInfo(item, type);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(Download(info));
        }
    }
    public IEnumerator DownloadTexture(Icon icon, ICON_PING_TYPE type)
    {
        ImageInfo info = CreateImageInfo(icon, type);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(Download(info));
        }
    }

    public IEnumerator DownloadTexture(Skill skill, ICON_PING_TYPE type)
    {
        ImageInfo info = CreateImageInfo(skill, type);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(Download(info));
        }
    }
    public IEnumerator DownloadTexture(Position position, ICON_PING_TYPE type)
    {
        ImageInfo info = CreateImageInfo(position, type);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(Download(info));
        }
    }

    public IEnumerator DownloadTexture(Heart heart)
    {
        ImageInfo info = CreateImageInfo(heart);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(Download(info));
        }
    }

    public IEnumerator DownloadTexture(ScoutEvent scoutEvent, string path)
    {
        ImageInfo info = CreateImageInfo(scoutEvent, path);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(Download(info));
        }
    }

    public IEnumerator DownloadTexture(GuildBattleEvent battleEvent)
    {
        ImageInfo info = CreateImageInfo(battleEvent);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(Download(info));
        }
    }

    public IEnumerator DownloadTexture(LoginReward loginReward, LOGIN_PING_TYPE type)
    {
        ImageInfo info = CreateImageInfo(loginReward, type);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(Download(info));
        }
    }

    public IEnumerator DownloadTexture(UserBoss userBoss, BOSS_PING_TYPE type)
    {
        ImageInfo info = CreateImageInfo(userBoss, type);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(Download(info));
        }
    }

    public IEnumerator DownloadTexture(IBanner banner)
    {
        ImageInfo info = CreateImageInfo(banner);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(Download(info));
        }
    }

    public IEnumerator DownloadTexture(StampGroup stampGroup, STAMP_PING_TYPE type)
    {
        ImageInfo info = CreateImageInfo(stampGroup, type);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(Download(info));
        }
    }

    public IEnumerator DownloadTexture(Trophy trophy)
    {
        ImageInfo info = CreateImageInfo(trophy);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(Download(info));
        }
    }

    public IEnumerator DownloadTexture(Title title)
    {
        ImageInfo info = CreateImageInfo(title);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(Download(info));
        }
    }

    public IEnumerator DownloadTexture(Mission mission, BingoMissionBoard bmb, BINGO_PING_TYPE type)
    {
        ImageInfo info = CreateImageInfo(mission, bmb, type);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(Download(info));
        }
    }

    public bool IsImageExist(IUnit card, CARD_PING_TYPE type)
    {
        // True only when the file for the unit's current version is on disk; a file left from an
        // older version does not count.
        ImageInfo info = CreateImageInfo(card, type);
        return IsImageFileExist(info);
    }

    public bool IsImageExist(IUnit card, BEAST_PING_TYPE type)
    {
        ImageInfo info = CreateImageInfo(card, type);
        return IsImageFileExist(info);
    }

    public bool IsImageExist(Item item, ICON_PING_TYPE type)
    {
        ImageInfo info = CreateImageInfo(item, type);
        return IsImageFileExist(info);
    }
  public bool IsImageExist(Skill skill, ICON_PING_TYPE type)
    {
        ImageInfo info = CreateImageInfo(skill, type);
        return IsImageFileExist(info);
    }
    public bool IsImageExist(Position position, ICON_PING_TYPE type)
    {
        ImageInfo info = CreateImageInfo(position, type);
        return IsImageFileExist(info);
    }

    public void ClearAllTextureMemory()
    {
        // Destroys every texture in imageTextures; the persistent cache and the textures from
        // non-caching loads are untouched.
        ClearTextureMemory(imageTextures);
    }

    /// <summary>
    /// Destroys one unit image when it is in imageTextures; Combined images live in the persistent
    /// cache and are not found here.
    /// </summary>
    public void ClearTextureMemory(IUnit card, CARD_PING_TYPE type)
    {
        ImageInfo info = CreateImageInfo(card, type);

        if (imageTextures.ContainsKey(info.cacheKey))
        {
            // The texture is destroyed at once, so any UITexture or material still holding it
            // loses its image.
            ClearTexture(imageTextures[info.cacheKey]);
            GC.Collect();
            imageTextures.Remove(info.cacheKey);
        }
    }

    public void ClearTextureMemory(IUnit card, BEAST_PING_TYPE type)
    {
        ImageInfo info = CreateImageInfo(card, type);

        if (imageTextures.ContainsKey(info.cacheKey))
        {
            ClearTexture(imageTextures[info.cacheKey]);
            GC.Collect();
            imageTextures.Remove(info.cacheKey);
        }
    }

    /// <summary>
    /// Deletes the whole banners folder when no earlier wipe is recorded or when MIN_DELETE_DAYS
    /// days have passed since the last one.
    /// </summary>
    public void DeleteBannerDirectroy()
    {
        var executeDelete = true;
        var nowUnixTime = DateTimeUtil.UnixTime(Times.Now);

        if(ES2.Exists(DELETE_BANNERS_DIRECTORY_DATE_KEY))
        {
            var saveDate = ES2.Load<long>(DELETE_BANNERS_DIRECTORY_DATE_KEY);
            // A wipe runs only when the saved time plus 10 days is strictly earlier than now:
            // saved at T, a call at T+9 days skips, one at exactly T+10 days also skips, and one
            // at T+11 days deletes.
            executeDelete = DateTimeUtil.UnixTime(DateTimeUtil.FromUnixTime(saveDate).AddDays(Convert.ToDouble(MIN_DELETE_DAYS))) < nowUnixTime;
        }

        if (executeDelete)
        {
            string bannersDirectoryPath = WhSingletonMonoBehaviour<ApplicationManager>.Instance.GetAppExtenalResourcesRootPath()
                + "/asset_bundle/images/" + "banners";
            
            try
            {
                if (Directory.Exists(bannersDirectoryPath))
                {
                    IOUtil.DirectoryDelete(bannersDirectoryPath, true);
                }

                // The time is saved even when the folder did not exist, which restarts the 10-day
                // wait; if the deletion throws, the save is skipped and the next call tries again.
                ES2.Save(nowUnixTime, DELETE_BANNERS_DIRECTORY_DATE_KEY);
            }
            catch (Exception e)
            {
                WhSingletonMonoBehaviour<WhLogManager>.Instance.LogError("ImageDownloadManager", e.Message);
            }
        }
    }

// Private Methods

    private static void ClearTextureMemory(Dictionary<string, Texture> textures)
    {
        // Each texture is destroyed inside the loop and the dictionary is emptied only afterwards,
        // because removing entries while enumerating would throw.
        foreach (var cacheKey in textures.Keys)
        {
            ClearTexture(textures[cacheKey]);
        }

        textures.Clear();
        GC.Collect();
    }

    private static void ClearTexture(Texture texture)
    {
        // DestroyImmediate frees the texture at once rather than at the end of the frame.
        DestroyImmediate(texture);
    }

    /// <summary>
    /// These four overloads choose the cache that LoadTexture uses; true puts the texture where
    /// ClearAllTextureMemory cannot reach it.
    /// </summary>
    private bool isDontDestroy(CARD_PING_TYPE type)
    {
        return (type == CARD_PING_TYPE.Combined);
    }
    private bool isDontDestroy(BEAST_PING_TYPE type)
    {
        return (type == BEAST_PING_TYPE.Combined);
    }
    private bool isDontDestroy(ICON_PING_TYPE type)
    {
        return (type == ICON_PING_TYPE.Small);
    }
    private bool isDontDestroy(BOSS_PING_TYPE type)
    {
        return false;
    }

    /// <summary>
    /// Packs the textures into one 2048 atlas, builds sprite data named by cache key, attaches the
    /// atlas to the current page object, destroys the source textures and then hands the atlas to
    /// onCreateAtlas. Every sprite is given the same width and height, taken from the arguments or
    /// from the first texture.
    /// </summary>
    private void CreateAtlas(Dictionary<string, Texture> textures, int width, int height, Action<UIAtlas> onCreateAtlas)
    {
        // Start tick for the timing logs; 10,000,000 ticks make one second, so 5,000,000 ticks
        // print as 0.5.
        long stamp = DateTime.Now.Ticks;
// サイズ指定していない場合は一枚目のテクスチャに合わせる
        if (textures.Count > 0)
        {
            if (width == NO_RESIZE)
            {
                width = textures.Values.ToList()[0].width;
            }

            if (height == NO_RESIZE)
            {
                height = textures.Values.ToList()[0].height;
            }
        }

// UIAtlas用2048x2048のTextureを作成し、各カード画像をPackTexture
        var texture = new Texture2D(MAX_ATLAS_SIZE, MAX_ATLAS_SIZE, TextureFormat.ARGB32, false);
        var texture2Ds = new List<Texture2D>();
        foreach (var cacheKey in textures.Keys)
        {
            // The cast expects each cached Texture to be a Texture2D, which is the type
            // LoadLocalTexture creates.
            texture2Ds.Add((Texture2D)textures[cacheKey]);
        }
        // Packs with zero padding and a 2048 maximum; the returned rects are in UV units from 0 to
        // 1, measured from the bottom-left, in the same order as the array.
        var rects = texture.PackTextures(texture2Ds.ToArray(), 0, MAX_ATLAS_SIZE, false);
        
        var material = new Material(Shader.Find("Unlit/Transparent Colored"));
        material.mainTexture = texture;

// 各カード画像をSpriteListを作成
        var spriteList = new List<UISpriteData>();
        int index = 0;
        // The dictionary is not changed between the two loops, so this enumeration yields the keys
        // in the order the array was built and rects[index] belongs to cachekey.
        foreach (var cachekey in textures.Keys)
        {
            var spriteData = new UISpriteData();

            var rect = rects[index++];
            spriteData.name = cachekey;
            // Converts a bottom-left UV rect into an NGUI pixel rect measured from the top: with a
            // 2048 texture, rect.y 0.5 and height 256, y = 2048 - 256 - 1024 = 768. texture.width
            // and height are read after packing, so they are the size PackTextures left the
            // texture at.
            spriteData.SetRect((int)(rect.x * texture.width), texture.height - height - (int)(rect.y * texture.height), width, height);
            spriteList.Add(spriteData);
        }

// UIAtlasを作成        
        var atlas = WhSingletonMonoBehaviour<PageManager>.Instance.GetCurrentPageObject().AddComponent<UIAtlas>();
        atlas.spriteMaterial = material;
        atlas.spriteList = spriteList;

        Debug.Log((DateTime.Now.Ticks - stamp) / 10000000f + "秒 （UIAtlas作成）");
        
        stamp = DateTime.Now.Ticks;

// 個々の画像のメモリを開放
        ClearTextureMemory(textures);

        Debug.Log((DateTime.Now.Ticks - stamp) / 10000000f + "秒 3 （個々の画像を解放）");

        onCreateAtlas(atlas);
    }

    /// <summary>
    /// Decodes without caching: the throwaway dictionary means each call produces a new texture
    /// that only the caller holds.
    /// </summary>
    private Texture LoadTexture(ImageInfo info, int width, int height)
    {
        return LoadTexture(info, width, height, false, new Dictionary<string, Texture>());
    }

    /// <summary>
    /// Returns the cached texture when the key is present, with width and height not applied again;
    /// otherwise decodes, stores a non-null result under info.cacheKey and returns it. A failed
    /// decode stores nothing, so the next call tries again.
    /// </summary>
    private Texture LoadTexture(ImageInfo info, int width, int height, bool dontDestroy, Dictionary<string, Texture> textures, TextureFormat format = TextureFormat.ARGB32)
    {
        // dontDestroy overrides whatever dictionary the caller passed.
        if (dontDestroy)
        {
            textures = dontDestoryImageTextures;
        }

        if (textures.ContainsKey(info.cacheKey))
        {
            return textures[info.cacheKey];
        }
        
        Texture loadedTexture = LoadLocalTexture(info, width, height, format);
        if (loadedTexture != null) {
            textures[info.cacheKey] = loadedTexture;

            return textures[info.cacheKey];
        }

        return null;
    }

    /// <summary>
    /// Checks only the path for info.version, so the file of an older version counts as missing and
    /// leads to a download.
    /// </summary>
    private bool IsImageFileExist(ImageInfo info)
    {
        string localFilePath = GetLocalFilePath(info);
        return File.Exists(localFilePath);
    }

    /// <summary>
    /// Decodes from info.imageBinary when Download filled it, otherwise from the saved file; a
    /// missing file, a read error or a decode exception gives null.
    /// </summary>
    private Texture LoadLocalTexture(ImageInfo info, int width, int height, TextureFormat format = TextureFormat.ARGB32)
    {
        var imageBinary = info.imageBinary;

        if (imageBinary.Length == 0)
        {
            var filePath = GetLocalFilePath(info);
            Debug.Log(filePath);
            if (File.Exists(filePath))
            {
                try
                {
                    using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                    {
                        using (BinaryReader br = new BinaryReader(fs))
                        {
                            // Reads the whole file in one call, with the stream length cast to
                            // int.
                            imageBinary = br.ReadBytes((int)br.BaseStream.Length);
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                    return null;
                }
            }
        }

        if (imageBinary == null || imageBinary.Length == 0)
        {
            return null;
        }

        Texture2D tex;
        try
        {
            // The 1×1 size is only a starting point: LoadImage replaces the size and pixels with
            // the decoded image. The texture has no mipmaps and is not linear.
            tex = new Texture2D(1, 1, format, false, false);
            tex.LoadImage(imageBinary);

            // Resizes only when both sizes are positive; NO_RESIZE or 0 in either one keeps the
            // decoded size.
            if (width > 0 && height > 0)
            {
                TextureScale.Bilinear(tex, width, height);    
            }

            return tex;
        }
        catch (Exception e)
        {
            Debug.Log(e);
            return null;
        }
    }

    /// <summary>
    /// Fetches one image with WWW and saves it under the versioned local folder. Its last yielded
    /// DOWNLOAD_ERROR is the result that a Coroutine&lt;DOWNLOAD_ERROR&gt; wrapper reads: None on
    /// success, ConnectinonError when WWW reports an error, IOError when saving fails after the
    /// alert is shown.
    /// </summary>
    private IEnumerator Download(ImageInfo info)
    {
        String remoteFilePath = GetRemoteFilePath(info);
        String localFilePath = GetLocalFilePath(info);

        WWW www = new WWW(remoteFilePath);
        yield return www;

        if (www.error == null)
        {
            // Keeping the bytes on info lets a caller that passed this same info decode them
            // without reading the file back.
            info.imageBinary = www.bytes;

            var ioError = false;

            try
            {
                // Older version folders are removed before the new one is written, so after a
                // version bump only the newest copy stays on disk.
                DeleteOldFiles(info);

                string localDirectoryPath = GetLocalDirectoryPath(info, info.version);

                if (Directory.Exists(localDirectoryPath) == false)
                {
                    Directory.CreateDirectory(localDirectoryPath);
                }

                IOUtil.FileWriteAllBytes(localFilePath, www.bytes);
            }
            catch (IOException e)
            {
                ioError = true;
                Debug.Log(e.ToString());
            }

            if(ioError)
            {
                // The alert is yielded before the error code, so IOError is still the final value
                // the caller sees.
                yield return WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("ファイルの保存に失敗しました。\n端末の空き容量を増やしてから再度お試しください。");
                yield return DownloadProgressCtrl.DOWNLOAD_ERROR.IOError;
                yield break;
            }
        }
        else
        {
            // Logs the remote path together with the WWW error message.
            Debug.Log("path: " + remoteFilePath + "\n" + www.error);
            yield return DownloadProgressCtrl.DOWNLOAD_ERROR.ConnectinonError;
            yield break;
        }

        yield return DownloadProgressCtrl.DOWNLOAD_ERROR.None;
    }

    /// <summary>
    /// Deletes the folders for versions 1 up to info.version - 1: with version 3, the '01' and '02'
    /// folders of the same folderNameBase are removed. A failure on one folder is logged and the
    /// rest still run; version 0 or 1 deletes nothing.
    /// </summary>
    private static void DeleteOldFiles(ImageInfo info)
    {
        for (int version = 1; version < info.version; version++)
        {
            string dirPath = GetLocalDirectoryPath(info, version);

            if (Directory.Exists(dirPath) == false)
            {
                continue;
            }

            try
            {
                IOUtil.DirectoryDelete(dirPath, true);
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }
    }

    /// <summary>
    /// A non-empty directURL (set for banners) is used as is; otherwise the server path mirrors the
    /// local layout of folder base, two-digit version and file name.
    /// </summary>
    private static string GetRemoteFilePath(ImageInfo info)
    {
        if (info.directURL.Length > 0)
        {
            return info.directURL;
        }

        // D2 pads to at least two digits: 3 gives '03' and 120 stays '120', so card 00123 step 2
        // version 3 gives chara/00123_2_03/00123_2_stand.png. Unlike the local path, version 0 is
        // written here as '00'.
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.UrlBase() + "asset_bundle/images/" + info.folderNameBase + info.version.ToString("D2") + "/" + info.fileName;
    }

    private static string GetLocalFilePath(ImageInfo info)
    {
        return GetLocalDirectoryPath(info, info.version) + "/" + info.fileName;
    }

    /// <summary>
    /// Local folder for any version, used for the current file and for DeleteOldFiles; a version of
    /// 0 or less gets no suffix, so 'banners' at version 0 is the plain folder that
    /// DeleteBannerDirectroy removes.
    /// </summary>
    private static string GetLocalDirectoryPath(ImageInfo info, int version)
    {
        return WhSingletonMonoBehaviour<ApplicationManager>.Instance.GetAppExtenalResourcesRootPath()
                + "/asset_bundle/images/"
                + info.folderNameBase + (version <= 0 ? string.Empty : version.ToString("D2"));
    }

    /// <summary>
    /// Maps a tutorial type to its folder word; an unknown type is logged and gives an empty
    /// string, which makes the folder base 'mini_tutorial/_'.
    /// </summary>
    private static string GetFileName(Setting.User.MiniTutorialType miniTutorialType)
    {
        switch (miniTutorialType)
        {
            case Setting.User.MiniTutorialType.Devil:
                return "devil";
            case Setting.User.MiniTutorialType.Boss:
                return "boss";
            case Setting.User.MiniTutorialType.Mission:
                return "mission";
            case Setting.User.MiniTutorialType.Deck:
                return "deck";
            case Setting.User.MiniTutorialType.OrbPowerup:
                return "orb_powerup";
            case Setting.User.MiniTutorialType.BeastPowerup:
                return "beast_powerup";
            default:
                Debug.Log("mini tutorial type is not exist.: " + miniTutorialType.ToString());
                break;
        }

        return string.Empty;
    }

    /// <summary>
    /// Appends the image-kind suffix to a prefix such as '00123_2_'; an unhandled type is logged
    /// and gives an empty file name.
    /// </summary>
    private static string GetFileName(string baseStr, CARD_PING_TYPE type)
    {
        switch (type)
        {
            case CARD_PING_TYPE.Combined:
                return baseStr + "combined.png";
            case CARD_PING_TYPE.FaceUp:
                return baseStr + "face_up.png";
            case CARD_PING_TYPE.Stand:
                return baseStr + "stand.png";
            case CARD_PING_TYPE.Stand512:
                return baseStr + "stand_512.png";
            case CARD_PING_TYPE.Upper:
                return baseStr + "upper.png";
            case CARD_PING_TYPE.Face512:
                return baseStr + "face_512.png";
            case CARD_PING_TYPE.Face256:
                return baseStr + "face_256.png";
            case CARD_PING_TYPE.SkillCutin:
                return baseStr + "skill_cutin.png";
            case CARD_PING_TYPE.FaceHalfBlink:
                return baseStr + "face_half_blink.png";
            case CARD_PING_TYPE.FaceBlink:
                return baseStr + "face_blink.png";
            default:
                Debug.Log("card ping type is not exist.: " + type.ToString());
                break;
        }

        return string.Empty;
    }

    /// <summary>
    /// DragonSkill maps to 'skill.png', not to a name built from the enum.
    /// </summary>
    private static string GetFileName(string baseStr, BEAST_PING_TYPE type)
    {
        switch (type)
        {
            case BEAST_PING_TYPE.Combined:
                return baseStr + "combined.png";
            case BEAST_PING_TYPE.Stand:
                return baseStr + "stand.png";
            case BEAST_PING_TYPE.Cutin:
                return baseStr + "cutin.png";
            case BEAST_PING_TYPE.Face:
                return baseStr + "face.png";
            case BEAST_PING_TYPE.BattleFace:
                return baseStr + "battle_face.png";
            case BEAST_PING_TYPE.DragonSkill:
                return baseStr + "skill.png";
            default:
                Debug.Log("card ping type is not exist.: " + type.ToString());
                break;
        }

        return string.Empty;
    }

    /// <summary>
    /// Builds '&lt;5-digit image number&gt;_&lt;step&gt;_': beasts use EvolStep, and every other
    /// unit is cast to Card for ImageEvolStep, so ImageNumber 42 with step 1 gives '00042_1_'. A
    /// non-beast that is not a Card makes the cast null and throws.
    /// </summary>
    private static string FileNameBase(IUnit card)
    {
        if (card.IsBeast)
        {
            return card.ImageNumber.ToString("D5") + "_" + card.EvolStep + "_";
        }
        return card.ImageNumber.ToString("D5") + "_" + (card as Card).ImageEvolStep + "_";
    }

    // ログインボーナス画像URL用
    private static string FileNameBase(LoginReward loginReward)
    {
        // Id 7 gives '00007_', used for both the folder and the file prefix.
        return loginReward.Id.ToString("D5") + "_";
    }

    private static string GetFileName(Icon icon, ICON_PING_TYPE type)
    {
        // ImageNumber 123 with Small gives '000123_small.png'; unhandled types are logged and give
        // an empty name.
        string baseStr = FileNameBase(icon);

        switch (type)
        {
            case ICON_PING_TYPE.Small:
                return baseStr + "small.png";
            case ICON_PING_TYPE.Large:
                return baseStr + "large.png";
            case ICON_PING_TYPE.LargeNoFrame:
                return baseStr + "large_no_frame.png";
            default:
                Debug.Log("icon file name is not exist.");
                break;
        }

        return string.Empty;
    }

    private static string GetFileName(LoginReward loginReward, LOGIN_PING_TYPE type)
    {
        switch (type)
        {
            case LOGIN_PING_TYPE.Banner:
                // Banner uses the lowercased enum name, so id 7 gives '00007_banner.png'.
                return FileNameBase(loginReward) + type.ToString().ToLower() + ".png";
            case LOGIN_PING_TYPE.InfoTop:
                return FileNameBase(loginReward) + "info_top.png";
            case LOGIN_PING_TYPE.InfoBottom:
                return FileNameBase(loginReward) + "info_bottom.png";
            case LOGIN_PING_TYPE.InfoText:
                return FileNameBase(loginReward) + "info_text.png";
            case LOGIN_PING_TYPE.InfoTitle:
                return FileNameBase(loginReward) + "info_title.png";
            default:
                Debug.Log("login reward file name is not exist.");
                break;
        }

        return string.Empty;
    }

    private static string FileNameBase(Heart heart)
    {
        // Five-digit id with no trailing underscore; CreateImageInfo adds the underscore only to
        // the folder name.
        return heart.Id.ToString("D5");
    }

    private static string FileNameBase(ScoutEvent scountEvent)
    {
        return scountEvent.Id.ToString("D5");
    }

    private static string FileNameBase(GuildBattleEvent battleEvent)
    {
        return battleEvent.Id.ToString("D5");
    }
    private static string FileNameBase(Icon icon)
    {
        // Icons use six digits and a trailing underscore, where most other ids use five.
        return icon.ImageNumber.ToString("D6") + "_";
    }

    private static string GetFileName(Item item, ICON_PING_TYPE type)
    {
        // Items, skills and heart positions resolve to an Icon first, so their files follow the
        // icon naming.
        Icon icon = Icon.GetItemIcon(item);
        return GetFileName(icon, type);
    }

    private static string GetFileName(Skill skill, ICON_PING_TYPE type)
    {
        Icon icon = Icon.GetSkillIcon(skill);
        return GetFileName(icon, type);
    }

    private static string GetFileName(Position position, ICON_PING_TYPE type)
    {
        Icon icon = Icon.GetHeartIcon(position);
        return GetFileName(icon, type);
    }

    private static string FileNameBase(UserBoss userBoss)
    {
        // A level below the boss's EvolLevel uses set 1 and one at or above it uses set 2: with
        // EvolLevel 30, Level 29 gives '00012_1_' and Level 30 gives '00012_2_'.
        int level = userBoss.Level < userBoss.Boss.EvolLevel ? 1 : 2;
        return userBoss.BossId.ToString("D5") + "_" + level + "_";
    }

    private static string GetFileName(string baseStr, BOSS_PING_TYPE type)
    {
        switch (type)
        {
            case BOSS_PING_TYPE.Stand:
                return baseStr + "stand.png";
            case BOSS_PING_TYPE.Face:
                return baseStr + "face.png";
            case BOSS_PING_TYPE.ChaseBanner:
                return baseStr + "chase_banner.png";
            default:
                Debug.Log("boss ping type is not exist.: " + type.ToString());
                break;
        }

        return string.Empty;
    }

    private static string FileNameBase(IBanner banner)
    {
        // base64は禁則文字が含まれるため、完全一致するハッシュで代用する
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(banner.ComplementedImageUrl);
        // MD5 of the full URL, 16 bytes written as 32 lowercase hex digits without dashes, so the
        // same URL always maps to the same file name and a changed URL to a new one.
        MD5CryptoServiceProvider cryptoServ = new MD5CryptoServiceProvider();
        byte[] hash = cryptoServ.ComputeHash(bytes);
        cryptoServ.Clear();
        return System.BitConverter.ToString(hash).ToLower().Replace("-", string.Empty);

    }
    private static string FileNameBase(StampGroup stampGroup)
    {
        // Id padded to three digits with a trailing underscore: id 5 gives '005_'.
        return string.Format("{0:000}_", stampGroup.Id);
    }

    private static string GetFileName(StampGroup stampGroup, STAMP_PING_TYPE type)
    {
        string baseStr = FileNameBase(stampGroup);

        switch (type)
        {
            case STAMP_PING_TYPE.Stamp:
                return baseStr + "stamp.png";
            case STAMP_PING_TYPE.ThumbOn:
                return baseStr + "thumb_on.png";
            case STAMP_PING_TYPE.ThumbOff:
                return baseStr + "thumb_off.png";
            default:
                Debug.Log("stamp file name is not exist.");
                break;
        }

        return string.Empty;
    }

    private static string FileNameBase(Trophy trophy)
    {
        return trophy.Id.ToString("D5");
    }

    private static string FileNameBase(Title title)
    {
        return title.Id.ToString("D5");
    }

    private ImageInfo CreateImageInfo(string baseDirPath, string fileName, int version)
    {
        // Folder base and file come straight from the caller, and no directURL is set, so the
        // server path is built from them.
        ImageInfo info = new ImageInfo();

        info.version = version;
        info.fileName = fileName;
        info.folderNameBase = baseDirPath;

        return info;
    }

    private ImageInfo CreateImageInfo(Setting.User.MiniTutorialType miniTutorialType, int version)
    {
        ImageInfo info = new ImageInfo();

        info.version = version;
        info.fileName = "info.png";
        // For tutorial type Boss at version 2 this gives the folder mini_tutorial/boss_02 holding
        // info.png.
        info.folderNameBase = "mini_tutorial/" + GetFileName(miniTutorialType) + "_";

        return info;
    }


    private ImageInfo CreateImageInfo(IUnit card, CARD_PING_TYPE type)
    {
        ImageInfo info = new ImageInfo();

        // Debug.isDebugBuild keeps the test override out of release builds even when
        // SHOW_TEST_IMAGES is left set.
        if (Debug.isDebugBuild && SHOW_TEST_IMAGES)
        {
            info.version = TEST_VIRSION_NUMBER;
            info.fileName = GetFileName(TEST_IMAGE_NUMBER.ToString("D5") + "_" + TEST_EVOL_STEP + "_", type);
            info.folderNameBase = "chara/" + TEST_IMAGE_NUMBER.ToString("D5") + "_" + TEST_EVOL_STEP + "_";
        }
        else
        {
            // For a card with image 123, step 2 and version 3, the Stand image is
            // chara/00123_2_03/00123_2_stand.png locally.
            info.version = card.VersionNumber;
            info.fileName = GetFileName(FileNameBase(card), type);
            info.folderNameBase = "chara/" + FileNameBase(card);
        }

        return info;
    }

    private ImageInfo CreateImageInfo(IUnit card, BEAST_PING_TYPE type)
    {
        ImageInfo info = new ImageInfo();

        // Same test override as the card overload, with beast file names.
        if (Debug.isDebugBuild && SHOW_TEST_IMAGES)
        {
            info.version = TEST_VIRSION_NUMBER;
            info.fileName = GetFileName(TEST_IMAGE_NUMBER.ToString("D5") + "_" + TEST_EVOL_STEP + "_", type);
            info.folderNameBase = "chara/" + TEST_IMAGE_NUMBER.ToString("D5") + "_" + TEST_EVOL_STEP + "_";
        }
        else
        {
            info.version = card.VersionNumber;
            info.fileName = GetFileName(FileNameBase(card), type);
            info.folderNameBase = "chara/" + FileNameBase(card);
        }

        return info;
    }

    private ImageInfo CreateImageInfo(UserBoss userBoss, BOSS_PING_TYPE type)
    {
        ImageInfo info = new ImageInfo();

        // The version comes from the boss master data, while the folder depends on the user's boss
        // level.
        info.version = userBoss.Boss.VersionNumber;
        info.fileName = GetFileName(FileNameBase(userBoss), type);
        info.folderNameBase = "boss/" + FileNameBase(userBoss);

        return info;
    }

    private ImageInfo CreateImageInfo(Item item, ICON_PING_TYPE type)
    {
        // An item, skill or position is resolved to its Icon here, so all three share the icon
        // folder and file layout.
        return CreateImageInfo(Icon.GetItemIcon(item), type);
    }
    private ImageInfo CreateImageInfo(Skill skill, ICON_PING_TYPE type)
    {
        return CreateImageInfo(Icon.GetSkillIcon(skill), type);
    }
    private ImageInfo CreateImageInfo(Position position, ICON_PING_TYPE type)
    {
        return CreateImageInfo(Icon.GetHeartIcon(position), type);
    }

    private ImageInfo CreateImageInfo(Heart heart)
    {
        ImageInfo info = new ImageInfo();

        // Hearts use their own label texture version; id 3 at version 2 gives
        // heart/00003_02/00003.png.
        info.version = heart.LabelTextureVersionNumber;
        info.fileName = FileNameBase(heart) + ".png";
        info.folderNameBase = "heart/" + FileNameBase(heart) + "_";

        return info;
    }

    private ImageInfo CreateImageInfo(ScoutEvent scoutEvent, string path)
    {
        ImageInfo info = new ImageInfo();

        // The version is fixed at 1, so once a file exists under a given path it is not fetched
        // again even if the server image changes.
        info.version = 1;
        info.fileName = path;
        info.folderNameBase = "scout_event/" + FileNameBase(scoutEvent) + "_";

        return info;
    }

    private ImageInfo CreateImageInfo(GuildBattleEvent battleEvent)
    {
        ImageInfo info = new ImageInfo();

        // Fixed version 1 as for scout events; id 4 gives guild_battle_event/00004_01/00004.png.
        info.version = 1;
        info.fileName = FileNameBase(battleEvent) + ".png";
        info.folderNameBase = "guild_battle_event/" + FileNameBase(battleEvent) + "_";

        return info;
    }

    private ImageInfo CreateImageInfo(Icon icon, ICON_PING_TYPE type)
    {
        // In a debug build with SHOW_TEST_IMAGES, every icon request is redirected to
        // TEST_ICON_ID.
        if (Debug.isDebugBuild && SHOW_TEST_IMAGES)
        {
            icon = Icon.Find(TEST_ICON_ID);
        }

        if (icon == null)
        {
            // A null icon gives a new ImageInfo with none of its fields set by this method.
            return new ImageInfo();
        }

        ImageInfo info = new ImageInfo();

        info.version = icon.VersionNumber;
        info.fileName = GetFileName(icon, type);
        info.folderNameBase = "icon/" + FileNameBase(icon);

        return info;
    }

    private ImageInfo CreateImageInfo(LoginReward loginReward, LOGIN_PING_TYPE type)
    {
        ImageInfo info = new ImageInfo();

        // The folder holds the five-digit id, and the file name repeats that prefix followed by
        // the image kind.
        info.version = loginReward.ImageVersionNumber;
        info.fileName = GetFileName(loginReward, type);
        info.folderNameBase = "loginbonus/" + FileNameBase(loginReward);

        return info;
    }

    private ImageInfo CreateImageInfo(IBanner banner)
    {
        ImageInfo info = new ImageInfo();

        // No version is set here, and directURL makes Download use the banner's own URL instead of
        // the server path.
        info.fileName = FileNameBase(banner) + ".png";
        info.folderNameBase = "banners";
        info.directURL = banner.ComplementedImageUrl;

        return info;
    }

    private ImageInfo CreateImageInfo(StampGroup stampGroup, STAMP_PING_TYPE type)
    {
        ImageInfo info = new ImageInfo();

        info.fileName = GetFileName(stampGroup, type);
        info.folderNameBase = "stamp/" + FileNameBase(stampGroup);
        // The folder is 'stamp/' plus the three-digit prefix and the version, e.g. stamp/005_02.
        info.version = stampGroup.VersionNumber;

        return info;
    }

    private ImageInfo CreateImageInfo(Trophy trophy)
    {
        ImageInfo info = new ImageInfo();

        // Id 8 at version 1 gives trophies/00008_01/00008.png.
        info.version = trophy.VersionNumber;
        info.fileName = FileNameBase(trophy) + ".png";
        info.folderNameBase = "trophies/" + FileNameBase(trophy) + "_";

        return info;
    }

    private ImageInfo CreateImageInfo(Title title)
    {
        ImageInfo info = new ImageInfo();

        // Same layout as trophies, under titles/.
        info.version = title.VersionNumber;
        info.fileName = FileNameBase(title) + ".png";
        info.folderNameBase = "titles/" + FileNameBase(title) + "_";

        return info;
    }

    private ImageInfo CreateImageInfo(BG_KIND bgKind)
    {
        ImageInfo info = new ImageInfo();

        // The version comes from BackGroundUtil, and the lowercased enum name names both the
        // folder and the file: a value Forest at version 2 gives background/forest_02/forest.png.
        info.version = BackGroundUtil.GetVersion(bgKind);
        info.fileName = bgKind.ToString().ToLower() + ".png";
        info.folderNameBase = "background/" + bgKind.ToString().ToLower() + "_";

        return info;
    }

    private ImageInfo CreateImageInfo(Mission mission, BingoMissionBoard bmb, BINGO_PING_TYPE type)
    {
        ImageInfo info = new ImageInfo();

        // Mission id 42 with board version 1 gives the folder bingo_mission/00000042_01, and the
        // file is named by the lowercased type.
        info.version = bmb.ImageVersion;
        info.fileName = type.ToString().ToLower() + ".png";
        info.folderNameBase = "bingo_mission/" + mission.Id.ToString("D8").ToLower() + "_";

        return info;
    }

#region GachaGroupDartEffect
    public IEnumerator LoadTexture(GachaGroupDartEffect effect, ICON_PING_TYPE type, UITexture texture, int width = NO_RESIZE, int height = NO_RESIZE)
    {
        ImageInfo info = CreateImageInfo(effect, type);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(DownloadTexture(effect, type));
        }

        // The UITexture overload always uses imageTextures, unlike the material overload below.
        texture.mainTexture = LoadTexture(info, width, height, false, imageTextures);
    }

    public IEnumerator LoadTexture(GachaGroupDartEffect effect, ICON_PING_TYPE type, Material material, int width = NO_RESIZE, int height = NO_RESIZE)
    {
        ImageInfo info = CreateImageInfo(effect, type);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(DownloadTexture(effect, type));
        }

        // The material overload sends Small to the persistent cache through isDontDestroy.
        material.mainTexture = LoadTexture(info, width, height, isDontDestroy(type), imageTextures);
    }

    public Coroutine LoadTexture(GachaGroupDartEffect effect, ICON_PING_TYPE type, UISprite sprite, UIAtlas atlas)
    {
        ImageInfo info = CreateImageInfo(effect, type);
        sprite.atlas = atlas;
        // The sprite name is the effect's cacheKey, matching the names CreateAtlas gives for the
        // same type.
        sprite.spriteName = info.cacheKey;

        return null;
    }

    public IEnumerator CreateAtlas(List<GachaGroupDartEffect> positionList, ICON_PING_TYPE type, int width = NO_RESIZE, int height = NO_RESIZE, Action<UIAtlas> onCreateAtlas = null)
    {
        // Same atlas flow as the other list overloads, with images decoded into a local
        // dictionary.
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        foreach (var position in positionList)
        {
            ImageInfo info = CreateImageInfo(position, type);

            if (IsImageFileExist(info) == false)
            {
                yield return StartCoroutine(Download(info));
            }

            LoadTexture(info, width, height, false, textures);
        }

        yield return null;
        CreateAtlas(textures, width, height, onCreateAtlas);
    }

    public IEnumerator DownloadTexture(GachaGroupDartEffect effect, ICON_PING_TYPE type)
    {
        var info = CreateImageInfo(effect, type);

        if (IsImageFileExist(info) == false)
        {
            yield return StartCoroutine(Download(info));
        }
    }

    private ImageInfo CreateImageInfo(GachaGroupDartEffect effect, ICON_PING_TYPE type)
    {
        // Id 9 with Small gives 00009_small.png inside gacha_dart_effect/00009_ plus the two-digit
        // version.
        var fileNameBase = FileNameBase(effect);

        var info = new ImageInfo();

        info.version = effect.ImageVersionNumber;
        info.fileName = GetFileName(effect, type);
        info.folderNameBase = "gacha_dart_effect/" + fileNameBase + "_";

        return info;
    }

    public bool IsImageExist(GachaGroupDartEffect effect, ICON_PING_TYPE type)
    {
        return IsImageFileExist(CreateImageInfo(effect, type));
    }

    private static string FileNameBase(GachaGroupDartEffect effect)
    {
        return effect.Id.ToString("D5");
    }

    private static string GetFileName(GachaGroupDartEffect effect, ICON_PING_TYPE type)        
    {
        // ガチャグループダーツ演出画像は大サイズそろえうのため、大サイズ級ってファイル名固定
        if ((type == ICON_PING_TYPE.Large) || (type == ICON_PING_TYPE.LargeNoFrame))
        {
            // Large and LargeNoFrame resolve to one file, e.g. '00009_large.png', so both types
            // share one download.
            return string.Format("{0}_{1}.png", FileNameBase(effect), ICON_PING_TYPE.Large.ToString().ToLower());
        }
        return string.Format("{0}_{1}.png", FileNameBase(effect), type.ToString().ToLower());
    }
#endregion GachaGroupDartEffect
}
