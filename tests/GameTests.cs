/*
 * Drives the game feature by feature through Play: each test starts a session on its own data
 * folder, types clicks, waits and throws, and checks the returned screen text together with the
 * static state of Func.instance, EngineHost and the current circle. Prefs given to Saved stand for
 * an earlier session and must be set before Start, and a later Saved or Start on the same Play
 * reuses the same data folder. Tests that count on apples or boss rewards pass seed 2 to Start.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The game and menu features, each run from the host as a user runs it.</summary>
public class GameTests
{
    /// <summary>
    /// A day of the month that never equals today's, for a DayLast from another day: today 5 gives
    /// 6, the 28th wraps to 1 and the 31st gives 4.
    /// </summary>
    static int OtherDay => DateTime.Now.Day % 28 + 1;

    [Fact]
    public void Start_TheLoadingBarFillsAndTheGameOpensOnTheMainMenu()
    {
        string screen = new Play().Start();
        Assert.Contains("LoadingBar fill 0.6\n  LoadingBar fill 1\n", screen);
        Assert.Contains("opened: PnlUIMainMenu", screen);
        // Once the menu opens, no object named Loading is left in the host's object list, and the
        // host has recorded no errors.
        Assert.DoesNotContain(EngineHost.Objects, o => o.name == "Loading");
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void MainMenu_ShowsTheSavedCoinsBestsAndChallengeLevel()
    {
        // Each saved pref is expected back on the menu under its label's prefix, so 3 saved as
        // LevelCurrentModeChallenges shows as Level:3.
        string screen = new Play().Saved(("Coin", 320), ("StageBest", 7), ("ScoreBest", 41), ("LevelCurrentModeChallenges", 3), ("ScoreBestChallenges", 25)).Start();
        foreach (string shown in new[] { "TxtCoin: 320", "TxtBestStage: Stage:7", "TxtBestScore: Best:41", "TxtBestLevel: Level:3", "TxtBestScoreChallenges: Score:25" })
            Assert.Contains(shown, screen);
    }

    [Fact]
    public void DailyBonus_PaysTheDaysCoinsOncePerDay()
    {
        var play = new Play();
        // On empty prefs the panel offers the first day's 25 coins; claiming closes it and puts
        // them in the coin label.
        Assert.Contains("TxtGetCoin: 25 Coins", play.Start());
        string claimed = play.Do("click BtnClaim Click");
        Assert.Contains("closed: PnlDailyBonus", claimed);
        Assert.Contains("TxtCoin: 25", claimed);
        // A second Start on the same day, on the same data, no longer opens the bonus panel.
        Assert.DoesNotContain("PnlDailyBonus", play.Start());

        // Moving DayLast to another day opens the second day at 50 coins with the first ticked,
        // and the claim adds to the kept 25: 25 + 50 = 75.
        string nextDay = play.Saved(("DayLast", OtherDay)).Start();
        Assert.Contains("TxtGetCoin: 50 Coins", nextDay);
        Assert.Contains("Claimed1 [Tick]", nextDay);
        Assert.Contains("TxtCoin: 75", play.Do("click BtnClaim Click"));
    }

    [Fact]
    public void DailyBonus_AfterTheFifthDayStartsAgainAtTheFirst()
    {
        // Four days counted and a new day: the count wraps, so the first day's 25 coins are
        // offered again and the list of claimed days is expected to be replaced by the single
        // entry 99 rather than extended.
        string screen = new Play().Saved(("CountDaily", 4), ("DayLast", OtherDay), ("DailyID", "0,1,2,3,4")).Start();
        Assert.Contains("TxtGetCoin: 25 Coins", screen);
        Assert.Equal(new[] { 99 }, Func.instance.DailyID);
    }

    [Fact]
    public void Gift_IsReadyAtFirstThenCountsDownFiveMinutes()
    {
        var play = new Play();
        Assert.Contains("TxtGiftTime: Ready", play.Start());
        play.Do("click BtnClaim Click");
        string got = play.Do("click BtnGift GetGift");
        // The daily bonus gave 25, so whatever is above it is the gift, expected between 100 and
        // 199.
        int gift = Func.instance.Coin - 25;
        Assert.InRange(gift, 100, 199);
        Assert.Contains("TxtGiftCoin: +" + gift, got);
        // One waited second takes the five-minute countdown to 04:59; a click while it runs must
        // leave the coins unchanged.
        Assert.Contains("TxtGiftTime: 04:59", play.Do("wait 1"));
        play.Do("click BtnGift GetGift");
        Assert.Equal(25 + gift, Func.instance.Coin);
    }

    [Fact]
    public void Gift_ACountdownSavedByAnEarlierSessionGoesOnBeforeTheNextGift()
    {
        // TimeGift is saved as a float of seconds and DayLast as today, so no bonus is paid and
        // the coins stay 0 until the countdown ends two seconds later.
        var play = new Play().Saved(("TimeGift", 3f), ("DayLast", DateTime.Now.Day));
        Assert.Contains("TxtGiftTime: 00:02", play.Start());
        play.Do("click BtnGift GetGift");
        Assert.Equal(0, Func.instance.Coin);
        Assert.Contains("TxtGiftTime: Ready", play.Do("wait 2"));
        play.Do("click BtnGift GetGift");
        Assert.InRange(Func.instance.Coin, 100, 199);
    }

    [Fact]
    public void NormalGame_KnivesStickAndScoreCirclesBreakApplesPayAndTheBossFallsAtStageFive()
    {
        var play = new Play();
        // Seed 2 is the seed under which this run meets at least one apple, as checked below.
        play.Start(seed: 2);
        string screen = play.Do("click BtnClaim Click", "click BtnPlay PlayGame");
        // The current circle's Health is the number of knives the bar shows at the start of a
        // stage; each landed knife takes one off and scores one.
        int health = Current.Health;
        Assert.Contains("TxtStage: Stage  1", screen);
        Assert.Contains("KnifeBar [Knife0] x" + health, screen);

        screen = play.Throw();
        Assert.Contains("TxtScore: 1", screen);
        Assert.Contains("KnifeBar [Knife0] x" + (health - 1), screen);
        Assert.Contains(EngineHost.Objects, o => o.GetComponent<Knife>() != null && o.transform.parent == Current.transform);

        int apples = 0;
        // On each of five stages an apple, if one is on the circle, is hit first for 2 coins, then
        // the circle is broken; after stages 1 to 3 the label names the next stage, after stage 4
        // the boss, and stage 5's circle is the boss.
        for (int stage = 1; stage <= 5; stage++)
        {
            if (HasApple)
            {
                int coins = Func.instance.Coin;
                play.ThrowAtApple();
                Assert.Equal(coins + 2, Func.instance.Coin);
                apples++;
            }
            play.Break();
            if (stage < 5) Assert.Equal(stage < 4 ? "Stage " + (stage + 1) : Current.NameBoss, Text("TxtStage"));
        }
        Assert.True(apples > 0);
        // The stage label turns red for the boss.
        Assert.Equal(Color.red, Obj("TxtStage").GetComponent<UILabel>().color);
        // Three seconds after the boss breaks, the defeat panel reports exactly the coins added
        // since.
        int before = Func.instance.Coin;
        screen = play.Do("wait 3");
        Assert.Contains("opened: PnlBossDF", screen);
        Assert.Contains("TxtCoinUGet: You got " + (Func.instance.Coin - before), screen);
        Assert.Contains("TxtStage: Stage 6", play.Do("click BtnContinueBossDF ContinueBossDF", "wait 1"));
    }

    [Fact]
    public void Losing_AKnifeOnAKnifeOffersToContinueThenEndsWithTheBestScoreAndEveryFifthEndAsksForARating()
    {
        var play = new Play();
        play.Start();
        play.Do("click BtnClaim Click", "click BtnPlay PlayGame");
        // One knife is stuck so that the next throw can be aimed at it; hitting it opens the
        // continue offer with the score of 1 still shown.
        play.Throw();
        string hit = play.ThrowAtKnife() + play.Do("wait 3");
        Assert.Contains("opened: PnlContinue", hit);
        Assert.Contains("TxtScoreNow: [b]1", hit);
        // Declining ends the game; 1 beats the empty best, so it is saved as the new ScoreBest.
        string end = play.Do("click BtnNoThank NoThank");
        Assert.Contains("opened: PnlEndGame", end);
        Assert.Contains("TxtStageEndGame: Stage 1", end);
        Assert.Contains("TxtScoreEndGame: 1", end);
        Assert.Contains("HighScore: New best!", end);
        Assert.Equal(1, Func.instance.ScoreBest);

        // Games 2 to 5 each score 1 again, which does not beat the best; nothing is clicked here,
        // so the 14-second wait must bring the end panel by itself, and only the fifth end asks
        // for a rating.
        for (int game = 2; game <= 5; game++)
        {
            play.Do("click BtnReplay ReplayGame");
            play.Throw();
            play.ThrowAtKnife();
            end = play.Do("wait 14");
            Assert.True(Shown("PnlEndGame"));
            Assert.Contains("NotHighScore: Score", end);
            Assert.Equal(game == 5, end.Contains("opened: PnlRateUs"));
        }
        // Rating from that panel opens the store page and sets Rate to 1.
        Assert.Contains("open URL: market://details?id=com.lormetix.knifefruit", play.Do("click BtnRateUs RateUs"));
        Assert.Equal(1, Func.instance.Rate);
    }
}

/// <summary>
/// Shares the engine's static state with the other test classes, so it relies on the assembly-wide
/// setting that turns off parallel test runs.
/// </summary>
public class MoreGameTests
{
    [Fact]
    public void Challenges_TheLevelRisesAfterFiveCirclesAndTheEndShowsItWithTheBestChallengeScore()
    {
        var play = new Play();
        play.Start(seed: 2);
        Assert.Contains("TxtStage: Level 1", play.Do("click BtnClaim Click", "click BtnChallenges PlayGameChallenges"));
        // Five broken circles and the boss panel's continue raise the level to 2, which is saved
        // at once in LevelCurrentModeChallenges.
        play.BeatTheBoss();
        play.Do("click BtnContinueBossDF ContinueBossDF", "wait 1");
        Assert.Equal("Level 2", Text("TxtStage"));
        Assert.Equal(2, Func.instance.LevelCurrentModeChallenges);

        // A throw that hits a knife adds no score, so the score read before it is what the end
        // panel and the new challenge best must show.
        string score = Text("TxtScore");
        play.ThrowAtKnife();
        string end = play.Do("wait 3", "click BtnNoThank NoThank");
        Assert.Contains("TxtStageEndGame: Level 2", end);
        Assert.Contains("TxtScoreEndGame: " + score, end);
        Assert.Equal(int.Parse(score), Func.instance.ScoreBestChallenges);
        Assert.Equal("Score:" + score, Text("TxtBestScoreChallenges"));
    }

    [Fact]
    public void ReplayAndHome_StartAFreshGameOrGoBackToTheMainMenu()
    {
        var play = new Play();
        play.Start();
        play.Do("click BtnClaim Click", "click BtnPlay PlayGame");
        play.Lose();
        string replay = play.Do("click BtnReplay ReplayGame");
        Assert.Contains("closed: PnlEndGame", replay);
        Assert.Contains("TxtScore: 0", replay);
        Assert.Contains("TxtStage: Stage  1", replay);
        // Only active knives count: knives of the lost game may still exist but must not be active
        // on the new circle.
        Assert.DoesNotContain(EngineHost.Objects, o => o.activeInHierarchy && o.GetComponent<Knife>() != null && o.transform.parent == Current.transform);

        play.Lose();
        string home = play.Do("click BtnHome BackHome");
        Assert.Contains("opened: PnlUIMainMenu", home);
        Assert.False(Shown("PnlGamePlay") || Shown("PnlUIGamePlay") || Shown("PnlEndGame"));
    }

    [Fact]
    public void Panels_SettingShopBackgroundAndVipOpenAndClose()
    {
        var play = new Play();
        play.Start();
        play.Do("click BtnClaim Click");
        Assert.Contains("opened: PnlSetting", play.Do("click BtnSetting Setting"));
        Assert.Contains("closed: PnlSetting", play.Do("click BtnCloseSetting Setting"));
        Assert.Contains("opened: PnlShopBG", play.Do("click BtnShopBG ShowShopBG"));
        Assert.Contains("closed: PnlShopBG", play.Do("click BtnCloseShopBG ShowShopBG"));
        // The VIP panel's opening and closing are only seen after half a second of waiting.
        Assert.Contains("opened: PnlVip", play.Do("click BtnVip ShowPnlVip", "wait 0.5"));
        Assert.Contains("closed: PnlVip", play.Do("click BtnCloseVip UnShowPnlVip", "wait 0.5"));
    }

    [Fact]
    public void KnifeShop_ShowsLockedKnivesSellsARandomOneAndTheSelectedKnifeIsThrown()
    {
        var play = new Play().Saved(("Coin", 300));
        play.Start();
        play.Do("click BtnClaim Click");
        string shop = play.Do("click BtnShopKnife ShowShopKnife");
        // Owned knives show their sprite and locked ones a Lock sprite; the selection mark is on
        // knife 0, and knife 8 carries a VIP label while knife 1 has none.
        Assert.Contains("SprKnife0 [Knife0]", shop);
        Assert.Contains("Selected0 [Select]", shop);
        Assert.Contains("SprKnife1 [Knife1Lock]", shop);
        Assert.Contains("TxtVip8: VIP", shop);
        Assert.DoesNotContain("TxtVip1:", shop);

        // Clicking a locked knife previews it in the show sprite without selecting it.
        Assert.Contains("SprKnifeShow [Knife3Lock]", play.Do("click BtnKnife3 Click"));
        Assert.Equal(0, Func.instance.CurrentWeapon);

        // A random buy costs 225 of the 300 coins and unlocks exactly one knife between 1 and 7; a
        // second buy with 75 left changes nothing.
        string bought = play.Do("click BtnBuyKnife BuyRandomKnife");
        int id = Func.instance.Weapon.Single(k => k != 0);
        Assert.InRange(id, 1, 7);
        Assert.Contains("TxtCoin: 75", bought);
        Assert.Contains("SprKnife" + id + " [Knife" + id + "]", bought);
        play.Do("click BtnBuyKnife BuyRandomKnife");
        Assert.Equal(2, Func.instance.Weapon.Count);
        Assert.Equal(75, Func.instance.Coin);

        // Selecting the bought knife moves the mark to it; the game's knife bar then shows it, and
        // it is the knife that lands on the circle.
        string selected = play.Do("click BtnKnife" + id + " Click");
        Assert.Contains("Selected" + id + " [Select]", selected);
        Assert.DoesNotContain("Selected0 [Select]", selected);
        Assert.Contains("KnifeBar [Knife" + id + "]", play.Do("click BtnCloseShop ShowShopKnife", "click BtnPlay PlayGame"));
        play.Throw();
        Assert.Contains(EngineHost.Objects, o => o.GetComponent<Knife>()?.ID == id && o.transform.parent == Current.transform);
    }
}
