/// <summary>
/// Holds six fixed tutorial dialogue sequences as static arrays. Each entry gives a speaker, a
/// facial expression, a screen position (always Left) and text with inline bracketed markup closed
/// by "[-]". In every table, the last spoken entry passes an extra true. Each table then ends with
/// an entry built only from the Setting.User.MiniTutorialType member for that tutorial. Each
/// declared array length equals its entry count, as C# requires for a sized initializer, so adding
/// or removing a line means changing the number too.
/// </summary>
public class StoryData
{
	public static readonly Story[] DevilTutorialStory = new Story[14]
	{
		new Story(Story.CHARA.Devil, Story.Face.Normal, Story.CHARA_POS.Left, "[633b08]ソコのオマエ、\nイイ話があるんだが聞いて行かないか\nニャ？[-]"),
		new Story(Story.CHARA.Devil, Story.Face.Normal, Story.CHARA_POS.Left, "[633b08]ん？ワガハイは誰かって？[-]"),
		new Story(Story.CHARA.Devil, Story.Face.Smiling, Story.CHARA_POS.Left, "[633b08]ワガハイは[7e4dc8]『まおう』[-]ニャ。\n気軽にまおう様と呼ぶといいのニャ。[-]"),
		new Story(Story.CHARA.Devil, Story.Face.Smiling, Story.CHARA_POS.Left, "[633b08]オマエは新米の召喚士だニャ？\nそんなオマエに[ef273a]とっておきのオイシイ話[-]\nを持ってきてやったのニャ！[-]"),
		new Story(Story.CHARA.Devil, Story.Face.Normal, Story.CHARA_POS.Left, "[633b08]ワガハイに[ef273a]『ギル』[-]と[ef273a]『ドラゴンの牙』[-]\nをくれたら[ef273a]素晴らしい見返り[-]を授けてや\nるのニャ。[-]"),
		new Story(Story.CHARA.Devil, Story.Face.Normal, Story.CHARA_POS.Left, "[633b08]まずワガハイが、強い魔力を秘めている\n[ef273a]『ドラゴンの牙』[-]を、スライムやドラゴ\nンにあげるのニャ。[-]"),
		new Story(Story.CHARA.Devil, Story.Face.Smiling, Story.CHARA_POS.Left, "[633b08]するとアラ不思議、\nヤツらが落とす[ef273a]ギル[-]や[ef273a]ドラゴンの\n卵[-]が[fe8900]ザックザック[-]になるのニャ！[-]"),
		new Story(Story.CHARA.Devil, Story.Face.Smiling, Story.CHARA_POS.Left, "[633b08]クックック……\nスライムやドラゴンにツテのあるワガハ\nイだからこそできる[ef273a]超ウラワザ[-]だニャ。[-]"),
		new Story(Story.CHARA.Devil, Story.Face.Normal, Story.CHARA_POS.Left, "[633b08]どうかニャ？\nワガハイと取引してみる気になったのか\nニャ？[-]"),
		new Story(Story.CHARA.Devil, Story.Face.Smiling, Story.CHARA_POS.Left, "[633b08]……ニャンと！？\n……オマエ、ワガハイの話を信じてくれ\nるのかニャ？[-]"),
		new Story(Story.CHARA.Devil, Story.Face.Smiling, Story.CHARA_POS.Left, "[633b08]は、初めてワガハイの話を信じてる人に\n出会ったのニャ……[-]"),
		new Story(Story.CHARA.Devil, Story.Face.Normal, Story.CHARA_POS.Left, "[633b08]これまで声をかけた召喚士は、みーんな\nワガハイをバカにして立ち去っていった\nのニャ……[-]"),
		new Story(Story.CHARA.Devil, Story.Face.Smiling, Story.CHARA_POS.Left, "[633b08]オマエ、イイヤツだニャ〜。\nヨ〜シ、早速ワガハイについて来るの\nニャ！！[-]", true),
		new Story(Setting.User.MiniTutorialType.Devil)
	};

