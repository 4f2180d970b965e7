/*
 * Holds the game's player-facing Japanese text as constants, grouped by screen: common errors,
 * registration, orb and dragon selection, sort labels, guilds, greetings, friends, blocking,
 * purchases, notifications, quest home, missions, events and share posts. Most entries are fixed
 * sentences. Others are composite format strings whose numbered {n} items the caller must supply
 * when formatting. Some carry bracketed hex codes closed by [-], or start with blank lines so they
 * can be appended to another message. The only method maps an evolution step number to a stage
 * label, using the same three words as a static array it does not read.
 */
using UnityEngine;

/// <summary>
/// Derives from MonoBehaviour, but every member is const or static, so callers read them through
/// the class name without attaching the component. Const values are copied into the calling code at
/// compile time, so a text change reaches another assembly only after that assembly is rebuilt.
/// </summary>
public class WhStrings : MonoBehaviour
{
    /**
    * 共通メッセージ系
    **/
    public const string ERROR_ON_CONNECTION = "通信中にエラーが発生しました。\n時間をおいてから再度お試しください。";

    /// <summary>
    /// The \n escapes are real line feeds inside the value, so the message shows as two lines
    /// wherever the display honors line breaks; the same holds for every other entry that contains
    /// \n.
    /// </summary>
    public const string ERROR_ON_IO = "ファイルの保存に失敗しました。\n端末の空き容量を増やしてから再度お試しください。";

    /**
    * プレイヤー登録画面
    **/
    //チェックが入ってないときのメッセージ
    public const string USER_REGISTER_NOT_CONFIRM = "利用規約に同意していません";
    //ユーザー名が空のときのメッセージ
    public const string USER_REGISTER_EMPTY_CONTENT = "プレイヤー名が空です";

    //ふりわけP数値表記
    public const string LABEL_UP_COST = "ふりわけＰ";

    /**
    * ドラゴン育成系共通
    **/
    public const string UNIT_BOSS_DROPRATE = "%";
    /// <summary>
    /// Plain literal with no format items, so it is joined to a number by concatenation rather than
    /// formatting.
    /// </summary>
    public const string UNIT_BEFORE_COUNT_X = "x";
    /// <summary>
    /// Two format items: formatting with 3 and 10 gives "3 / 10"; with fewer than two arguments
    /// string.Format throws FormatException.
    /// </summary>
    public const string UNIT_DIVIDE_COUNT_AND_MAX = "{0} / {1}";

