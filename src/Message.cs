/// <summary>
/// Holds every user-facing string the game shows, as compile-time constants grouped by comment
/// headings: review request, system prompts, errors, stage retry and purchase notes, free-mode
/// bonuses, stage-list and ending notices, share texts, and help screen titles with their bodies.
/// Being const, each value is copied into the code that uses it when that code is built, so a
/// changed text takes effect only after the callers are rebuilt too. None of them hold format
/// placeholders; line breaks are embedded as "\n" and are kept by the alert message text.
/// GeneralAlertView reads SYSTEM_ERROR8 and SYSTEM_ERROR9 when it checks the name field.
/// </summary>
public class Message{

	/// <summary>
	/// Application name used as a display title.
	/// </summary>
	public const string APP_NAME =						"トーキングメモリーズ";

	//レビューメッセージ
	public const string SYSTEM_REVIEWMSG =				"アプリレビューのおねがい\n\n今後の参考にこのアプリのご意見をお願いします。";

	//システム
	public const string SYSTEM_MESSAGE1 =				"このステージはロックされています。\nコインを消費してステージを開放しますか？";
	/// <summary>
	/// Confirmation prompts meant for the two-button OK/cancel layouts; several ask the player to
	/// press the yes button to agree.
	/// </summary>
	public const string SYSTEM_MESSAGE2 =				"SPコイン１枚を使用して通常コイン1000枚に換金しますか？";
	public const string SYSTEM_MESSAGE3 =				"このステージをプレイしますか？";
	/// <summary>
	/// Long multi-paragraph text; the blank line before the final sentence comes from the doubled
	/// "\n".
	/// </summary>
	public const string SYSTEM_MESSAGE4 =				"SPコインはアプリを消してしまったり端末を変更すると購入した分は消えてしまいます。\nまた買い過ぎた場合も払い戻しはできませんのでご了承ください。\n\n同意していただいた場合は「はい」ボタンを押してください";
	public const string SYSTEM_MESSAGE5 =				"このステージは有料コンテンツです。\nアプリを消した場合や端末を交換した場合の再購入は無料です。\n\n同意していただいた場合は「はい」ボタンを押してください";
	public const string SYSTEM_MESSAGE6 =				"既に購入したアイテムを復元することができます。\n\nリストアを行いますか？";
	/// <summary>
	/// SYSTEM_MESSAGE7 and SYSTEM_MESSAGE13 differ only in the second sentence, first-launch
	/// download versus extra data download; both say yes retries the connection.
	/// </summary>
	public const string SYSTEM_MESSAGE7 = 				"インターネットに接続されていません。\n初回起動ではデータをダウンロードするため、インターネットに接続してアプリを起動してください。\n「はい」ボタンを押すと再接続します。";
	public const string SYSTEM_MESSAGE8 = 				"初回ダウンロードを行います。\n\n3G回線では完了までしばらく時間がかかります。Wifi環境でのダウンロードを推奨します。";
	public const string SYSTEM_MESSAGE9 = 				"進行中のストーリーシナリオをリセットします。\nリセットして最初に戻りますか？";
	public const string SYSTEM_MESSAGE10 = 				"最新データが見つかりました。\nダウンロードを開始します";
	/// <summary>
	/// SYSTEM_MESSAGE11 and SYSTEM_MESSAGE12 end with "\n\n", so two blank lines follow the text in
	/// the message box.
	/// </summary>
	public const string SYSTEM_MESSAGE11 = 				"画像や音声が何らかの原因で表示されない場合はデータを再ダウンロードしてください。\n改善されない場合は運営までお問い合わせください。\n\n";
	/// <summary>
	/// The text offers to skip typing and keep the high score; among the factories, only
	/// show_alert3_withSkip wires a skip button.
	/// </summary>
	public const string SYSTEM_MESSAGE12 = 				"このステージをプレイしますか？\nこのステージは１度クリアしています。\nハイスコアを引き継いでタイピングをスキップすることもできます。\n\n";
	public const string SYSTEM_MESSAGE13 = 				"インターネットに接続されていません。\n追加データをダウンロードするため、インターネットに接続してアプリを起動してください。\n「はい」ボタンを押すと再接続します。";