	public static readonly Story[] BossTutorialStory = new Story[12]
	{
		new Story(Story.CHARA.Limina, Story.Face.Normal, Story.CHARA_POS.Left, "[633b08][ef273a]『ドラゴン討伐』[-]に出かけるの？\nちゃんと準備はできてるかな？[-]"),
		new Story(Story.CHARA.Limina, Story.Face.Smiling, Story.CHARA_POS.Left, "[633b08]ドラゴンか〜…。一流の召喚士を目指す\nなら、やっぱりすっご〜〜く強いドラゴ\nンを仲間にしたいよねっ！[-]"),
		new Story(Story.CHARA.Limina, Story.Face.Normal, Story.CHARA_POS.Left, "[633b08]討伐メンバーは[ef273a]所持オーブの中で\n最も強いオーブ４人[-]が選ばれるの。[-]"),
		new Story(Story.CHARA.Limina, Story.Face.Normal, Story.CHARA_POS.Left, "[633b08]そして、駆けつけてくれた[ef273a]助っ人[-]を\n合わせた[ef273a]５人で討伐[-]に行くよ。[-]"),
		new Story(Story.CHARA.Limina, Story.Face.Smiling, Story.CHARA_POS.Left, "[633b08]討伐に行くだけでも牙が手に入るけど、\nもし討伐に成功したら[ef273a]ドラゴンの卵[-]を\nゲットできるかもしれないよ！[-]"),
		new Story(Story.CHARA.Limina, Story.Face.Normal, Story.CHARA_POS.Left, "[633b08]ドラゴンは討伐されるたびに強くなって\nいくから、キミもそれ以上に強くならな\nくちゃね。[-]"),
		new Story(Story.CHARA.Limina, Story.Face.Normal, Story.CHARA_POS.Left, "[633b08]それに、もし負けちゃっても大丈夫。\nもう一度討伐にいけば\n[ef273a]『継続ボーナス』[-]が発生するの！[-]"),
		new Story(Story.CHARA.Limina, Story.Face.Smiling, Story.CHARA_POS.Left, "[633b08]継続ボーナスが発生すれば、継続回数に\nよって[ef273a]与えるダメージがどんどん大きく\nなるの！[-][-]"),
		new Story(Story.CHARA.Limina, Story.Face.Normal, Story.CHARA_POS.Left, "[633b08]ほかにも、討伐中に[ef273a]ドラゴンからの攻撃\nを耐え切った時[-]にも継続ボーナスは発生\nするよ。[-]"),
		new Story(Story.CHARA.Limina, Story.Face.Serious, Story.CHARA_POS.Left, "[633b08]でも討伐をあきらめたり、追撃可能時間\nを過ぎるとボーナスが無効になっちゃう\nから注意してね。[-]"),
		new Story(Story.CHARA.Limina, Story.Face.Smiling, Story.CHARA_POS.Left, "[633b08]ピンチはチャンス！\n強いドラゴンにも勇気を出してチャレン\nジしちゃおう♪[-]", true),
		new Story(Setting.User.MiniTutorialType.Boss)
	};

	public static readonly Story[] MissionTutorialStory = new Story[10]
	{
		new Story(Story.CHARA.Arena, Story.Face.Smiling, Story.CHARA_POS.Left, "[633b08][ef273a]『ミッション』[-]へようこそ。[-]"),
		new Story(Story.CHARA.Arena, Story.Face.Normal, Story.CHARA_POS.Left, "[633b08]こちらでは[ef273a]実力ある召喚士[-]に依頼されて\nいる様々なミッションを確認できます。[-]"),
		new Story(Story.CHARA.Arena, Story.Face.Normal, Story.CHARA_POS.Left, "[633b08]ミッションをクリアすれば、\n[ef273a]その難易度に応じた報酬[-]を手に入れる\nことができます。[-]"),
		new Story(Story.CHARA.Arena, Story.Face.Smiling2, Story.CHARA_POS.Left, "[633b08]難易度が高いほど[ef273a]豪華な報酬[-]になります\nからぜひチャレンジしてみて下さいね。[-]"),
		new Story(Story.CHARA.Arena, Story.Face.Sorry, Story.CHARA_POS.Left, "[633b08]あ！でも、難易度の高いミッションは\n危険が伴うのでいきなり挑戦することは\nできません。[-]"),
		new Story(Story.CHARA.Arena, Story.Face.Normal, Story.CHARA_POS.Left, "[633b08][ef273a]『開放度』[-]が設定されているミッション\nをクリアすると、より難易度の高いミッ\nションに挑戦できるようになります。[-]"),
		new Story(Story.CHARA.Arena, Story.Face.Smiling, Story.CHARA_POS.Left, "[633b08]ふふっ、でもきっとあなたの実力なら、\nすぐに高難易度ミッションにも挑戦でき\nるようになりますよ。[-]"),
		new Story(Story.CHARA.Arena, Story.Face.Normal, Story.CHARA_POS.Left, "[633b08]ミッションの内容は[ef273a]定期的に更新[-]される\nのでこまめに確認して下さい。[-]"),
		new Story(Story.CHARA.Arena, Story.Face.Smiling2, Story.CHARA_POS.Left, "[633b08]あなたのミッションクリア報告、\n楽しみにお待ちしていますね。", true),
		new Story(Setting.User.MiniTutorialType.Mission)
	};