    /**
    * ユニット選択系
    **/
    //強化するユニットを選択してください
    public const string CARD_SELECT_POWERUP_CARD = "強化するオーブを選んでください。";
    //育成するドラゴンを選択してください
    public const string CARD_SELECT_POWERUP_BEAST = "育成するドラゴンを選んでください。";
    //売却するオーブを選んでください
    public const string CARD_SELECT_SELL_CARD = "売却するオーブを選んでください。";
    //売却するドラゴンを選んでください
    public const string CARD_SELECT_SELL_BEAST = "売却するドラゴンを選んでください。";
    //素材ユニットを選択してください
    public const string CARD_SELECT_FEED_CARD = "素材オーブを選んでください。";
    //素材ドラゴンを選択してください
    public const string CARD_SELECT_FEED_BEAST = "素材ドラゴンを選んでください。";
    //進化するユニットを選んでください
    public const string CARD_SELECT_EVOL_CARD = "進化するオーブを選んでください。";
    //継承されるユニットを選んでください
    public const string CARD_SELECT_INHERIT_CARD = "継承されるオーブを選んでください。";
    //継承するスキルを選んでください
    public const string CARD_SELECT_INHERIT_FEED_SKILL = "継承するスキルを選んでください。";
    //選択できるユニットがありません
    public const string CARD_NO_SELECTABLE_CARDS = "選択できるユニットがありません。";
    /// <summary>
    /// Same sentence as the unit message above but names orbs; neither takes arguments, so the
    /// caller picks one by which kind of list turned out empty.
    /// </summary>
    public const string CARD_NO_SELECTABLE_ORB = "選択できるオーブがありません。";
    //選択できるドラゴンがありません
    public const string CARD_NO_SELECTABLE_BEASTS = "選択できるドラゴンがありません。";
    //選択できるスキルがありません
    public const string CARD_NO_SELECTABLE_SKILLS = "選択できるスキルがありません。";
    //選択できるドラゴンブレイクがありません
    public const string CARD_NO_SELECTABLE_HEARTS = "選択できるドラゴンブレイクがありません。";
    //選択できるアイテムがありません
    public const string CARD_NO_SELECTABLE_BURST_ITEMS = "所持中のオーブを覚醒できる\nアイテムがありません。";
    //所持ギルが足りません
    public const string CARD_NO_MONEY = "所持ギルが足りません。";
    //強化できるスキルがありません
    public const string CARD_NO_POWERUP_SKILL = "強化できるスキルがありません。";
    //継承の指輪が足りません
    public const string CARD_NO_INHERIT_ITEM = "継承の指輪がありません。";
    //N個消費します。
    public const string CARD_USE_COUNT = "{0}個消費します。";
    //コストが足りません。
    public const string CARD_NO_COST = "コストが足りません。";
    //オーブ編成枠の上限に達しています。
    public const string CARD_NO_MORE_ADD_CARD = "オーブ編成枠の上限に達しています。\nこれ以上オーブをデッキに追加できません。";
    //ドラゴン編成枠の上限に達しています。
    public const string CARD_NO_MORE_ADD_BEAST = "ドラゴン編成枠の上限に達しています。\nこれ以上ドラゴンをデッキに追加できません。";
    //強化するユニットのLv.が最大です。
    public const string CARD_CAN_NOT_LEVEL_UP_CARD = "強化するオーブのLv.が最大です。";
    //育成するドラゴンのLv.が最大です。
    public const string CARD_CAN_NOT_LEVEL_UP_BEAST = "育成するドラゴンのLv.が最大です。";
    //強化素材にR以上が含まれています
    public const string CARD_HIGH_RARITY_CARD = "強化素材にR以上のオーブが\n含まれています。\n※素材オーブはなくなります。";
    //強化素材にSR以上が含まれています
    public const string CARD_HIGH_RARITY_BEAST = "強化素材にSR以上のドラゴンが\n含まれています。\n※素材ドラゴンはなくなります。";
    //強化素材にベースユニットの進化素材が含まれています
    public const string CARD_IN_EVOL_FEED_CARD = "強化素材にベースオーブの進化素材が\n含まれています。";
    //進化させますか
    public const string CARD_EVOL_FEED_CARD = "進化させますか？\n\n素材オーブはなくなります。\n最終進化するとレア度が上がります。";
    /// <summary>
    /// Takes one argument, the gil amount, placed on the second line: formatting with 500 gives a
    /// line reading 500ギルが必要です; without an argument string.Format throws FormatException. The text
    /// after it matches CARD_EVOL_FEED_CARD.
    /// </summary>
    public const string CARD_EVOL_FEEDS_CARD = "進化させますか？\n{0}ギルが必要です。\n\n素材オーブはなくなります。\n最終進化するとレア度が上がります。";
    //最終進化に到達しました。
    public const string CARD_NO_MORE_EVOL = "最終進化に到達しました。これ以上進化できません。";
    /// <summary>
    /// Holds exactly the same text as CARD_NO_MORE_EVOL; they are separate constants, so editing
    /// one leaves the other unchanged.
    /// </summary>
    public const string CARD_BEAST_NO_MORE_EVOL = "最終進化に到達しました。これ以上進化できません。";
    //育成するドラゴンのスキルLv.が最大です。
    public const string CARD_BEAST_SKILL_MAX = "育成するドラゴンのスキルLv.が最大です。";
    //レベルが最大
    public const string CARD_LV_MAX = "レベルが最大に到達しています。";
    //最終進化に到達しています
    public const string CARD_EVOL_MAX = "最終進化に到達しています。";
    //スキルレベルが最大に到達しています
    public const string CARD_SKILL_MAX = "スキルレベルが最大に到達しています。";
    //最終覚醒に到達しています
    public const string CARD_BURST_MAX = "最終覚醒に到達しています。";
    //選択中のドラゴンのレアリティと異なります
    public const string CARD_BURST_NOT_MATCH_RARE = "選択中のドラゴンのレアリティと異なります。";
    //名前が異なります
    public const string CARD_BURST_NOT_MATCH_NAME = "{0}専用の覚醒アイテムです。";
    //売却できるユニットがありません
    public const string CARD_SELL_CARD_NOT_FOUND = "売却できるオーブがありません。";
    /// <summary>
    /// Dragon counterpart of CARD_SELL_CARD_NOT_FOUND; the pair differ only in the noun.
    /// </summary>
    public const string CARD_SELL_BEAST_NOT_FOUND = "売却できるドラゴンがありません。";
    //選択されたユニットをすべて売却
    public const string CARD_SELL_CARD_CONFIRM = "選択されたオーブをすべて売却します。\n本当によろしいですか？";
    /// <summary>
    /// Dragon counterpart of CARD_SELL_CARD_CONFIRM; both put the question on a second line via \n.
    /// </summary>
    public const string CARD_SELL_BEAST_CONFIRM = "選択されたドラゴンをすべて売却します。\n本当によろしいですか？";
    //売却候補にRが含まれます
    public const string CARD_SELL_CARD_RARE_CAUTION = "[FFA290]※売却候補にR以上の\nオーブが含まれています。";
    //売却候補にSRが含まれます
    public const string CARD_SELL_BEAST_RARE_CAUTION = "[FFA290]※売却候補にSR以上の\nドラゴンが含まれています。";
    //売却候補にスキルが含まれます
    public const string CARD_SELL_CARD_SKILL_CAUTION = "[FFA290]※スキルを所持しているオーブが選択されています。";
    //一括選択の注意
    public const string CARD_SELL_AUTO_CAUTION = "◆一括選択では最大{0}体まで選択できます。\n◆一括選択ではNとRのユニットが選択できます。";
    //強化してよろしいですか？
    public const string CARD_POWERUP_CONFIRM = "\n\n本当に強化してよろしいですか？";
    //強化に利用できる経験値アイテムが無い
    public const string CARD_POWERUP_NO_MORE_ITEMS = "強化に使用するアイテムを所持していません。";
    //レベル最大
    public const string CARD_POWERUP_IS_MAX_LEVEL = "レベルが最大のため、これ以上強化できません。";
    //進化可能ユニットがない
    public const string CARD_NO_EVOL_MAINCARD = "進化できるオーブを所持していません。";
    //編成中のユニットが含まれています
    public const string CARD_NO_EVOL_IN_DECK = "デッキ編成中のオーブを素材とすることはできません。";
    //覚醒不可
    public const string CARD_NO_MORE_BURST = "最終覚醒に達しています。これ以上覚醒できません。";
    /// <summary>
    /// Has no format items; unlike CARD_NO_MORE_BURST it reports a missing item rather than a
    /// maximum already reached.
    /// </summary>
    public const string CARD_NO_BURST_ITEM = "覚醒に使用するアイテムを所持していません。";
    //継承モード突入
    public const string CARD_SELECT_INHERIT_FEED = "継承させたいスキルを持った素材オーブを選択してください。";
    //カードのデッキ枠から削除しました
    public const string CARD_REMOVED_ORB_CARD = "オーブをデッキからはずしました。";
    /// <summary>
    /// Dragon counterpart of CARD_REMOVED_ORB_CARD; no arguments.
    /// </summary>
    public const string CARD_REMOVED_BEAST_CARD = "ドラゴンをデッキからはずしました。";
    //スキルのデッキ枠から削除しました
    public const string CARD_REMOVED_SKILL = "スキルをデッキからはずしました。";
    //全てのスキルを削除してよろしいですか
    public const string CARD_REMOVED_CONFIRM_SKILL = "スキルを全てはずします。よろしいですか。";
    /// <summary>
    /// Spells the verb with a kanji form, where the neighbouring removal messages use hiragana;
    /// text searches for one form will not find the other.
    /// </summary>
    public const string CARD_REMOVED_HEART = "ドラゴンブレイクを外しました。";
    //継承スキルに追加する時
    public const string CARD_SKILL_INHERT = "[FFABAB]継承で追加";
    //最終進化スキルの解放
    public const string CARD_SKILL_SECRET = "[FFABAB]最終進化で解放";
    //アイテム数オーバー
    public const string CARD_ITEM_NUM_OVER = "所持数上限をオーバーしてしまうため\n受け取れませんでした。";
    //ドラゴンブレイク4枚以上装備できない
    public const string CARD_MAX_HEARTS = "これ以上ドラゴンブレイクを追加できません。";
    /// <summary>
    /// These five messages have no format items and can be shown as they are.
    /// </summary>
    public const string CARD_SET_MAIN_DECK = "メインデッキに設定しました。";
    public const string CARD_NO_MORE_SELECT = "これ以上選択できません。";
    public const string CARD_NO_ONE_SELECT = "何も選択していません。";
    public const string CARD_NO_ORB_TO_GACHA = "ガチャでオーブを手に入れよう！";
    public const string CARD_NO_DRAGON_TO_BOSS = "ドラゴン討伐へ行こう！";
    //デッキ自動構築
    public const string CARD_DECK_AUTO_SELECT_CARD = "おすすめ編成に設定しますか？";
    /// <summary>
    /// CARD_DECK_AUTO_SELECT_CARD and CARD_DECK_AUTO_SELECT_SKILL hold identical text, as do the
    /// two _DONE constants; each can still be changed on its own.
    /// </summary>
    public const string CARD_DECK_AUTO_SELECT_CARD_DONE = "おすすめ編成に設定しました。";
    public const string CARD_DECK_AUTO_SELECT_SKILL = "おすすめ編成に設定しますか？";
    public const string CARD_DECK_AUTO_SELECT_SKILL_DONE = "おすすめ編成に設定しました。";
    /// <summary>
    /// Fixed text with no arguments, meant for the case where there is nothing set to remove.
    /// </summary>
    public const string CARD_NO_SKILL_TO_REMOVE = "何も設定されていません。";
    //ユニット抽出 該当ユニットなし
    public const string CARD_SORT_NO_MATCH_CARD = "ソート条件にあてはまるオーブがありません。";
    /// <summary>
    /// Dragon counterpart of CARD_SORT_NO_MATCH_CARD.
    /// </summary>
    public const string CARD_SORT_NO_MATCH_BEAST = "ソート条件にあてはまるドラゴンがありません。";
    //ベースユニット選択
    public const string CARD_SELECT_POWERUP_CARD_BASE = "強化するオーブを選択してください。";
    /// <summary>
    /// Base-selection prompts for evolution, awakening and inheritance follow the same pattern as
    /// the power-up prompt above; none take arguments.
    /// </summary>
    public const string CARD_SELECT_EVOL_CARD_BASE = "進化するオーブを選択してください。";
    public const string CARD_SELECT_BURST_CARD_BASE = "覚醒するオーブを選択してください。";
    public const string CARD_SELECT_INHERIT_CARD_BASE = "スキル継承するオーブを選択してください。";
    /// <summary>
    /// Embeds a line break mid-sentence, so the wording is split over two lines on screen.
    /// </summary>
    public const string CARD_SELECT_INHERIT_CARD_FEED = "スキル継承させたいスキルを持った\n素材オーブを選択してください。";
    public const string CARD_SELECT_POWERUP_BEAST_BASE = "育成するドラゴンを選択してください。";
    //何もない
    public const string CARD_SELECT_NO_UNIT_TO_DISPLAY = "表示できるユニットがありません。";

