/*
 * Runs the ad, purchase, rating, link and cross-promotion features through Play and reads what
 * they print: lines starting ad:, purchase, open URL: and video plays:. Static switches on the SDK
 * stubs, NoFill for each ad network and Billing.Paid, decide which network answers and whether a
 * purchase goes through. The config server is the stubs/ConfigServer folder that Play finds, or a
 * temporary copy of it, and passing server: false starts without one.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>Ads, purchases, rating, social pages and cross-promotion, each run from the host.</summary>
public class ServicesTests
{
    [Fact]
    public void Banner_TheConfiguredNetworksBannerShowsAtTheMainMenu()
    {
        // The banner network comes from the config server: without it no Audience Network banner
        // shows.
        Assert.Contains("ad: Audience Network banner", new Play().Start());
        Assert.DoesNotContain("Audience Network banner", new Play().Start(server: false));
    }

    [Fact]
    public void Interstitial_ShowsNoSoonerThanTheConfiguredGapAndFallsBackToTheNextNetwork()
    {
        var play = new Play();
        play.Start();
        play.Do("click BtnClaim Click");
        // With AdMob set to fill nothing more, the first Play still shows an AdMob interstitial,
        // and a later one must come from Audience Network.
        GoogleMobileAds.Api.MobileAds.NoFill = true;
        Assert.Contains("ad: AdMob interstitial", play.Do("click BtnPlay PlayGame"));
        play.Lose();
        // A replay right after the first interstitial shows none; after 30 seconds the next replay
        // does.
        Assert.DoesNotContain("interstitial", play.Do("click BtnReplay ReplayGame"));
        play.Do("wait 30");
        play.Lose();
        Assert.Contains("ad: Audience Network interstitial", play.Do("click BtnReplay ReplayGame"));
    }

    [Fact]
    public void RewardedVideo_ContinuesTheGameOnceAndLogsTheViewedContentEvent()
    {
        var play = new Play();
        play.Start();
        play.Do("click BtnClaim Click", "click BtnPlay PlayGame");
        play.Throw();
        play.ThrowAtKnife();
        play.Do("wait 3");
        // HeathBar is read before the video so the continue can be seen to add exactly one knife;
        // the next throw then lands and scores 2.
        int knives = Field<int>(GamePlay, "HeathBar");
        string watched = play.Do("click BtnWatchVideo WacthVideoToContinue");
        Assert.Contains("ad: Unity Ads rewardedVideo", watched);
        Assert.Contains("Facebook event: fb_mobile_content_view", watched);
        Assert.Contains("closed: PnlContinue", watched);
        Assert.Equal(knives + 1, Field<int>(GamePlay, "HeathBar"));
        Assert.Contains("TxtScore: 2", play.Throw());

        // A second knife hit after continuing goes to the end panel within a second, so the offer
        // is not repeated.
        play.ThrowAtKnife();
        Assert.Contains("opened: PnlEndGame", play.Do("wait 1"));
    }

    [Fact]
    public void RewardedVideo_PaysFiftyCoinsThroughTheNetworksInOrderAndNothingWhenNoneHasOne()
    {
        var play = new Play();
        play.Start();
        play.Do("click BtnClaim Click");
        // All three networks are told to fill nothing more: the first click still gets AdMob's
        // video and the second Audience Network's, each paying 50 (25 + 50 + 50 = 125); the third
        // finds no video, prints no ad and pays nothing.
        UnityEngine.Advertisements.Advertisement.NoFill = GoogleMobileAds.Api.MobileAds.NoFill = AudienceNetwork.AudienceNetworkAds.NoFill = true;
        Assert.Contains("ad: AdMob rewarded video", play.Do("click BtnCoin50 Cong50Coin"));
        string last = play.Do("click BtnCoin50 Cong50Coin");
        Assert.Contains("ad: Audience Network rewarded video", last);
        Assert.Contains("TxtCoin: 125", last);
        Assert.DoesNotContain("ad:", play.Do("click BtnCoin50 Cong50Coin"));
        Assert.Equal(125, Func.instance.Coin);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void RewardedVideo_MultipliesTheBossCoins()
    {
        var play = new Play();
        play.Start(seed: 2);
        play.Do("click BtnClaim Click", "click BtnPlay PlayGame");
        play.BeatTheBoss();
        // The boss panel's last word is the coins got, and the offer's amount divided by it is the
        // multiplier: got 10 with +30 gives times 3, expected 2 to 4; watching adds got × times
        // and moves on to stage 6.
        int got = int.Parse(Text("TxtCoinUGet").Split(' ').Last()), times = int.Parse(Text("TxtXCoin").TrimStart('+')) / got, coins = Func.instance.Coin;
        string watched = play.Do("click BtnXCoin XCoinWatchVideo", "wait 1");
        Assert.InRange(times, 2, 4);
        Assert.Equal(coins + got * times, Func.instance.Coin);
        Assert.Contains("closed: PnlBossDF", watched);
        Assert.Contains("TxtStage: Stage 6", watched);
    }

    [Fact]
    public void Purchases_UnpaidUnlockNothingAndPaidHideTheButtonsSaveTheFlagsAndUnlockThePack()
    {
        var play = new Play();
        play.Start();
        play.Do("click BtnClaim Click", "click BtnVip ShowPnlVip", "wait 0.5");
        // Billing.Paid is false at first, so both purchases are reported unpaid and unlock
        // nothing.
        Assert.Contains("purchase remove_ads_199: not paid", play.Do("click BtnRemoveAds RemoveAds1"));
        Assert.Contains("purchase knife_pack_2_199: not paid", play.Do("click BtnPack2 Click"));
        Assert.True(Shown("BtnRemoveAds") && Shown("BtnPack2"));
        Assert.Equal(0, Func.instance.RemoveAds1);
        Assert.Equal(new[] { 0 }, Func.instance.Weapon);

        // Once paid, each remove-ads purchase sets its flag, every remove-ads and pack button
        // hides, and pack 2 adds knives 10 and 11.
        Billing.Paid = true;
        play.Do("click BtnRemoveAds RemoveAds1", "click BtnPack2 Click", "click BtnSetting Setting", "click BtnRemoveAds2 RemoveAds2");
        Assert.False(Shown("BtnRemoveAds") || Shown("BtnRemoveAds1") || Shown("BtnRemoveAds2") || Shown("BtnPack2"));
        Assert.Equal((1, 1), (Func.instance.RemoveAds1, Func.instance.RemoveAds2));
        Assert.Equal(new[] { 0, 10, 11 }, Func.instance.Weapon);
        Assert.Contains("SprKnife10 [Knife10]", play.Do("click BtnCloseSetting Setting", "click BtnShopKnife ShowShopKnife"));

        // A new Start on the same data keeps the flags, so the buttons stay hidden.
        play.Start();
        play.Do("click BtnVip ShowPnlVip", "wait 0.5");
        Assert.False(Shown("BtnRemoveAds") || Shown("BtnRemoveAds2") || Shown("BtnPack2"));
    }

    [Fact]
    public void Rate_OpensTheStorePageAndCountsTheGameAsRated()
    {
        var play = new Play();
        play.Start();
        // Rating from the menu opens the store page and sets Rate to 1.
        Assert.Contains("open URL: market://details?id=com.lormetix.knifefruit", play.Do("click BtnRate Rate"));
        Assert.Equal(1, Func.instance.Rate);
    }

    [Fact]
    public void SocialPages_OpenAndPayFiftyCoinsEach()
    {
        var play = new Play();
        play.Start();
        play.Do("click BtnClaim Click");
        // Each page pays 50 coins on top of the daily bonus: 25 + 50 + 50 = 125.
        Assert.Contains("open URL: https://www.facebook.com/", play.Do("click BtnFb Fb"));
        string ig = play.Do("click BtnIG IG");
        Assert.Contains("open URL: https://www.instagram.com/", ig);
        Assert.Contains("TxtCoin: 125", ig);
    }

    [Fact]
    public void TermsAndPolicy_OpenTheirAddresses()
    {
        var play = new Play();
        play.Start();
        play.Do("click BtnSetting Setting");
        Assert.Contains("open URL: http://studio.example/terms-of-service/", play.Do("click BtnTerms Termofservices"));
        Assert.Contains("open URL: http://studio.example/privacy-policy/", play.Do("click BtnPolicy Policy"));
    }

    [Fact]
    public void FacebookSdk_StartsOnceAtStart()
    {
        // One Start must start the Facebook SDK exactly once and leave FB initialized.
        Assert.Single(Regex.Matches(new Play().Start(), "Facebook SDK started"));
        Assert.True(Facebook.Unity.FB.IsInitialized);
    }

    [Fact]
    public void CrossPromotion_ShowsThePromotedAppsBannerAndVideoAndTurnsEveryThirdLoad()
    {
        var play = new Play();
        string screen = play.Start();
        // The promoted app's video is downloaded into the data folder and played from there, while
        // the banner shows at full fill with a 600x150 image.
        string video = play.Data + "/fruitslice.mp4";
        Assert.Contains("SprBanner fill 1 image 600x150", screen);
        Assert.True(Shown("PnlVideo"));
        Assert.Contains("video plays: " + video, screen);
        Assert.True(File.Exists(video));
        Assert.Contains("open URL: https://play.google.com/store/apps/details?id=com.example.fruitslice", play.Do("click SprBanner clickCrossPromotionGame"));
        Assert.Contains("closed: PnlVideo", play.Do("click BtnCloseVideo CloseVideo"));

        // The promoted app is expected to have changed by the third Start on the same data.
        play.Start();
        Assert.Contains("video plays: " + play.Data + "/woodturn.mp4", play.Start());
    }

    [Fact]
    public void CrossPromotion_WithoutTheConfigServerOrItsFilesShowsNothingAndNothingFails()
    {
        // With no server there is neither banner nor video, and no error is recorded.
        string screen = new Play().Start(server: false);
        Assert.DoesNotContain("SprBanner", screen);
        Assert.DoesNotContain("PnlVideo", screen);
        Assert.Empty(EngineHost.Errors);

        // A list without this app, then a list whose promoted app's files are not on the server yet.
        string server = Path.Combine(Path.GetTempPath(), "knifefruit-tests", System.Guid.NewGuid().ToString()), list = server + "/config.example/appdata.txt";
        // A temporary server whose list names another app in place of this one, so no banner
        // shows.
        Directory.CreateDirectory(server + "/config.example");
        File.WriteAllText(list, File.ReadAllText(Server + "/config.example/appdata.txt").Replace("com.lormetix.knifefruit", "com.example.other"));
        var play = new Play();
        Assert.DoesNotContain("SprBanner", play.Game.Start(1, play.Data, server));
        Assert.Empty(EngineHost.Errors);

        // The real list again, but with no promo files on the server: still no banner or video,
        // and nothing is downloaded.
        File.Copy(Server + "/config.example/appdata.txt", list, true);
        screen = play.Game.Start(1, play.Data, server);
        Assert.DoesNotContain("SprBanner", screen);
        Assert.DoesNotContain("video plays", screen);
        Assert.False(File.Exists(play.Data + "/fruitslice.mp4"));
        Assert.Empty(EngineHost.Errors);

        // Once the promo files are copied, the video is downloaded and plays.
        Directory.CreateDirectory(server + "/config.example/promo");
        foreach (string file in Directory.GetFiles(Server + "/config.example/promo")) File.Copy(file, server + "/config.example/promo/" + Path.GetFileName(file));
        Assert.Contains("video plays: " + play.Data + "/", play.Game.Start(1, play.Data, server));
    }
}