	public static readonly Story[] DeckTutorialStory = new Story[9]
	{
		new Story(Story.CHARA.Arena, Story.Face.Smiling, Story.CHARA_POS.Left, "[633b08][ef273a]『デッキ編成』[-]へようこそ。[-]"),
		new Story(Story.CHARA.Arena, Story.Face.Normal, Story.CHARA_POS.Left, "[633b08]ここでは[ef273a]入手したユニット[-]と[ef273a]それぞれが\n持つスキル[-]で、デッキを編成することが\nできます。[-]"),
		new Story(Story.CHARA.Limina, Story.Face.Smiling, Story.CHARA_POS.Left, "[633b08]デッキの強さは[ef273a]『総戦力』[-]が目安になる\nから、総戦力が高くなるようにオーブと\nドラゴンを選ぼうね。[-]"),
		new Story(Story.CHARA.Limina, Story.Face.Serious, Story.CHARA_POS.Left, "[633b08]せっかく強力なオーブやドラゴンを仲間\nにしても、デッキに入れなくちゃ意味が\n無いから注意しないとダメだよ。[-]"),
		new Story(Story.CHARA.Arena, Story.Face.Normal, Story.CHARA_POS.Left, "[633b08][ef273a]スキル編成[-]では、デッキに編成したユニ\nットが持つスキルから召喚バトルで使用\nするスキルを選びます。[-]"),
		new Story(Story.CHARA.Arena, Story.Face.Smiling2, Story.CHARA_POS.Left, "[633b08]不利な戦況でもスキル効果で一発逆転！\n……なんてこともありますから、作戦を\n考えて選びましょう。[-]"),
		new Story(Story.CHARA.Arena, Story.Face.Smiling, Story.CHARA_POS.Left, "[633b08]デッキ編成に迷った時は、デッキ構築の\nサポートする[ef273a]『おすすめ編成』[-]をご利用\n下さい。[-]"),
		new Story(Story.CHARA.Limina, Story.Face.Smiling, Story.CHARA_POS.Left, "[633b08]デッキは[ef273a]３つまで[-]作成できるの。\n色々なデッキを試してキミだけの最高の\nデッキを作ろうね。[-]", true),
		new Story(Setting.User.MiniTutorialType.Deck)
	};