    /// <summary>
    /// A one-character value with no format items; it is not empty, so a length check treats it as
    /// present text.
    /// </summary>
    public const string CARD_FLAVOR_TEXT_NULL = "ー";
    //所持スキルが０
    public const string CARD_SKILL_NULL = "強化できるスキルを持っていません。";
    //ベース選択
    public const string CARD_SELECT_BASE_ORB = "オーブを選択して下さい。";
    /// <summary>
    /// Dragon counterpart of CARD_SELECT_BASE_ORB.
    /// </summary>
    public const string CARD_SELECT_BASE_DRAGON = "ドラゴンを選択して下さい。";
    //レア度表記
    public const string CARD_RARITY_1 = "N";
    /// <summary>
    /// The rarity labels are numbered 1 to 5 by name only: no code here turns a rarity number into
    /// a label, so a caller with rarity 3 must pick CARD_RARITY_3 itself, which gives "SR".
    /// </summary>
    public const string CARD_RARITY_2 = "R";
    public const string CARD_RARITY_3 = "SR";
    public const string CARD_RARITY_4 = "UR";
    public const string CARD_RARITY_5 = "LG";
    //属性表記
    public const string CARD_KIND_HUMAN = "人";
    /// <summary>
    /// Three single-kanji attribute labels; none take arguments.
    /// </summary>
    public const string CARD_KIND_GOD = "神";
    public const string CARD_KIND_DAEMON = "魔";
    //並び替え
    public const string CARD_SORT_ORDER = "並び替え";
    /// <summary>
    /// Sort labels come in high/low pairs per stat, each pair differing only in the final ordering
    /// word.
    /// </summary>
    public const string CARD_SORT_ORDER_NEW = "新着順";
    public const string CARD_SORT_ORDER_HIGH_COST = "コスト高い順";
    public const string CARD_SORT_ORDER_LOW_COST = "コスト低い順";
    public const string CARD_SORT_ORDER_HIGH_RARITY = "レア度高い順";
    public const string CARD_SORT_ORDER_LOW_RARITY = "レア度低い順";
    /// <summary>
    /// Named with LVEL as it stands; callers must use that spelling.
    /// </summary>
    public const string CARD_SORT_ORDER_HIGH_LVEL = "Lv.高い順";
    public const string CARD_SORT_ORDER_LOW_LEVEL = "Lv.低い順";
    public const string CARD_SORT_ORDER_HIGH_ASSAULT_ATTACK = "物理攻撃高い順";
    public const string CARD_SORT_ORDER_LOW_ASSAULT_ATTACK = "物理攻撃低い順";
    public const string CARD_SORT_ORDER_HIGH_ASSAULT_DEFENSE = "物理防御高い順";
    public const string CARD_SORT_ORDER_LOW_ASSAULT_DEFENSE = "物理防御低い順";
    public const string CARD_SORT_ORDER_HIGH_MAGIC_ATTACK = "魔法攻撃高い順";
    public const string CARD_SORT_ORDER_LOW_MAGIC_ATTACK = "魔法攻撃低い順";
    public const string CARD_SORT_ORDER_HIGH_MAGIC_DEFENSE = "魔法防御高い順";
    public const string CARD_SORT_ORDER_LOW_MAGIC_DEFENSE = "魔法防御低い順";
    //デッキ編成できない
    public const string DECK_EDIT_LOCKED_BY_IN_BATTLE_TIME = "召喚バトル中は、\nデッキ編成できません。";

    /**
     * スキル選択系
     **/
    //並び替え
    public const string SKILL_SORT_ORDER = "並び替え";
    /// <summary>
    /// Skill sort labels mirror the card sort labels in high/low pairs, here for skill cost, AP,
    /// uses and maximum uses.
    /// </summary>
    public const string SKILL_SORT_ORDER_HIGH_SKILL_COST = "スキルコストが大きい順";
    public const string SKILL_SORT_ORDER_LOW_SKILL_COST = "スキルコストが小さい順";
    public const string SKILL_SORT_ORDER_HIGH_AP = "消費APが大きい順";
    public const string SKILL_SORT_ORDER_LOW_AP = "消費APが小さい順";
    public const string SKILL_SORT_ORDER_HIGH_USE_COUNT = "使用可能回数が多い順";
    public const string SKILL_SORT_ORDER_LOW_USE_COUNT = "使用可能回数が少ない順";
    public const string SKILL_SORT_ORDER_HIGH_MAX_USE_COUNT = "最大使用可能回数が多い順";
    public const string SKILL_SORT_ORDER_LOW_MAX_USE_COUNT = "最大使用可能回数が少ない順";

    //選択肢表記
    public const string SKILL_LVEL = "スキルLv.";

    //アプリタイトルエラーメッセージ
    public const string TITLE_CONNECTION_ERROR_MESSAGE = "初期通信に失敗しました。アプリを再起動してください";



    //ギルド独立確認メッセージ
    public const string GUILD_STANDUP = "{0}から独立して新しいギルドを設立します。\n\n独立後のギルドランク : {1}";
    //ギルド創設確認メッセージ
    public const string GUILD_NEW_GUILD = "新しいギルドを設立しました。 ";

    /// <summary>
    /// Ends with a space after the full stop, as GUILD_NEW_GUILD does; the space is part of the
    /// value and counts toward its Length.
    /// </summary>
    public const string GUILD_CHANGE_NAME = "ギルド名を変更しました。 ";

    /// <summary>
    /// Confirmation text with no format items; the success message follows.
    /// </summary>
    public const string GUILD_USER_EXPEL = "このメンバーを除名しますか？";

    public const string GUILD_USER_EXPEL_SUCCESS = "除名しました。";


    /// <summary>
    /// Fixed text with no arguments for an empty input field.
    /// </summary>
    public const string GUILD_NO_TEXT = "文字が入力されていません。";

    //ギルド加入確認メッセージ
    public const string GUILD_WANT_JOIN = "{0}に加入しますか？";

    /// <summary>
    /// {0} is the guild being applied to, matching GUILD_WANT_JOIN, which joins directly instead of
    /// applying.
    /// </summary>
    public const string GUILD_WANT_APPLY = "{0}に加入申請しますか？";
    //マスター引き継ぎメッセージ
    public const string GUILD_PASS_LEADER = "{0}にマスターを引き継ぎますか？";

    /// <summary>
    /// Takes one argument, the member taking over, like GUILD_PASS_LEADER above it.
    /// </summary>
    public const string GUILD_PASS_LEADER_DONE = "{0}にマスターを引き継ぎました。";

    //ギルド募集メッセージ
    public const string GUILD_REQRUIT_DONE = "メンバー募集条件を登録しました。";

    public const string GUILD_ALREADY_IN_SAME_GUILD = "すでに同じギルドに所属しています。";
    /// <summary>
    /// The \n splits the reason and the result over two lines.
    /// </summary>
    public const string GUILD_CAPACITY_OVER = "ギルドの定員に達しているため、\n勧誘できませんでした。";
    public const string GUILD_NO_MEMBER_TO_CHANGE_MASTER = "引き継ぐメンバーがいません。";

