/*
 * Plays dialogue scenes and one-off mini tutorials through a StoryViewer found in the scene. A
 * normal story reveals its text piece by piece, using the growing prefixes that
 * Story.GetStoryTexts builds, and then waits for a tap. A story flagged as the last mini-tutorial
 * step shows an info image instead and waits for a tap. Tap is the only thing that ends these
 * waits, and it shares the isTalking and isWaiting flags and the current text list with the
 * running coroutine. Mini tutorials run only when the user has finished the main tutorial and has
 * not yet seen that type, and they are saved as seen once their stories end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*
 * ストーリーパートの管理クラス
 */
public class StoryManager : WhSingletonMonoBehaviour<StoryManager>
{
    private StoryViewer storyViewer;
    /// <summary>
    /// Looked up in the scene on first use and then cached; if no StoryViewer exists, the lookup
    /// repeats on every access.
    /// </summary>
    StoryViewer StoryViewer {
        get {
            if (storyViewer == null) {
                storyViewer = FindObjectOfType<StoryViewer>();
            }
            return storyViewer;
        }
    }

    /// <summary>
    /// Prefixes of the current story's text, shown in order; Tap moves the index to the last entry
    /// to skip the reveal.
    /// </summary>
    private List<string> currentStoryTextList;
    private int currentStoryTextListIndex;

    /// <summary>
    /// isTalking is true while text is being revealed, and isWaiting is true while the coroutine
    /// waits for Tap to let it continue.
    /// </summary>
    private bool isTalking;
    private bool isWaiting;

    /*
     * 汎用チュートリアルの開始可否
     */
    public bool IsStartableMiniTutorial(Setting.User.MiniTutorialType tutorialType) {
        if (ApplicationManager.Instance.InReview) return false; // レビュー申請時はスキップ
        return User.Me.IsTutorialFinished() && !Setting.User.IsShowedMiniTutorial(tutorialType);
    }

    /*
     * 汎用チュートリアルの開始
     */
    public Coroutine StartMiniTutorial(Setting.User.MiniTutorialType tutorialType) {
        if (IsStartableMiniTutorial(tutorialType)) {
            return StartCoroutine(startMiniTutorialImpl(tutorialType));
        }
        // When the tutorial cannot start, null is returned; yielding null in a coroutine waits one
        // frame, so callers can yield the result either way.
        return null;
    }

    /*
     * 汎用チュートリアルの開始処理
     */
    public IEnumerator startMiniTutorialImpl(Setting.User.MiniTutorialType tutorialType) {
        // Each type maps to its own story array. The back button stays disabled for the whole run,
        // and the type is recorded as shown only after every story in it has finished.
        Story[] miniTutorialData = null;

        // 種別によってデータを格納する
        switch (tutorialType) {
        case Setting.User.MiniTutorialType.Devil:
            miniTutorialData = StoryData.DevilTutorialStory;
            break;
        case Setting.User.MiniTutorialType.Boss:
            miniTutorialData = StoryData.BossTutorialStory;
            break;
        case Setting.User.MiniTutorialType.Mission:
            miniTutorialData = StoryData.MissionTutorialStory;
            break;
        case Setting.User.MiniTutorialType.Deck:
            miniTutorialData = StoryData.DeckTutorialStory;
            break;
        case Setting.User.MiniTutorialType.OrbPowerup:
            miniTutorialData = StoryData.OrbPowerupTutorialStory;
            break;
        case Setting.User.MiniTutorialType.BeastPowerup:
            miniTutorialData = StoryData.BeastPowerupTutorialStory;
            break;
        }

        // 戻るボタンを無効にしてストーリーを開始
        CommonFooterCtrl.SetBackButtonDisabled();

        // ストーリー開始
        yield return WhSingletonMonoBehaviour<StoryManager>.Instance.StartStories(miniTutorialData);

        // 戻るボタンを有効化
        CommonFooterCtrl.UpdateBackButtonActive();

        // 表示済み保存
        Setting.User.SaveShowedMinitutorial(tutorialType);
    }

    /*
     * 複数ストーリーの読み出し
     */
    public Coroutine StartStories(Story[] stories) {
        // Shows the viewer before the first story starts; startStoriesImpl clears it and its
        // mini-tutorial info after the last one.
        StoryViewer.Show();
        return StartCoroutine(startStoriesImpl(stories));
    }

    private IEnumerator startStoriesImpl(Story[] stories) {
        foreach (var story in stories) {
            // Each story finishes, including its wait for a tap, before the next one begins.
            yield return StartCoroutine(startStoryImpl(story));
        }

        // 閉じる
        StoryViewer.Clear();
        StoryViewer.MiniTutorialInfoClear();
    }