	public static readonly Story[] OrbPowerupTutorialStory = new Story[10]
	{
		new Story(Story.CHARA.Arena, Story.Face.Smiling, Story.CHARA_POS.Left, "[633b08][ef273a]『オーブ合成』[-]へようこそ。[-]"),
		new Story(Story.CHARA.Arena, Story.Face.Normal, Story.CHARA_POS.Left, "[633b08]ここでは手に入れたオーブの[ef273a]強化[-]や[ef273a]進化[-]\nをすることができます。[-]"),
		new Story(Story.CHARA.Arena, Story.Face.Smiling, Story.CHARA_POS.Left, "[633b08]ベースとなるオーブに素材となるオーブ\nや[ef273a]『強化の書』[-]を合成することでレベル\nが上がり、[ef273a]戦力[-]が[ef273a]大幅にアップ[-]します。[-]"),
		new Story(Story.CHARA.Arena, Story.Face.Normal, Story.CHARA_POS.Left, "[633b08]また、ベースと同じオーブがいれば\n[ef273a]『進化』[-]をすることができますよ。[-]"),
		new Story(Story.CHARA.Arena, Story.Face.Smiling2, Story.CHARA_POS.Left, "[633b08]オーブは進化することでレベルの上限が\n上がり、[ef273a]戦力[-]を[ef273a]さらにアップ[-]することが\nできます。[-]"),
		new Story(Story.CHARA.Arena, Story.Face.Smiling, Story.CHARA_POS.Left, "[633b08]そして[ef273a]最終進化[-]をすると姿が変わり、\n[ef273a]レアリティ[-]が[ef273a]１段階アップ[-]しますよ。[-]"),
		new Story(Story.CHARA.Arena, Story.Face.Smiling2, Story.CHARA_POS.Left, "[633b08]オーブによっては[ef273a]新たなスキルが解放[-]さ\nれるので、戦略の幅が広がりますね。[-]"),
		new Story(Story.CHARA.Arena, Story.Face.Normal, Story.CHARA_POS.Left, "[633b08]合成の素材にしたオーブや強化の書など\nは１度使うと無くなってしまうので注意\nしてください。[-]"),
		new Story(Story.CHARA.Arena, Story.Face.Smiling2, Story.CHARA_POS.Left, "[633b08]まずはデッキの主力、リーダーを\n強化してみてはいかがでしょうか。[-]", true),
		new Story(Setting.User.MiniTutorialType.OrbPowerup)
	};

	public static readonly Story[] BeastPowerupTutorialStory = new Story[9]
	{
		new Story(Story.CHARA.Limina, Story.Face.Normal, Story.CHARA_POS.Left, "[633b08]ここは[ef273a]『ドラゴン育成』[-]をする場所だよ。[-]"),
		new Story(Story.CHARA.Limina, Story.Face.Smiling, Story.CHARA_POS.Left, "[633b08]ここでは手に入れたドラゴンを育成して\nドラゴンを[ef273a]もっと強く[-]することができる\nの！[-]"),
		new Story(Story.CHARA.Limina, Story.Face.Normal, Story.CHARA_POS.Left, "[633b08]ベースとなるドラゴンに素材となるドラ\nゴンや[ef273a]『骨つき肉』[-]をあげるとレベルが\n上がって、[ef273a]戦力[-]が[ef273a]大幅にアップ[-]するよ。[-]"),
		new Story(Story.CHARA.Limina, Story.Face.Normal, Story.CHARA_POS.Left, "[633b08]他にも[ef273a]同じドラゴン[-]や[ef273a]『ドラゴンフィッ\nシュ』[-]があれば[ef273a]『進化』[-]をすることがで\nきるんだよ。[-]"),
		new Story(Story.CHARA.Limina, Story.Face.Normal, Story.CHARA_POS.Left, "[633b08]ドラゴンは進化をするごとに\n幼体→成体→完全体に姿が変わって\n[ef273a]戦力[-]が[ef273a]さらにアップ[-]するの！[-]"),
		new Story(Story.CHARA.Limina, Story.Face.Smiling, Story.CHARA_POS.Left, "[633b08]しかも[ef273a]最終進化[-]して完全体になれば\n[ef273a]レアリティ[-]が[ef273a]１段階アップ[-]するんだよ！[-]"),
		new Story(Story.CHARA.Limina, Story.Face.Normal, Story.CHARA_POS.Left, "[633b08]育成の際に素材にしたドラゴンや骨付き\n肉などは１度使うと無くなっちゃうから\n注意してね。[-]"),
		new Story(Story.CHARA.Limina, Story.Face.Smiling, Story.CHARA_POS.Left, "[633b08]まずはデッキの主力、リーダーのドラゴ\nンの育成をしてみよっ！[-]", true),
		new Story(Setting.User.MiniTutorialType.BeastPowerup)
	};
}