    /// <summary>
    /// {0} is the character limit: formatting with 10 gives ギルド名が全角10文字を超えています。
    /// </summary>
    public const string GUILD_NAME_COUNT_OVER = "ギルド名が全角{0}文字を超えています。";
    //ギルド加入条件 指定無し
    public const string GUILD_NOT_SELECTED = "指定無し";
    //ギルド加入承認設定 自動承認
    public const string GUILD_AUTO_APPROVAL = "自動承認";
    //ギルド加入承認設定 手動承認
    public const string GUILD_SELF_APPROVAL = "手動承認";
    //ギルド承認設定：自動承認にしました
    public const string GUILD_AUTO_APPROVAL_SETTING = "自動承認に設定しました";
    //ギルド承認設定：手動承認にしました
    public const string GUILD_SELF_APPROVAL_SETTING = "手動承認に設定しました";
    //ギルドメッセージ
    public const string GUILD_COMMENT_TEXT_COUNT = "残り文字数：{0}";
    //並び替え
    public const string GUILD_MEMBER_SORT_ATK_DFN_SUM_DESC = "総戦力高い順";
    /// <summary>
    /// GUILD_MEMBER_SORT labels come in DESC/ASC pairs; DESC is the high or newest wording and ASC
    /// the low or oldest.
    /// </summary>
    public const string GUILD_MEMBER_SORT_ATK_DFN_SUM_ASC = "総戦力低い順";
    public const string GUILD_MEMBER_SORT_GUILD_P_DESC = "ギルド貢献P高い順";
    public const string GUILD_MEMBER_SORT_GUILD_P_ASC = "ギルド貢献P低い順";
    public const string GUILD_MEMBER_SORT_JOIN_DATE_DESC = "ギルド加入日新しい順";
    public const string GUILD_MEMBER_SORT_JOIN_DATE_ASC = "ギルド加入日古い順";
    public const string GUILD_MEMBER_SORT_LAST_LOGIN_DESC = "最終ログイン新しい順";
    public const string GUILD_MEMBER_SORT_LAST_LOGIN_ASC = "最終ログイン古い順";
    public const string GUILD_MEMBER_SORT_USER_LV_DESC = "プレイヤーLv高い順";
    public const string GUILD_MEMBER_SORT_USER_LV_ASC = "プレイヤーLv低い順";

    /**
     * ギルドランク名
     */
    public const string GUILD_RANK = "ギルドランク";

    /**
     * ギルドに加入するための初心者ステータス表示
     */
    //初心者OK
    public const string GUILD_ROOKIE_OK = "初心者OK";
    //初心者NG
    public const string GUILD_ROOKIE_NG = "初心者NG";

    //メンバーがいないギルド
    public const string GUILD_OTHER_GUILD_EMPTY = "メンバー\nが\nいません";

    /**
     * ギルドリクエスト申請後のメッセージ
     */
    public const string GUILD_AFTER_REQUEST_MESSAGE = "{0}\nギルドマスターにあいさつしますか？";

    /**
     * ギルドバトルステータス
     */
    //参加予定順位
    public const string GUILD_BATTLE_PREPARE_MATCH_RANKING = "{0}位で参加予定";
    //戦況ログない
    public const string GUILD_BATTLE_PREPARE_NO_BATTLE_LOGS = "戦況履歴がありません。";
    //対戦予定
    public const string GUILD_BATTLE_PREPARE_ENEMY_NOT_DECIDED = "未定";

    //ギルドバトル討伐不参加のためよこどり報酬なし
    public const string GUILD_BATTLE_RESULT_NO_REWARD = "バトル不参加のため報酬はありません。";

    /**
     * 地下牢ハロー系
     */
    //あいさつの獲得ポイント
    public const string HELLO_GET_POINT = "[FFA290]{0}[-]にガチャP +{1}";
    //複数人に挨拶の獲得ポイント
    public const string HELLO_GET_POINT_MANY = "[FFA290]他のユーザー[-]にガチャP +{0}";

    /// <summary>
    /// Shares its text with PROFILE_USER_CAPTION_NO_TEXT; they are separate constants.
    /// </summary>
    public const string HELLO_NO_TEXT = "コメントが入力されていません。";
    /// <summary>
    /// {0} appears twice, so one argument fills both: formatting with 20 gives 20文字を超えています。 then
    /// 全角20文字以内で入力してください。 on the next line.
    /// </summary>
    public const string HELLO_COUNT_OVER = "{0}文字を超えています。\n全角{0}文字以内で入力してください。";

    public const string HELLO_COMMENT = "コメントしました。";

    /// <summary>
    /// Fixed failure text with no arguments.
    /// </summary>
    public const string HELLO_COMMENT_BLOCKED = "あいさつできませんでした。";

    public const string HELLO_NO_HELLO = "あいさつ履歴はありません。";

    /// <summary>
    /// Fixed text with no arguments for greeting oneself.
    /// </summary>
    public const string HELLO_TO_ME = "自分自身に、あいさつすることはできません。";

    /**
     * 役職
     */
    //任命確認
    public const string POSITION_ATTACH_POSITION = "{0}を{1}に任命しますか？";

    /// <summary>
    /// Success text for POSITION_ATTACH_POSITION, which takes two arguments: the member as {0} and
    /// the position as {1}.
    /// </summary>
    public const string POSITION_ATTACHED = "任命しました。";
    //解任確認
    public const string POSITION_REMOVE_POSITION = "{0}を解任しますか？";

    /// <summary>
    /// Wrapped in full-width parentheses that are part of the value.
    /// </summary>
    public const string POSITION_NO_POSITION = "（役職が任命されていません。）";

    /**
     * ギルド検索
     */
    //残り文字数：{0}
    public const string SEARCH_REGISTER_STRING_COUNT = "残り文字数:{0}";
    /// <summary>
    /// {0} is the character limit, as in GUILD_NAME_COUNT_OVER.
    /// </summary>
    public const string SEARCH_REGISTER_COUNT_OVER = "アピールポイントが{0}文字を超えています。";

    /**
     * ギルド検索
     */
    public const string SEARCH_GUILD_NO_APPLY_GUILD = "承認待ちプレイヤーがいません。";
    public const string SEARCH_GUILD_NO_SCOUTED = "現在、勧誘はありません。";
    /// <summary>
    /// The bracketed hex code opens before the note on the second line and [-] closes it, so both
    /// stay in the value and reach the display as written.
    /// </summary>
    public const string SEARCH_GUILD_SCOUT_SUCCESS = "{0}を勧誘しました。\n[FFA290]※承認され次第、加入が成立します。[-]";

    public const string SEARCH_GUILD_CONFIRM_SCOUT = "{0}を勧誘しますか？";
    public const string SEARCH_GUILD_JOIN_SUCCESS = "参加しました。";
    public const string SEARCH_GUILD_APPROVAL_SUCCESS = "加入申請しました。";
    /// <summary>
    /// The approve and deny confirmations each take one argument, the requester, and are followed
    /// by the matching success messages.
    /// </summary>
    public const string SEARCH_GUILD_REQUEST_APPROVAL_CONFIRM = "{0}からの加入申請を承認しますか？";
    public const string SEARCH_GUILD_REQUEST_DENY_CONFIRM = "{0}からの加入申請を拒否しますか？";
    public const string SEARCH_GUILD_REQUEST_APPROVAL_SUCCESS = "承認しました。";
    /// <summary>
    /// Named DENNY as it stands; callers must use that spelling.
    /// </summary>
    public const string SEARCH_GUILD_REQUEST_DENNY_SUCCESS = "拒否しました。";

    /// <summary>
    /// Screen titles and the no-result message here have no format items.
    /// </summary>
    public const string SEARCH_GUILD_TITLE_SEARCH_GUILD = "ギルド検索";
    public const string SEARCH_GUILD_TITLE_RECOMMEND_GUILD = "おすすめギルド";
    public const string SEARCH_GUILD_TITLE_NO_GUILD = "対象ギルドが見つかりませんでした。";
    public const string SEARCH_GUILD_TITLE_SCOUTED = "他ギルドからの勧誘";

