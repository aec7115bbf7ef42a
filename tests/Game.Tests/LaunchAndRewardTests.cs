/*
 * Checks first-launch and reward flows through the host: the scripted tutorial and its refusal of
 * off-script moves, crediting a pending round result at the next start, the daily reward card, and
 * push-message rewards. Each test checks the live state and then, after a quit and a start on the
 * same save folder, checks that the state was saved and that nothing is offered or granted a
 * second time.
 */
using System;
using System.Linq;
using Xunit;

public class LaunchAndRewardTests
{
	/// <summary>
	/// A click command prefix that each use closes with a child path and a closing quote.
	/// </summary>
	const string Cards = "click \"UI Root/CardParent/CardManager/";
	const string Bubble = "click \"UI Root/CardParent/TutorialManager/Popup/Bubble\"";

	// The tutorial's eight scripted moves and its bubbles, as a player taps them on Deck/Tutorial/tutorial.
	static readonly string[] Tutorial =
	{
		Cards + "CARD(Clone)\"", "wait 3",                                      // Q♥ onto K♠
		Cards + "CARD(Clone)#2/CARD(Clone)/CARD(Clone)\"", "wait 3",            // J♣ onto Q♥
		Cards + "CARD(Clone)#3/CARD(Clone)/CARD(Clone)/CARD(Clone)\"", "wait 3", // 10♦ onto J♣
		Cards + "CARD(Clone)/CARD(Clone)\"", "wait 3",                          // K♠ to the empty column
		Cards + "CARD(Clone)\"", "wait 3", Bubble, "wait 2",                    // A♦ up
		Cards + "CARD(Clone)#2/CARD(Clone)\"", "wait 3", Bubble, "wait 3",      // A♣ (combo card) up
		Cards + "CARD(Clone)#30\"", "wait 3",                                   // draw 9♠
		Cards + "CARD(Clone)#30\"", "wait 3", Bubble, "wait 3", Bubble, "wait 3", // 9♠ onto 10♦, items, end
	};

	/// <summary>
	/// The tutorial bubble's label dump, compared before and after a move to see whether the
	/// tutorial went on to its next step.
	/// </summary>
	static string BubbleText() => GameRun.Do("tree \"UI Root/CardParent/TutorialManager/Popup/Bubble/Label\"");

	// Where each card lies (the tutorial's looping hint ghost comes and goes meanwhile).
	static string Board() => string.Join("\n", UnityEngine.Object.FindObjectsOfType<CCard>().Select(c => GameHost.PathOf(c.transform)));

	[Fact]
	public void FirstLaunchPlaysTheTutorialOnceAndOnlyTheExpectedCardMoves()
	{
		GameRun.Start();
		// A first launch waits 12 seconds and then shows the menu purchase with its "Start game"
		// entry.
		Assert.Contains("Start game", GameRun.Do("wait 12", "tree \"UI Root/MenuPurchase\""));
		GameRun.Do("click \"UI Root/MenuPurchase/restaurant/BtnObj/Btn\"", "wait 5", Bubble, "wait 3");
		// The restaurant button begins the tutorial round, and the first bubble tap shows its
		// first step, which names the queen of hearts.
		Assert.Contains("Queen of Hearts", BubbleText());

		GameRun.Do(Tutorial[0], Tutorial[1]);
		// The board and the bubble are recorded before the off-script tap, so that both can be
		// compared after it.
		string board = Board(), step = BubbleText();
		GameRun.Do(Cards + "CARD(Clone)/CARD(Clone)\"", "wait 3"); // K♠ could go to the empty column, but this step wants J♣
		// The off-script tap must change neither the board nor the step.
		Assert.Equal(board, Board());
		Assert.Equal(step, BubbleText());

		// Tutorial[2..] replays the rest, from the J♣ move on. "xception" matches both "Exception"
		// and "exception" in the printed output.
		string output = GameRun.Do(Tutorial[2..]);
		Assert.DoesNotContain("xception", output);
		Assert.False(CardManager.Instance._tutorialManager._isTutorialOn);
		// A tutorialIndex of 1 marks the tutorial as done, and the hint count is 5 afterwards.
		Assert.Equal(1, AppManager.Instance.UserPlay.tutorialIndex);
		Assert.Equal(5, AppManager.Instance.UserItem.hint);

		GameRun.Do("quit");
		GameRun.Start(GameRun.Data);
		// On the second start the restaurant entry is gone, so the tutorial is not offered again
		// and the game goes to the lobby.
		Assert.DoesNotContain("restaurant", GameRun.Do("wait 12", "tree \"UI Root/MenuPurchase\""));
		Assert.Equal(1, AppManager.Instance.UserPlay.tutorialIndex);
		Assert.Equal(GAME_STATUS.LOBBY, GameRun.Stage);
	}