    /*
     * ストーリーの読み出し
     */
    public Coroutine StartStory(Story story) {
        // Unlike StartStories, a single story does not clear the viewer afterwards; it is hidden
        // only if the story sets _HideOnEnd or is a mini-tutorial step.
        StoryViewer.Show();
        var sub = StartCoroutine(startStoryImpl(story));

        return sub;
    }

    /// <summary>
    /// Tap sound loaded once and reused by Tap; if loading fails it stays null, and loading is
    /// tried again at the next story.
    /// </summary>
    private AudioClip tapSe;
    private IEnumerator startStoryImpl(Story story) {

        // 効果音を読み込む
        if (tapSe == null)
        {
            var www = WhSingletonMonoBehaviour<AudioManager>.Instance.LoadUISEAudioClip(AudioManager.UI_SE.Select);
            yield return www;
            if (www.error == null)
            {
                tapSe = www.GetAudioClip(false);
            }
        }

        StoryViewer.Show();

        // ミニチュートリアルの場合はスキップして情報を表示
        if (story._IsMiniTutorialLast) {

            // 呼び出し側がストーリー配列を指定していない場合は、表示するべきストーリーが決定している場合自動で決定して表示
            if (string.IsNullOrEmpty(story._StoryName)) {
                // 既定のinfoImagePathが選ばれる
                yield return StartCoroutine(StoryViewer.ShowMiniTutorialInfo(story._MiniTutorialType));
            } else {
                // Builds a path prefix from the story name and event id, with info.png as the file
                // name; for example, name tut and id 3 give mini_tutorial/tut_3_.
                yield return StartCoroutine(StoryViewer.ShowMiniTutorialInfo("mini_tutorial/" + story._StoryName + "_" + story._EventId + "_" , "info.png", 1));
            }

            // 説明を待ち受け
            isWaiting = true;

            // Background touches are blocked while the info image is up, so only Tap ends the
            // wait; they are enabled again before the viewer is hidden.
            StoryViewer.DisableBGTouch();
            while (isWaiting) {
                yield return null;
            }
            StoryViewer.HideMiniTutorialInfo();
            StoryViewer.EnableBGTouch();
            StoryViewer.Hide();
            yield break;
        }

        // Resets the shared state for this story; Tap reads these fields while the loop below
        // runs.
        currentStoryTextList = story.GetStoryTexts();
        currentStoryTextListIndex = 0;
        isTalking = true;

        StoryViewer.SetChara(story);
	
        // Shows one prefix about every 0.02 seconds so the text types out; for example, a
        // 40-character plain text takes about 0.8 seconds. The index is incremented after each
        // read, and the loop ends once the last prefix has been shown.
        do {
            StoryViewer.SetText(currentStoryTextList[currentStoryTextListIndex++]);

            yield return new WaitForSeconds(.02f);
        } while (currentStoryTextListIndex <= currentStoryTextList.Count-1);

        isTalking = false;

        // After the full text is shown, waits until Tap clears isWaiting.
        isWaiting = true;
        while (isWaiting) {
            yield return null;
        }

        // Without _HideOnEnd the viewer stays visible with this text, so the next story follows
        // without hiding it.
        if (story._HideOnEnd) {
            StoryViewer.Hide();
        }
    }

    /// <summary>
    /// Plays the tap sound on every tap. During the reveal, a tap jumps the index to the last
    /// prefix so the loop shows the full text next; a later tap ends the wait, and a tap during the
    /// reveal does not also end it.
    /// </summary>
    public void Tap() {
        WhSingletonMonoBehaviour<AudioManager>.Instance.PlaySE(tapSe);
        if (isTalking) {
            currentStoryTextListIndex = currentStoryTextList.Count-1;
        } else if (isWaiting) {
            isWaiting = false;
        }
    }
}

/*
 * ストーリークラス
 */
public class Story
{
    public enum CHARA {
        Hero = (0),
        Arena = (1),
        Limina = (2),
        Devil = (3),
    }
    public enum CHARA_POS {
        Left = 1,
        Right = 2,
        Center = 3,
    }
    public enum Face {
        Normal = 1,
        Smiling = 2,
        Smiling2 = 3,
        Sorry = 4,
        Serious = 5,
    }

    public CHARA _Chara { get; protected set; }
    public CHARA_POS _CharaPos { get; protected set; }
    public Face _Face { get; protected set; }