    /// <summary>
    /// Both of these entries require the master role to be handed over first; neither takes
    /// arguments.
    /// </summary>
    public const string SEARCH_GUILD_MASTER_CANNOT_JOIN = "マスターを引き継がないと他のギルドに加入できません。";
    public const string SEARCH_GUILD_REGIST_MEMBER_CANNOT_BY_MASTER = "マスターを引き継がないと、メンバー登録できません。";

    /**
     * フレンド
     */
    public const string FAV_CONFIRM_REMOVE_FAV = "[FFA290]{0}[-]をフレンドリストからはずしますか？";
    /// <summary>
    /// The friend name in {0} sits between a bracketed hex code and [-], as in
    /// FAV_CONFIRM_REMOVE_FAV.
    /// </summary>
    public const string FAV_CONFIRM_REGISTER_FAV = "[FFA290]{0}[-]をフレンドリストへ登録しますか？";

    public const string FAV_NO_FAV = "フレンドが登録されていません。";

    /// <summary>
    /// Fixed text with no arguments.
    /// </summary>
    public const string FAV_FAVED_USER = "すでにフレンド登録されています。";
    //自分自身をフレンド登録しようとした
    public const string FAV_FAVING_OWN = "自分自身はフレンド登録できません。";
    //お気に入り人数が上限に違いているが登録しようとした
    public const string FAV_FAVING_LIMIT_OVER = "フレンド数が上限に達しているため\nフレンド登録できませんでした。";
    //ブロック中
    public const string FAV_FAVING_BLOCKING_USERS = "ブロック中のため\nフレンド登録できませんでした。";
    //登録された側のフレンドリストが上限
    public const string FAV_FAVING_BLOCKED_OTHER = "フレンド登録できませんでした。";

    /**
     * プレゼント
     */
    public const string PRESENT_COUTION =
        "◆未受け取りのプレゼントは、表示されている日時から一ヶ月\nを経過すると受け取れなくなりますのでご注意ください。\n◆プレゼント履歴の表示期間は受け取りから一週間となります。\n";

    /**
     * ブロック
     */
    //誰もブロックしていない
    public const string BLOCK_NO_BLOCK = "ブロックしていません。";

    //自分自身はブロックできません。
    public const string BLOCK_BLOCKING_OWN = "自分自身はブロックできません。";

    //すでにブロックしています
    public const string BLOCK_BLOCKING_BLOCKED = "すでにブロック済みです。";

    //ブロック人数が上限を超えてしまうとき
    public const string BLOCK_BLOCKING_LIMIT_OVER = "ブロック数が上限に達しているため\nブロックできませんでした。";

    //一日の上限を超えるとき
    public const string BLOCK_BLOCKING_LIMIT_TODAY = "ブロックは一日に５人までしかできません。";


    /**
     * プレイヤー検索
     */
    public const string PLAYER_ORDER_PLAY_DAY_DESC = "最終ログイン新しい順";
    /// <summary>
    /// Holds the same text as GUILD_MEMBER_SORT_LAST_LOGIN_ASC; the DESC entry above likewise
    /// matches the guild member sort.
    /// </summary>
    public const string PLAYER_ORDER_PLAY_DAY_ASC = "最終ログイン古い順";

    /// <summary>
    /// Block-date and friend-date sort labels come in DESC/ASC pairs.
    /// </summary>
    public const string PLAYER_ORDER_BLOCK_DATE_DESC = "ブロックが新しい順";
    public const string PLAYER_ORDER_BLOCK_DATE_ASC = "ブロックが古い順";

    public const string PLAYER_ORDER_FAV_DATE_DESC = "フレンド新しい順";
    public const string PLAYER_ORDER_FAV_DATE_ASC = "フレンド古い順";

    /// <summary>
    /// Holds the same text as GUILD_MEMBER_SORT_ATK_DFN_SUM_DESC, and the ASC entry matches its
    /// guild counterpart too.
    /// </summary>
    public const string PLAYER_ORDER_STATUS_SUM_DESC = "総戦力高い順";
    public const string PLAYER_ORDER_STATUS_SUM_ASC = "総戦力低い順";

    //コストアラート
    public const string STATUS_ALLOCATE_DECK_COST_LABEL = "オーブコスト";
    /// <summary>
    /// Cost labels for dragons and skills accompany the orb cost label above; none take arguments.
    /// </summary>
    public const string STATUS_ALLOCATE_BEAST_COST_LABEL = "ドラゴンコスト";
    public const string STATUS_ALLOCATE_SKILL_COST_LABEL = "スキルコスト";

    /**
     * プロフィール
     */
    public const string PROFILE_COMFIRM_REMOVE_MESSAGE = "このメッセージを削除しますか？";

    /// <summary>
    /// Same text as HELLO_NO_TEXT and HELLO_COUNT_OVER, including the repeated {0} in the count
    /// message below.
    /// </summary>
    public const string PROFILE_USER_CAPTION_NO_TEXT = "コメントが入力されていません。";
    /// <summary>
    /// One argument fills both {0} items: formatting with 50 gives 50文字を超えています。 and 全角50文字以内 on the
    /// next line.
    /// </summary>
    public const string PROFILE_USER_CAPTION_COUNT_OVER = "{0}文字を超えています。\n全角{0}文字以内で入力してください。";

    /// <summary>
    /// Three deck visibility choices: everyone, guild only, and hidden.
    /// </summary>
    public const string PROFILE_OPEN_DECK_SELECION_FREE = "全体に公開";
    public const string PROFILE_OPEN_DECK_SELECION_GUILD_ONLY = "ギルドのみ公開";
    public const string PROFILE_OPEN_DECK_SELECION_CLOSE = "非公開";

    //ログインボーナス
    public const string LOGIN_BONUS_LIMINA_TODAY_REWARD_DESCRIPTION = "[3c2500]ありがとう！[-][ef4847]{0}日目[-][3c2500]の報酬だよ♪[-]";

    //ログインボーナス
    public const string LOGIN_BONUS_LIMINA_NEXT_MESSAGE = "[3c2500]毎日ログインでURに進化しよ♪[-]";
    
    //ログインボーナス
    public const string LOGIN_BONUS_LIMINA_LAST_MESSAGE = "[3c2500]最後までよくがんばったね！[-]";
    
    //ログインボーナス
    public const string LOGIN_BONUS_COUNT_TO_NEXT_MILESTONE_REWARD = "あと{0}回でGET!!";

    /// <summary>
    /// These login bonus lines wrap their text in a bracketed hex code closed by [-] and take no
    /// arguments.
    /// </summary>
    public const string LOGIN_BONUS_ARENA_TODAY_REWARD_DESCRIPTION = "[3c2500]ログインありがとうございます！[-]";

    public const string LOGIN_BONUS_ARENA_NEXT_MESSAGE = "[3c2500]こちらをプレゼントいたします♪[-]";

    //課金文言変更
    //20歳未満の場合
    public const string PURCHASE_AGREEMENT_TITLE_FOR_CHILDREN = "20歳未満の方へ";

    /**
     *      * 購入処理
     */
    //決済機能が有効化できない場合
    public const string PURCHASE_PURCHASE_BILLING_NOT_SUPPORT = "購入処理が開始できません。\n端末の決済機能が有効か確認してください。";