	[Theory]
	[InlineData(0)] // a completed round: everything is credited
	[InlineData(1)] // a round left early: only the coins
	public void PendingResultIsCreditedAtTheNextStartOnce(int early)
	{
		GameRun.StartInLobby(app =>
		{
			// These keys are written inside StartInLobby's setUp, before it saves the user info
			// and waits.
			EncryptedPlayerPrefs.SetInt("_N", 40);
			EncryptedPlayerPrefs.SetInt("_R", 3);
			EncryptedPlayerPrefs.SetString("_M", "1");
			EncryptedPlayerPrefs.SetInt("_RUN", 4);
			EncryptedPlayerPrefs.SetFloat("_E", 55f);
			EncryptedPlayerPrefs.SetInt("_EARLY", early);
		});

		bool complete = early == 0;
		AppManager app = AppManager.Instance;
		// The asserts read the credited values straight after StartInLobby, so the keys were
		// credited during its wait. The coins and best coin count become 40 in both cases, while
		// the 3 stars, the streak and the win mission count only for a completed round.
		Assert.Equal(40, app.UserItem.coin);
		Assert.Equal(40, app.UserPlay.bestCoinCount);
		Assert.Equal(complete ? 3 : 0, app.UserItem.star);
		Assert.Equal(complete ? 1 : 0, app.UserPlay.winningStreak);
		Assert.Equal(complete ? 1 : 0, app.UserMission.MissionData[1].count); // wins, from "_M"
		// Every key is removed, so the same result cannot be credited a second time.
		foreach (string key in new[] { "_N", "_R", "_M", "_RUN", "_E", "_EARLY" })
			Assert.False(EncryptedPlayerPrefs.HasKey(key), key);

		GameRun.Do("quit");
		GameRun.Start(GameRun.Data);
		GameRun.Do("wait 12");
		// The coins and stars are unchanged after another start, so nothing was credited twice.
		Assert.Equal(40, AppManager.Instance.UserItem.coin);
		Assert.Equal(complete ? 3 : 0, AppManager.Instance.UserItem.star);
	}

	// A round left early (New game, Exit) keeps what its result screen credits: the coins, no bonus.
	[Fact]
	public void EarlyEndPendingResultCreditsTheScreensCoins()
	{
		GameRun.StartInLobby();
		GameRun.Do("click \"UI Root/ui_popup_mission/Bg/btn_close\"", "wait 1", "click \"UI Root/IngameUI/TouchToStart\"", "wait 6");
		// The coins are set to 40 mid-round so that the early end has a known amount to credit.
		UnityEngine.Object.FindObjectOfType<StageManager>().SetGameCoin(40);
		// New game then Exit ends the round early and opens its result screen.
		GameRun.Do("click \"UI Root/BotUI/ItemIcons/NewGame\"", "frames 2", "click \"UI Root/IngameUI/NewGamePanel/NewGame/Exit\"", "wait 5");
		Assert.Contains("Coin \"40\"", GameRun.Do("tree \"UI Root/Result\""));

		GameRun.Do("quit");
		GameRun.Start(GameRun.Data);
		GameRun.Do("wait 12");
		// After a restart the 40 coins from the early-end result screen have been credited.
		Assert.Equal(40, AppManager.Instance.UserItem.coin);
	}