	//エラー
	public const string SYSTEM_ERROR =					"エラー";
	/// <summary>
	/// Short error lines, one sentence each except SYSTEM_ERROR7, which has two lines.
	/// </summary>
	public const string SYSTEM_ERROR1 =					"コインが足りません";
	public const string SYSTEM_ERROR2 =					"過去のステージはプレイできません";
	public const string SYSTEM_ERROR3 =					"このステージは解放されていません";	
	public const string SYSTEM_ERROR4 =					"SPコインが足りません";
	public const string SYSTEM_ERROR5 =					"Twitterアカウントが設定されていません。";
	public const string SYSTEM_ERROR6 =					"FaceBookアカウントが設定されていません。";
    public const string SYSTEM_ERROR7 =                 "再生できるボイスがありません。\nチャレンジモードをクリアしてボイスを増やしてね";
    /// <summary>
    /// Shown by textFieldDidEndEditing when the name's Length exceeds 6, which matches the
    /// six-character limit this text states.
    /// </summary>
    public const string SYSTEM_ERROR8 =                 "名前は６文字以下にしてください";
    /// <summary>
    /// Shown by textFieldDidEndEditing for an empty name, the lower bound of the accepted 1 to 6
    /// range.
    /// </summary>
    public const string SYSTEM_ERROR9 =                 "名前は１文字以上入力してください";

    //ステージ
    public const string STAGE_RETRY1 =					"ストーリーはスコア次第で変わっていきます。\nSPコインを１０枚使用してリトライしますか？";
	/// <summary>
	/// Both retry texts state a cost of ten SP coins with full-width digits; the amount is only
	/// text and is not tied to any value checked here.
	/// </summary>
	public const string STAGE_RETRY2 =					"ストーリーはスコア次第で変わっていきます。\nリトライするにはSPコインが１０枚必要です。\nSPコインを購入してリトライしますか？";
	public const string STAGE_GETCOIN =					"コインを獲得しました";
	public const string STAGE_ENDPAYMENT =				"正常に購入されました。\n「はい」ボタンを押すとステージをリトライします";

	//フリー総合
	public const string FREE_NEWSTAGE =					"新しい難易度のステージが解放されました\nボーナスとしてSPコインを１０枚差し上げます";
	/// <summary>
	/// Notice that voices were added for talk mode.
	/// </summary>
	public const string FREE_CLEARTALK =				"トークモードで再生されるボイスが追加されました！";

	//ステージリストシーン
	public const string STAGELIST_ERR1 =				"このシナリオは解放されていません";
	public const string STAGELIST_ERR2 =				"このCGは解放されていません";	

	//エンディングシーン
	public const string ENDING_CLEAR_VOICE =			"ホーム画面でキャラクターをタップするとキャラクターのボイスを楽しめるようになります。\nキャラクターのボイスは「フリーモード」→「トークチャレンジモード」でステージをクリアするとボイスが追加されていきます";
	/// <summary>
	/// Long notices meant for the end of a story; the digits in them are full-width and only
	/// textual.
	/// </summary>
	public const string ENDING_CLEAR_FREE =				"「フリーモード」にトークチャレンジとスコアアタックが追加されました。\nトークチャレンジでは各ステージをクリアしていくと、ボイスモードでしゃべる言葉が増えていきます。スコアアタックは自慢の腕前で世界ランキング１位を目指そう";	
	public const string ENDING_CLEAR_COIN =				"初めてこのエンディングに辿り着きました。\nボーナスとしてSPコインを差し上げます";	
	public const string ENDING_CLEAR_MESSAGE =			"このゲームはマルチエンディングです。全シナリオコンプリートを目指してください！";

	//シェアボタン
    public const string SNS_MESSAGE =               	"シェア用メッセージ";
    /// <summary>
    /// Placeholder-style share texts; SNS_BONUS_TITLE and SNS_BONUS_MSG read as a title and body
    /// pair.
    /// </summary>
    public const string SNS_MESSAGE_TALK =          	"ボイス獲得用メッセージ";
	public const string SNS_BONUS_TITLE =				"コインゲット";
	/// <summary>
	/// The 500-coin amount is part of the text only; nothing here grants coins.
	/// </summary>
	public const string SNS_BONUS_MSG =					"シェアボーナスとしてコインを500枚ゲットしました";