    //購入確認
    public const string PURCHASE_PURCHASE_CONFIRM = "{0}{1}を[FFA290]{2}[-]{3}で購入します。\nよろしいですか？\n\n[FFA290]※必ず、通信状況の良い所でご購入下さい。[-]";
    //購入失敗
    public const string PURCHASE_PURCHASE_FAILED = "購入処理に失敗しました。\n購入処理はキャンセルされました。\n時間を置いてもう一度お試し下さい。";
    //購入キャンセル
    public const string PURCHASE_PURCHASE_CANCEL = "購入処理をキャンセルしました。";
    //購入検証エラー
    public const string PURCHASE_PURCHASE_VERIFY_ERROR = "購入処理に失敗しました。\n次回起動時にリトライ処理されます。\n\nお手数ですが、端末の再起動をお試し下さい。\nそれでも成功しない場合、大変お手数ですがお問い合わせからご連絡下さい。";
    //購入成功
    public const string PURCHASE_PURCHASE_SUCCESS = "購入処理に成功しました。";
    //購入リトライの成功
    public const string PURCHASE_PURCHASE_RESTORE = "前回失敗した購入処理をリトライしました。\n購入処理に成功しました。";
    //購入リトライの失敗
    public const string PURCHASE_PURCHASE_RESTORE_FAILED = "購入処理のリトライに失敗しました。\n時間を置いてもう一度お試し下さい。\nそれでも成功しない場合、大変お手数ですがお問い合わせからご連絡下さい。";

    /**
     * SNS投稿系の共有メッセージ
     */
    public const string SNS_NO_MESSAGE = "文章が入力されていません。";
    /// <summary>
    /// Share titles for Twitter and Facebook, used beside SNS_NO_MESSAGE; no format items.
    /// </summary>
    public const string SNS_TITLE_POST_TWITTER = "Twitterに投稿しよう！";
    public const string SNS_TITLE_POST_FACEBOOK = "Facebookに投稿しよう！";

    /**
     * ガチャ演出
     */
    //ドラゴン進化最大
    public const string GACHA_EFFECT_DRAGON_EVOL_STEP_MAX_MESSAGE = "進化度が最大になりました！";
    //ドラゴン進化
    public const string GACHA_EFFECT_DRAGON_EVOL_MESSAGE = "{0}は{1}に進化\nレベル上限が{2}にアップ";

    /**
     * 強化演出
     */
    //レアメダル獲得
    public const string POWERUP_EFFECT_MEDAL_GET_TEXT = "レアメダルを {0} 枚獲得しました。";

    //不正メッセージ
    public const string INVALID_ITEM = "存在しないアイテムです。";

    /**
     * 図鑑
     **/
    public const string DICTIONARY_CARD_ITEMS = "◆これまでに獲得したオーブを閲覧することができます。";
    /// <summary>
    /// Dragon counterpart of DICTIONARY_CARD_ITEMS.
    /// </summary>
    public const string DICTIONARY_BEAST_ITEMS = "◆これまでに獲得したドラゴンを閲覧することができます。";


    /*
     * ローカルプッシュ通知
     */
    public const string LOCAL_NOTIFICATION_BEFORE_BATTLE_START = "あと10分で召喚バトル開始！勝利のために準備しよう！";
    /// <summary>
    /// The notification texts are fixed; the ten-minute lead written into the neighbouring
    /// before-start and before-end messages does not change if the scheduled time changes.
    /// </summary>
    public const string LOCAL_NOTIFICATION_BATTLE_START = "召喚バトル開始！仲間が続々と参戦中！！スタートダッシュに乗り遅れるな！";
    public const string LOCAL_NOTIFICATION_BEFORE_BATTLE_END = "召喚バトル終了10分前！ラストスパート！";
    public const string LOCAL_NOTIFICATION_BATTLE_END = "召喚バトル終了！結果はどうかな？";
    /// <summary>
    /// No format items; the recovery is stated as already complete.
    /// </summary>
    public const string LOCAL_NOTIFICATION_MAX_BP = "MPが全回復したよ♪ドラゴン討伐に行こう！";
    /// <summary>
    /// A single action word, separate from the notification bodies.
    /// </summary>
    public const string LOCAL_NOTIFICATION_OPEN_APP = "開く";

    /*
     * クエストホーム系
     */
    //Exp91％
    public const string HOME_QUEST_EXP_GAUGE_VALUE = "EXP {0}%";
    //延長中
    public const string HOME_QUEST_IN_LOSSTIME = "延長中";
    //一回消費
    public const string HOME_QUEST_USE_SLIME_POWDER = "◆スライムパウダーを1個使用します。";
    //一日一回消費なしで使用のとき
    public const string HOME_QUEST_USE_FREE_SLIME_POWDER = "◆1日1回スライムパウダー消費なしで使用できます。";
    //スライムパウダーを持っていない
    public const string HOME_QUEST_NO_SLIME_POWDER = "[ff9daf]◆スライムパウダーを所持していません。[-]";
    //MP回復を一つ使いますよ
    public const string HOME_QUEST_CONFIRM_REGAINPOPUP_USE_MP_POTION = "◆MP回復薬を1個使用します。";
    //MP回復を持っていない
    public const string HOME_QUEST_CONFIRM_REGAINPOPUP_NO_MP_POTION = "[ff9daf]◆MP回復薬を所持していません。[-]";
    //共用エラー
    public const string HOME_QUEST_CONNECTION_ERROR = "通信エラーが発生しました。\n通信環境の良い場所で再度お試しください。";
    /// <summary>
    /// The two news labels have no format items.
    /// </summary>
    public const string HOME_QUEST_NEWS_LABEL_SCOUT = "ギルドへの勧誘が届いています。";
    public const string HOME_QUEST_NEWS_LABEL_REQUEST = "ギルドへの加入申請が届いています。";
    /// <summary>
    /// The two items get no padding: formatting with 1 and 5 gives 回復まで1分5秒, unlike the {1:00}
    /// items in the guild battle messages, which would print 05.
    /// </summary>
    public const string HOME_QUEST_TIME_REGAIN_M_S = "回復まで{0}分{1}秒";
    //ボス系
    public const string HOME_BOSS_CONTINUE_COUNT = ":{0}+";
    /// <summary>
    /// # and % outside the braces are literal characters in composite formatting, so no percent
    /// scaling happens: formatting with 30 gives "#30%".
    /// </summary>
    public const string HOME_BOSS_CONTINUE_RATE = "#{0}%";
    /// <summary>
    /// Three lines split by \n with no format items.
    /// </summary>
    public const string HOME_BOSS_CONFIRM_GO_GACHA_MESSAGE = "討伐メンバーのオーブが増えると\nドラゴンに与えるダメージが上昇します。\nガチャでオーブを手に入れよう！";
    //追撃キャンセル確認
    public const string HOME_BOSS_CONFIRM_CANCEL_CHASE = "追撃をキャンセルしてもよろしいですか？";
    //ドラゴンが逃走したとき
    public const string HOME_BOSS_RUNAWAY = "{0}は逃走しました。\nもう一度ドラゴンを探しに行きましょう。";
    //スライム
    public const string HOME_QUEST_SLIME_EXP_TITLE = "獲得EXP";
    /// <summary>
    /// The slime reward titles have no format items.
    /// </summary>
    public const string HOME_QUEST_SLIME_GACHAP_TITLE = "獲得ガチャP";
    public const string HOME_QUEST_SLIME_PENNY_TITLE = "獲得ギル";
    public const string HOME_QUEST_SLIME_AP_TITLE = "獲得AP";
    //運搬
    public const string HOME_QUEST_CONFIRM_DROPRATE_TITLE = "卵ドロップ率UP";
    /// <summary>
    /// The title and label differ only by the trailing UP.
    /// </summary>
    public const string HOME_QUEST_CONFIRM_DROPRATE_LABEL = "卵ドロップ率";
    //牙
    public const string HOME_QUEST_CONFIRM_FANG_LABEL = "ドラゴンの牙";
    //スライム強化
    public const string HOME_QUEST_CONFIRM_SLIME_POWERUP_TITLE = "スライム強化";
    /// <summary>
    /// Short labels shown beside numbers, with no format items.
    /// </summary>
    public const string HOME_QUEST_CONFIRM_LV_LABEL = "Lv";
    public const string HOME_QUEST_CONFIRM_PENNY_LABEL = "ギル";