	[Fact]
	public void DailyRewardGrantsThePickedCardAndWaitsForTomorrow()
	{
		GameRun.StartInLobby(); // today's mission board is dealt, so nothing else saves after the reward
		// A daily reward time of 0 has already passed, so the next start opens the daily popup.
		AppManager.Instance.SetDailyRewardTime(0);
		AppManager.Instance.UserInfoSave();
		GameRun.Do("quit");
		GameRun.Start(GameRun.Data);
		GameRun.Do("wait 10");
		Assert.Equal("ui_popup_daily", GameRun.Popup);
		AppManager app = AppManager.Instance;
		int[] before = { app.UserItem.hint, app.UserItem.undo, app.UserItem.shuffle, app.UserItem.coin };

		string card = GameRun.Do("tree \"UI Root/ui_popup_daily/popup/Bg/1/Front\"");
		// The count is the first quoted text in the card's dump, with "x " and thousands commas
		// removed. For example, "x 1,000" gives 1000.
		int count = int.Parse(card.Split('"')[1].Replace("x ", "").Replace(",", ""));
		GameRun.Do("click \"UI Root/ui_popup_daily/popup/Bg/1\"", "wait 3", "click \"UI Root/ui_popup_daily/popup/Bg/RecvBtn\"", "wait 3");

		bool jackpot = card.Contains("[dailyjackpot]");
		// Each item grows by the card's count when the card is a jackpot or names that item, and
		// otherwise stays as it was.
		Assert.Equal(before[0] + (jackpot || card.Contains("[dailyhint]") ? count : 0), app.UserItem.hint);
		Assert.Equal(before[1] + (jackpot || card.Contains("[dailyundo]") ? count : 0), app.UserItem.undo);
		Assert.Equal(before[2] + (jackpot || card.Contains("[dailyshuffle]") ? count : 0), app.UserItem.shuffle);
		// A coin card adds GetDailyRewardCoin, not the count shown on the card.
		Assert.Equal(before[3] + (card.Contains("[dailycoin]") ? app.GetDailyRewardCoin() : 0), app.UserItem.coin);
		// The next reward waits until midnight at the start of tomorrow.
		Assert.Equal(app.Now.Date.AddDays(1).Ticks, app.UserPlay.dailyRewardTime);
		Assert.NotEqual("ui_popup_daily", GameRun.Popup);
		int[] granted = { app.UserItem.hint, app.UserItem.undo, app.UserItem.shuffle, app.UserItem.coin };

		GameRun.Do("quit");
		GameRun.Start(GameRun.Data);
		GameRun.Do("wait 12");
		Assert.NotEqual("ui_popup_daily", GameRun.Popup); // a coin card may open the menu purchase instead
		Assert.Equal(AppManager.Instance.Now.Date.AddDays(1).Ticks, AppManager.Instance.UserPlay.dailyRewardTime);
		app = AppManager.Instance;
		// The counts are the same after a restart, so the reward was saved and not granted again.
		Assert.Equal(granted, new[] { app.UserItem.hint, app.UserItem.undo, app.UserItem.shuffle, app.UserItem.coin });
	}

	[Fact]
	public void PushMessageRewardIsGrantedOnceAndSaved()
	{
		int star = 0, hint = 0;
		GameRun.StartInLobby(app =>
		{
			star = app.UserItem.star;
			hint = app.UserItem.hint;
			// Both messages arrive during setUp, before StartInLobby saves. The assertions below
			// show that only the second one counts: star +5 and hint +1.
			GameRun.Do("push h=9 star=9", "frames 2", "push H=1 u=1 s=1 star=5 x=7", "frames 2"); // the later message replaces the earlier
		});
		Assert.Equal("ui_popup_pushmessage", GameRun.Popup);
		Assert.Contains("Star x5", GameRun.Do("tree \"UI Root/ui_popup_pushmessage\""));

		GameRun.Do("click \"UI Root/ui_popup_pushmessage/Bg/btn_reward\"", "wait 2");
		Assert.Equal(star + 5, AppManager.Instance.UserItem.star);
		Assert.Equal(hint + 1, AppManager.Instance.UserItem.hint);
		// The reward flag is cleared once it is claimed, so the same message cannot pay out twice.
		Assert.False(FirebaseMessageManager.Instance._recieveItem._canReward);

		GameRun.Do("quit");
		GameRun.Start(GameRun.Data);
		GameRun.Do("wait 3", "push h=0 star=-1", "wait 9"); // nothing positive: no reward popup
		Assert.Null(GameRun.Popup);
		// The stars are unchanged after the restart and the message with nothing positive, so the
		// earlier reward was saved once and nothing new was granted.
		Assert.Equal(star + 5, AppManager.Instance.UserItem.star);
	}
}