	//ヘルプ
	public const string SCENE_STORY =                   "ストーリーモード";
	/// <summary>
	/// Screen names, which suit the title key that show_Helpalert reads; the matching HELPMESSAGE_
	/// bodies follow below.
	/// </summary>
	public const string SCENE_FREE =                    "ゲームモード";
	public const string SCENE_FREE_FREE =               "フリーモード";
    public const string SCENE_FREE_TALK =               "トークチャレンジ";
	public const string SCENE_FREE_TIME =               "スコアアタック";
    public const string SCENE_SHOP =                    "ショップ";
    public const string SCENE_SHOP_COIN =               "SPコイン購入";
    public const string SCENE_MENU =                    "メニュー";
    public const string SCENE_TALKMODE =                "トークモード";
    public const string SCENE_VOICECOLLECTION =         "ボイスコレクション";
    public const string SCENE_STAGELIST =               "ステージリスト";
    public const string SCENE_CGLIST =                  "CGリスト";
    public const string SCENE_SETTING =                 "設定";
	public const string SCENE_CREDIT =					"クレジット";
	public const string SCENE_OTHERAPP =				"ほかのアプリ";
	public const string SCENE_PRIVACY =					"プライバシーポリシー";
	public const string SCENE_TOKUTEI =					"特定商取引法に基づく表示";
	/// <summary>
	/// Help bodies, one per screen name above, although SCENE_FREE_TIME pairs with
	/// HELPMESSAGE_FREE_TIMELIST and the four names from SCENE_OTHERAPP to SCENE_TOKUTEI have no
	/// body.
	/// </summary>
	public const string HELPMESSAGE_STORY =             "あなたと彼女を駆け巡る物語を楽しむことができます。ストーリーはクリアランクで変化していきます。最高の結末か、はたまた最悪の結末か、それを握るのはあなたの指にかかってきます！";
    public const string HELPMESSAGE_FREE =              "いつでも何度でもタイピングを練習することができます。クリアすればストーリーを解放できるコインをゲットできます。\n各ステージをクリアすると新たなステージも解放し、さらにストーリーモードを１度クリアしたら新しいゲームモードも追加されます。";
    public const string HELPMESSAGE_FREE_FREE =         "ランダムに出題される問題に挑戦していきます。見事ステージをクリアするとコインを獲得できます。";
    public const string HELPMESSAGE_FREE_TALK =         "トークチャレンジモードをクリアするとトークモードで彼女がしゃべるボイスが増えていきます。全てクリアしてボイスをコンプリートしよう。";
    public const string HELPMESSAGE_FREE_TIMELIST =     "スコアアタックモードではクリアスコアを世界中のプレイヤーと競うことができます。めざせ世界１位！";
    public const string HELPMESSAGE_SHOP =              "ショップではストーリーモードでステージを解放したりリトライできるSPコインを購入できたり、SPコインを普通コインに換金することができます。";
    public const string HELPMESSAGE_SHOP_COIN =         "SPコインを購入できます。\n買い過ぎたSPコインは払い戻しできませんのでご注意ください。\nまたアプリを削除した場合リセットされたコインも払い戻しはできません。";
    public const string HELPMESSAGE_MENU =              "メニューでは設定やストーリーでクリアしたリストを確認することができます。";
    public const string HELPMESSAGE_TALKMODE =          "トークチャレンジモードでクリアしたボイスをしゃべらすことができます。\n彼女をタップしてボイスを集めよう。めざせコンプリート！";
    public const string HELPMESSAGE_VOICECOLLECTION =   "トークモードで解放したボイスをいつでも聞くことができます。";
    /// <summary>
    /// The help text for settings mentions changing the player name, which show_setNameAlert does.
    /// </summary>
    public const string HELPMESSAGE_SETTING =           "BGM・SEのON/OFF\nプレイヤーの名前を変更することができます。";
    public const string HELPMESSAGE_CREDIT =            "開発に携わって頂いたスタッフの方々です";
    public const string HELPMESSAGE_STAGELIST =         "ステージリストでは各キャラクターのクリアしたステージの日付とスコアが記録されます。";
    public const string HELPMESSAGE_CGLIST =            "CGリストでは各キャラクターストーリーで解放されたイベントスチルが記録され、いつでも見ることができます";

    //テスト
	public const string TESTMESSAGE =                  "テストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテストテスト";
}