    /*
     * ヒント
     */
    public const string DEVIL_BALLOON_DROPRATE = "ドラゴンを仲間にしたいニャら\n卵ドロップ率を上げるのニャ";
    /// <summary>
    /// These hint balloons end each line with the same speech ending and have no format items.
    /// </summary>
    public const string DEVIL_BALLOON_SLIME_EXP = "ガチャPを稼ぎたいニャら\nこいつのレベルを上げるのニャ";
    public const string DEVIL_BALLOON_SLIME_PENNY = "ギルをもっと稼ぎたいニャら\nこいつのレベルを上げるのニャ";
    public const string DEVIL_BALLOON_SLIME_AP = "APを早く回復したいニャら\nこいつのレベルを上げるのニャ";


    /**
     * ミッション
     */
    public const string HOME_QUEST_MISSION_REWARD_LABEL = "報酬：";
    /// <summary>
    /// Labels end with a full-width colon that is part of the value.
    /// </summary>
    public const string HOME_QUEST_MISSION_LIMIT_LABEL = "期限：";
    public const string HOME_QUEST_MISSION_DONE_DATE_LABEL = "達成：";
    /// <summary>
    /// {0} is the remaining amount and {1} its unit text: formatting with 3 and 回 gives あと3回.
    /// </summary>
    public const string HOME_QUEST_MISSION_PROGRESS_TEXT = "あと{0}{1}";
    public const string HOME_QUEST_MISSION_PROGRESS_TEXT_FOR_BINGO_PANEL = "達成まであと{0}{1}";
    /// <summary>
    /// {0} is a day count: 2 gives あと2日.
    /// </summary>
    public const string HOME_QUEST_MISSION_LIMIT_TEXT_DAY = "あと{0}日";
    /// <summary>
    /// D2 pads an integer to at least two digits: 5 and 7 give あと05:07, and 123 keeps all three
    /// digits. D formats accept integer types only; a double argument throws FormatException. The
    /// minutes entry below holds the same text.
    /// </summary>
    public const string HOME_QUEST_MISSION_LIMIT_TEXT_HOURS = "あと{0:D2}:{1:D2}";
    public const string HOME_QUEST_MISSION_LIMIT_TEXT_MINUTES = "あと{0:D2}:{1:D2}";
    /// <summary>
    /// Same D2 padding on one item: 9 gives あと09秒.
    /// </summary>
    public const string HOME_QUEST_MISSION_LIMIT_TEXT_SECONDS = "あと{0:D2}秒";
    /// <summary>
    /// A DateTime custom format for ToString, not a composite format string: M is the month without
    /// padding, dd the two-digit day, and the kanji are copied literally, so month 3 and day 5
    /// print as 3月05日. Passed to string.Format it has no braces and prints unchanged.
    /// </summary>
    public const string HOME_QUEST_MISSION_DONE_DATE = "M月dd日";
    /// <summary>
    /// Fixed text with no arguments.
    /// </summary>
    public const string HOME_QUEST_MISSION_EXPIRE = "期間終了";

    /**
     * リミナバルーン
     */
    public const string LIMINA_BALLOON_LEVELUP = "Lv{0}になったね！\nふりわけPを{1}獲得したよ♪\nMPが回復したからドラゴン討伐に行こ♪";
    /// <summary>
    /// Uses items {0}, {2} and {3} but not {1}, so formatting needs at least four arguments; the
    /// second one is ignored, and with three or fewer string.Format throws FormatException.
    /// </summary>
    public const string LIMINA_BALLOON_LEVELUP_WITH_REWARD = "Lv{0}達成おめでとう！\n10レベルUP達成報酬の\n{2}{3}が届いたよ♪";
    /// <summary>
    /// Has no format items: the count and the reward are written into the text itself, unlike
    /// LIMINA_BALLOON_BOSS_WIN_REWARD below.
    /// </summary>
    public const string LIMINA_BALLOON_BOSS_WIN_REWARD_TUTORIAL = "ドラゴン討伐おめでとう〜♪\nドラゴンの牙を10本と\nレッドドラゴンをGETしたよ♪";
    /// <summary>
    /// {0} is the fang count and {1} the reward name: 3 and a name X give ドラゴンの牙を3本と and XをGETしたよ♪
    /// on the next line.
    /// </summary>
    public const string LIMINA_BALLOON_BOSS_WIN_REWARD = "ドラゴン討伐おめでとう〜♪\nドラゴンの牙を{0}本と\n{1}をGETしたよ♪";
    /// <summary>
    /// Takes only the fang count; any extra arguments are ignored.
    /// </summary>
    public const string LIMINA_BALLOON_BOSS_WIN_NO_REWARD = "ドラゴン討伐おめでとう〜♪\nドラゴンの牙を{0}本GETしたよ♪";
    public const string LIMINA_BALLOON_MISSION_CLEAR = "ミッション達成おめでとう〜♪\n報酬はプレゼントから受け取れるよ♪";

    /// <summary>
    /// The _WITH_NEXT_DATE variant adds one item, {0}, for the time of the next mission.
    /// </summary>
    public const string LIMINA_BALLOON_MISSION_ALL_CLEAR = "全ミッション達成おめでとう〜♪\n次のミッションが追加されるまで待っててね♪";
    public const string LIMINA_BALLOON_MISSION_ALL_CLEAR_WITH_NEXT_DATE = "全ミッション達成おめでとう〜♪\n次のミッションは{0}に追加されるよ♪";

    /*
     * イベント用
     */
    public const string LIMINA_BALLOON_CAPTURE_EVENT_START_FEVER = "フィーバーが始まったよ！\nメダルP大量ゲットのチャンス！";
    /// <summary>
    /// {0} is the point total reached and {1} the reward; the scout version takes a head count as
    /// {0}.
    /// </summary>
    public const string LIMINA_BALLOON_CAPTURE_EVENT_GET_REWARD = "{0}メダルP達成！\n{1}をGET♪\nこの調子でガンバロー！！";
    public const string LIMINA_BALLOON_SCOUT_EVENT_GET_REWARD = "{0}人スカウト成功！\n{1}をGET♪\nこの調子でガンバロー♪";

    /// <summary>
    /// {0} is the helper's name.
    /// </summary>
    public const string HOME_BOSS_BALLOON_HELPER = "{0}が駆けつけた！";

    /// <summary>
    /// Each starts with two line breaks, so it reads as a separate question when appended to
    /// another message.
    /// </summary>
    public const string UPDATE_APP_IOS = "\n\nAppStoreへ移動しますか？";
    public const string UPDATE_APP_ANDROID = "\n\nGooglePlayストアへ移動しますか？";
    public const string UPDATE_APP_AU = "\n\nauMarketへ移動しますか？";

    /**
     * ギルドバトル
     */
    public const string GUILD_BATTLE_SKILL_KIND_ASSAULT = "攻撃";
    /// <summary>
    /// Skill kind labels; none take arguments.
    /// </summary>
    public const string GUILD_BATTLE_SKILL_KIND_MAGIC = "魔法";
    public const string GUILD_BATTLE_SKILL_KIND_SHOOT = "遠距離";
    public const string GUILD_BATTLE_SKILL_KIND_YELL = "応援";