    /// <summary>
    /// Color tags the text may contain: an opening tag of six lowercase hex digits in brackets, and
    /// the closing [-] tag; GetStoryTexts keeps both whole.
    /// </summary>
    private System.Text.RegularExpressions.Regex colorCode = new System.Text.RegularExpressions.Regex(@"\[[0-9a-f]{6}\]");
    private System.Text.RegularExpressions.Regex closeColorCode = new System.Text.RegularExpressions.Regex(@"\[-\]");

    private string _text;
    public string _Text {
        get {
            // The [user_label] placeholder is replaced with the user's label on every read, so it
            // shows the label at display time.
            return _text.Replace("[user_label]", User.Me.Label);
        }
        protected set {
            _text = value;
        }
    }

    public bool _HideOnEnd { get; protected set; }
    public bool _HideBlackSheet { get; protected set; }

    public class Options
    {
        public int FontSize { get; protected set; }
        public int TextOffsetY { get; protected set; }
        public int DialogOffsetY { get; protected set; }

        /// <summary>
        /// Defaults are font size 24 and no offsets.
        /// </summary>
        public Options(int fontSize = 24, int textOffsetY = 0, int dialogOffsetY = 0)
        {
            FontSize = fontSize;
            TextOffsetY = textOffsetY;
            DialogOffsetY = dialogOffsetY;
        }
    }
    public Options _Options;

    public string _StoryName;
    public int _EventId;
    public Setting.User.MiniTutorialType _MiniTutorialType;
    public bool _IsMiniTutorialLast;

    /// <summary>
    /// Leaves _MiniTutorialType at its default value.
    /// </summary>
    public Story(EventStory story)
    {
        _Chara = story.StoryChara;
        _CharaPos = story.StoryPos;
        _Face = story.StoryFace;
        _Text = story.Text;
        _HideOnEnd = story.HideOnEnd;
        _HideBlackSheet = story.HideBlackSheet;
        _Options = new Options();
        _IsMiniTutorialLast = story.IsMiniTutorialLast;
        _StoryName = story.StoryName;
        _EventId = story.EventId;
    }

    public Story(CHARA chara, Face face, CHARA_POS charaPos, string text, bool hideOnEnd = false, bool hideBlackSheet = false, Options options = null)
    {
        _Chara = chara;
        _CharaPos = charaPos;
        _Face = face;
        _Text = text;
        _HideOnEnd = hideOnEnd;
        _HideBlackSheet = hideBlackSheet;
        if (options == null) _Options = new Options();
        else _Options = options;
    }

    /*
     * 汎用チュートリアルの画像情報を表示する
     */
    public Story(Setting.User.MiniTutorialType miniTutorialType) {
        // Builds a mini-tutorial info step only; text and options stay unset, and startStoryImpl
        // does not read them because the step is flagged as last.
        _MiniTutorialType = miniTutorialType;
        _IsMiniTutorialLast = true;
    }

    /// <summary>
    /// Builds each prefix by rescanning from the start, treating a color tag as one unit and adding
    /// [-] when the prefix ends inside a colored run; a prefix equal to the previous one is
    /// dropped. For example, [ff0000]ab[-] gives [ff0000][-] at i=1, repeats it for i=2 to 8, gives
    /// [ff0000]a[-] at i=9 and [ff0000]ab[-] at i=10, and repeats that for i=11 to 13, so three
    /// entries result.
    /// </summary>
    public List<string> GetStoryTexts()
    {
        var ret = new List<string>();
        bool isColored = false;
        string beforeString = "";
        for (int i = 1; i <= _Text.Length; i++)
        {
            var sb = new System.Text.StringBuilder();
            for (int j = 0; j < i; j++)
            {
                var str = _Text.Substring(j, 1);
                if (str.Contains("["))
                {
                    // The length checks keep Substring inside the text; a bracket that starts no
                    // full tag is appended as a plain character.
                    if (_Text.Length > j + 7 && colorCode.IsMatch(_Text.Substring(j, 8)))
                    {
                        isColored = true;
                        str = _Text.Substring(j, 8);
                        // Skips the rest of the tag, and the loop's own increment moves past its
                        // last character; this may pass i, so the whole tag is included.
                        j += 7;
                    }
                    else if (_Text.Length > j + 2 && closeColorCode.IsMatch(_Text.Substring(j, 3)))
                    {
                        isColored = false;
                        str = _Text.Substring(j, 3);
                        j += 2;
                    }
                }
                sb.Append(str);
            }
            // isColored reflects the last tag in this prefix, or is false when there is none,
            // since every pass rescans from the start.
            if (isColored)
            {
                sb.Append("[-]");
            }
            if (beforeString != sb.ToString())
            {
                ret.Add(sb.ToString());
                beforeString = sb.ToString();
            }
        }
        return ret;
    }
}