    /// <summary>
    /// Hint messages have no format items.
    /// </summary>
    public const string GUILD_BATTLE_HINT_MESSAGE_ASSAULT = "攻撃を繋いでコンボを極めよう！";
    public const string GUILD_BATTLE_HINT_MESSAGE_MAGIC = "仲間と協力して連携魔法のチャンス！";
    public const string GUILD_BATTLE_HINT_MESSAGE_HEAL = "HPを回復しよう";
    public const string GUILD_BATTLE_HINT_MESSAGE_SHOOT = "遠距離で相手を気絶させよう！";
    public const string GUILD_BATTLE_HINT_MESSAGE_YELL = "応援で仲間を援護しよう！";

    //コンボ発動条件
    public const string GUILD_BATTLE_NO_COMBO_CHANCE = "仲間の{0}を待とう！";
    /// <summary>
    /// {1:00} pads the seconds to two digits: 2, 5 and X give a timer reading 2分05秒, followed by
    /// 以内にXでコンボ発生！. The chain message below uses the same items.
    /// </summary>
    public const string GUILD_BATTLE_COMBO_CHANCE_MESSAGE = "[FFFF00]{0}分{1:00}秒[-]以内に{2}でコンボ発生！";
    public const string GUILD_BATTLE_CHAIN_CHANCE_MESSAGE = "[FFFF00]{0}分{1:00}秒[-]以内に{2}で連携発動！";

    //スキル発動エラー
    public const string GUILD_BATTLE_ERROR_INVOKE_SKILL_ON_STUN = "気絶中のため使用できません。";
    /// <summary>
    /// The skill error texts have no format items.
    /// </summary>
    public const string GUILD_BATTLE_ERROR_INVOKE_SKILL_NO_USABLE_NUM = "残数0のため使用できません。";
    public const string GUILD_BATTLE_ERROR_INVOKE_SKILL_NO_TARGET = "対象の相手がいません。";
    public const string GUILD_BATTLE_ERROR_INVOKE_SKILL_NO_AP = "AP不足のため使用できません。";

    //スキル残回数
    public const string GUILD_BATTLE_DISABLE_SKILL_NO_USABLE_NUM = "※残り回数が0です。";
    /// <summary>
    /// Shorter notes starting with ※, without a full sentence, unlike the error texts above.
    /// </summary>
    public const string GUILD_BATTLE_DISABLE_SKILL_NO_AP = "※AP不足です。";
    /// <summary>
    /// No space before the equals sign; the value is unaffected.
    /// </summary>
    public const string GUILD_BATTLE_AP_MAX= "APは現在MAXです。";
    
    //応援スキルルール
    public const string GUILD_BATTLE_MARQUEE_RULE = "「{0}」ルール中";


    /**
     * トランスファー
     */
    public const string TRANSFER_SUCCESS = "引き継ぎが成功しました。\nタイトル画面でスタートを押すとゲームが開始されます。";

    /**
    * ギルドストックスタンプ
    **/
    public const string STAMP_TEXT_FOR_MARQUEE = "スタンプを送信しました";

    /**
    * 称号
    **/
    public const string USER_TITLE_REPRESENTED = "個人勲章を変更しました。";
    /// <summary>
    /// Personal medal texts are followed by the guild medal texts in the same three-part order:
    /// changed, none earned, label.
    /// </summary>
    public const string USER_TITLE_NO_TITLE = "個人勲章を獲得していません。";
    public const string USER_TITLE_LABEL = "個人勲章";
    public const string GUILD_TROPHY_REPRESENTED = "ギルド勲章を変更しました。";
    public const string GUILD_TROPHY_NO_TROPHY = "ギルド勲章を獲得していません。";
    public const string GUILD_TROPHY_LABEL = "ギルド勲章";


    /**
     * チュートリアル
     */
    public const string TUTORIAL_ERR_JOIN_GUILD = "ギルドに加入することができませんでした。\n新しいギルドを設立してください。";

    /**
    * イベント系
    */
    //スカウトイベント
    public const string EVENT_SCOUT_NETWORK_ERROR = "通信中にエラーが発生しました。\nリトライしますか？";
    /// <summary>
    /// The event messages have no format items.
    /// </summary>
    public const string EVENT_SCOUT_IN_BATTLE = "召喚バトル中のためスカウトできません。";
    public const string EVENT_SCOUT_ENDED = "イベントは終了しました";
    /// <summary>
    /// States a return to home; the text alone does not perform it.
    /// </summary>
    public const string EVENT_SCOUT_DATA_BROKEN = "通信エラーが発生しました。ホームに戻ります。";

    /**
     * ヒント
     */
    public const string GUILD_BATTLE_EVENT_KING_HINT_ASSAULT_BARRIER = "固そうなバリア…！\n これじゃ攻撃スキルが効かないわ！";
    /// <summary>
    /// The event hints have no format items; the first line of the first hint is followed by a
    /// space after \n that is part of the value.
    /// </summary>
    public const string GUILD_BATTLE_EVENT_KING_HINT_MAGIC_BARRIER = "魔法を通さないバリアだわ！\nこれじゃ魔法スキルが効かないわ！";
    public const string GUILD_BATTLE_EVENT_KING_HINT_ANGRY = "怒らせちゃったみたい…！\n反撃に気をつけて！";
    public const string GUILD_BATTLE_EVENT_KING_HINT_BREAK = "バリアを壊したわ！\n大ダメージのちゃんすよ！";

    /**
     * twitterの文言
     **/
    public const string TWEET_BATTLE_FIRST_LABEL = "ドラゴン育てて勝利を掴め!! みんなで遊べる協力バトル♪ 『ぼくとドラゴン』iOS/Androidにて好評配信中!! ぼくドラはこちら→ http://start.dragongame.example #ぼくドラ";
    /// <summary>
    /// Each share post is one complete body with no format items.
    /// </summary>
    public const string TWEET_BATTLE_SECOND_LABEL = "なぞって爽快♪ 湧き出るスライムを狩りまくれ!!気軽に遊べる協力バトル『ぼくとドラゴン』iOS/Androidにて好評配信中!! ぼくドラはこちら→ http://start.dragongame.example #ぼくドラ";
    public const string TWEET_BATTLE_THIRD_LABEL = "仲間との絆が勝利を導く!! 伝説の英雄とドラゴンが入り乱れる激アツバトルのスマホRPG『ぼくとドラゴン』iOS/Androidにて好評配信中!! ぼくドラはこちら→ http://start.dragongame.example #ぼくドラ";

    /// <summary>
    /// Fixed text with no arguments.
    /// </summary>
    public const string TWEET_PIN_CODE_AUTHENTICATION = "認証が完了しました。";

    /// <summary>
    /// Indexed from 0, while GACHA_EFFECT_EVOL_LABEL takes a step counted from 1: step 1 matches
    /// index 0. The method does not read this array, so editing one does not change the other.
    /// </summary>
    public static string[] GACHA_EFFECT_EVOL_LABELS = new string[]{"幼体", "成体", "完全体"};
    /**
    * ガチャ・演出系文言
    **/
    public static string GACHA_EFFECT_EVOL_LABEL(int evolStep)
    {
        // The steps are checked in order; any value other than 1 or 2, including 0, negatives, 3
        // and 99, falls through to the last branch.
        if (evolStep == 1)
        {
            // Step 1 gives the first stage word.
            return "幼体";
        }
        else if (evolStep == 2)
        {
            // Step 2 gives the middle stage word.
            return "成体";
        }
        else
        {
            // Reached for 3 and also for every value outside 1 and 2, so out-of-range input gets
            // the final stage label rather than an error.
            return "完全体";
        }
    }

    /// <summary>
    /// Fixed text with no arguments.
    /// </summary>
    public const string POWERUP_EFFECT_NOT_SKILLUP_TEXT = "スキルアップしませんでした。";
}
