/*
 * Drives the main menu screen. It opens and closes the menu, shop, settings, VIP, gift and
 * daily-bonus panels, switches into and out of gameplay, and keeps the coin and best-score labels
 * in step with the stored values on Func.instance. Start must run first: it sets the static
 * instance, refreshes the coin labels, resumes the gift countdown from the time saved in
 * PlayerPrefs, and checks whether the daily bonus is due. All coin changes go through SetCoin,
 * which adds a delta and rewrites every coin label. The gift coroutine handle also acts as the
 * lock for GetGift, and BridgeController is given event objects whose listeners update flags or
 * coins when they are invoked.
 */
using LormeTix.Bridge;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;
using System;
using System.Collections;

public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so it stays null until this component's Start has run.
    /// </summary>
    public static MainMenu _instance;
    public Test _test;
    public Transform Parent;

    /// <summary>
    /// Scale tweens on the knife-shop buttons; CheckIfEnoughMoneyToBuyKnife enables or disables
    /// them together.
    /// </summary>
    [SerializeField] List<TweenScale> _BtnShopKnife;
    [SerializeField] UISprite _SpriteBtnBuyCoins;

    [Header("Gift")]
    [SerializeField] GameObject _PnlGift;
    [SerializeField] UILabel _TxtTimeGiftCountDown;
    [SerializeField] UILabel _TxtTimeGiftCountDown2;
    [SerializeField] UILabel _TxtGiftCoin;
    [SerializeField] ParticleSystem _EffectGetCoin;
    /// <summary>
    /// Handle of the running gift countdown; while it is non-null, GetGift refuses to pay out, and
    /// the coroutine sets it back to null when the countdown reaches zero.
    /// </summary>
    Coroutine _CoroGetGift;

    [Space(30), Header("Setting")]
    [SerializeField] GameObject _PnlSetting;
    [SerializeField] List<GameObject> _TweenInSetting;

    [Space(30), Header("Game")]
    [SerializeField] GamePlayCTl _GamePlayCTl;

    [SerializeField] ParticleSystem _EfffectUnderTextKnifeHit;
    [SerializeField] GameObject _PnlGamePlay;
    [SerializeField] GameObject _PnlUIGamePlay;
    [SerializeField] GameObject _PnlUIMainMenu;
    [SerializeField] GameObject _PnlEndGame;
    [SerializeField] UILabel _TxtStageEndGame;
    [SerializeField] UILabel _TxtScoreEndGame;

    [SerializeField] UILabel _TxtBestStage;
    [SerializeField] UILabel _TxtBestScore;

    [SerializeField] UILabel _TxtBestLevel;
    [SerializeField] UILabel _TxtBestScoreChallennges;

    [SerializeField] GameObject BGGamePlay;
    [SerializeField] List<GameObject> AllBGGamePlay;
    /// <summary>
    /// False until the first ChangeBGGame call, which makes that first call always pick the first
    /// background.
    /// </summary>
    bool ChangeBGFirstTime;

    [SerializeField] GameObject _HighScore;
    [SerializeField] GameObject _NotHighScore;

    [Space(30), Header("ShopKnife")]
    [SerializeField] GameObject _PnlShopKnife;
    [SerializeField] List<GameObject> _AllTweenShop;

    [Space(30), Header("ShopBG")]
    [SerializeField] GameObject _PnlShopBG;

    [Space(30), Header("Coin")]
    [SerializeField] List<UILabel> _AllCoin;

    [Space(30), Header("Out Connect")]
    [SerializeField] GameObject _BtnRemoveAds1;

    [Space(30), Header("Out Connect")]
    [SerializeField] GameObject _BtnRemoveAds11;
    [SerializeField] GameObject _BtnRemoveAds2;
    [SerializeField] GameObject _BtnBecomeVip;
    [SerializeField] GameObject _PnlVip;

    [SerializeField] AudioSource _audioSource;
    [SerializeField] AudioClip _SoundButton;


    [Space(30), Header("Daily Bonus")]
    [SerializeField] List<GameObject> _AllTweenDailyBouns;
    [SerializeField] GameObject _PnlDailyBonus;
    [SerializeField] GameObject _EffectShowTextGame;
    [SerializeField] List<GameObject> _AllCoinDaily;
    [SerializeField] Transform _ParrentChildCoin;

    static UnityAction ht;

    private void Start()
    {
        // coin
        SetCoin(0);

        _instance = this;
        // The countdown resumes from the seconds saved by the last run, so a restart continues the
        // wait instead of starting a new 300-second one.
        _CoroGetGift = StartCoroutine(_GiftTimeCoutDown(TimeGift));
        if (TimeGift <= 0) _CoroGetGift = null; // the countdown already ended inside StartCoroutine

        //Stage and score
        _TxtBestStage.text = "Stage:" + Func.instance.StageBest.ToString();
        _TxtBestScore.text = "Best:" + Func.instance.ScoreBest.ToString();
        _TxtBestScoreChallennges.text = "Score:" + Func.instance.ScoreBestChallenges.ToString();
        _TxtBestLevel.text = "Level:" + Func.instance.LevelCurrentModeChallenges.ToString();

        // Greys out or animates the knife-shop buttons for the coin balance loaded at startup.
        CheckIfEnoughMoneyToBuyKnife();
        ShowDailyBonus();

        // A stored flag of 1 means the purchase listener in RemoveAds1 already ran in an earlier
        // session, so both of its buttons stay hidden.
        if (Func.instance.RemoveAds1 == 1)
        {
            _BtnRemoveAds1.SetActive(false);
            _BtnRemoveAds11.SetActive(false);
        }

        if (Func.instance.RemoveAds2 == 1)
        {
            _BtnRemoveAds2.SetActive(false);
        }

        HidePnlVip();

        BridgeController.instance.ShowBannerAd();

        CheckIfEnoughMoneyToBuyKnife();
    }
    // Lấy thời gian quay thưởng cuối cùng
    float TimeGift
    {
        get
        {
            // Seconds left on the gift countdown, stored in PlayerPrefs and rewritten once per
            // second by _GiftTimeCoutDown; it defaults to 0, which means the gift is ready.
            return PlayerPrefs.GetFloat("TimeGift", 0);
        }

        set
        {
            PlayerPrefs.SetFloat("TimeGift", value);
        }
    }

    // Nhận quà tặng
    public void GetGift()
    {
        // A running countdown means the gift is not ready yet, so the tap does nothing.
        if (_CoroGetGift != null)
            return;
        StartCoroutine(ShowPnlGift());
        // Unity's integer Range excludes the upper bound, so the gift is worth 100 to 199 coins.
        int coin = UnityEngine.Random.Range(100, 200);
        SetCoin(coin);
        _TxtGiftCoin.text = "+" + coin;
        _PnlGift.GetComponent<AudioSource>().Play();
        // Starts a fresh 300-second wait and stores the handle, which locks GetGift until the
        // countdown ends.
        _CoroGetGift = StartCoroutine(_GiftTimeCoutDown(300));
        _PlaySoundButton();
    }

    /// <summary>
    /// CODE GIFT
    /// </summary>
    IEnumerator _GiftTimeCoutDown(float time)
    {

        // The colour tweens on both timer labels are reset and paused while counting, and
        // re-enabled only once "Ready" is shown.
        TweenColor tw = _TxtTimeGiftCountDown2.GetComponent<TweenColor>();
        tw.ResetToBeginning();
        tw.enabled = false;

        TweenColor tw2 = _TxtTimeGiftCountDown.GetComponent<TweenColor>();
        tw2.ResetToBeginning();
        tw2.enabled = false;

        // Splits the seconds into minutes and seconds, each padded to two digits; for example 125
        // seconds gives 2 and 5 and shows "02:05".
        int minute = (int)(time / 60);
        int second = (int)(time % 60);
        _TxtTimeGiftCountDown2.text  = _TxtTimeGiftCountDown.text = minute.ToString("0#") + ":" + second.ToString("0#");

        while (time > 0)
        {
            yield return new WaitForSeconds(1);
            time--;
            minute = (int)(time / 60);
            second = (int)(time % 60);
            _TxtTimeGiftCountDown2.text = _TxtTimeGiftCountDown.text = minute.ToString("0#") + ":" + second.ToString("0#");
            // Saving after every tick lets the next launch resume from the last whole second
            // reached.
            TimeGift = time;
        }
        _TxtTimeGiftCountDown2.text = _TxtTimeGiftCountDown.text = "Ready";

        tw.enabled = true;
        tw2.enabled = true;

        _CoroGetGift = null;
    }

    IEnumerator ShowPnlGift()
    {
        _PnlGift.SetActive(true);
        _EffectGetCoin.Play();
        // Keeps the gift panel on screen for 2.5 seconds before hiding it.
        yield return new WaitForSeconds(3f-0.5f);
        _PnlGift.SetActive(false);
    }

    /// <summary>
    /// Show Setting
    /// </summary>
    public void Setting()
    {
        // Toggles the settings panel; the effect under the title text is hidden while the panel is
        // open and shown again when it closes.
        if (_PnlSetting.activeInHierarchy)
        {
            _PnlSetting.SetActive(false);
            _EfffectUnderTextKnifeHit.gameObject.SetActive(true);
        }
        else
        {
            _PnlSetting.SetActive(true);
            _EfffectUnderTextKnifeHit.gameObject.SetActive(false);
            PlayTween(_TweenInSetting);
        }

        _PlaySoundButton();
    }


    /// <summary>
    /// Play Tween Out In
    /// </summary>
    void PlayTween(List<GameObject> ListTween)
    {
        // Each object is activated, and each of its tweeners is reset before playing forward, so a
        // panel that opens again animates from its start.
        foreach (GameObject gb in ListTween)
        {
            gb.SetActive(true);
            UITweener [] allTweener = gb.GetComponents<UITweener>();
            for(int i =0; i < allTweener.Length; i++)
            {
                allTweener[i].ResetToBeginning();
                allTweener[i].PlayForward();
            }
        }
    }

    /// <summary>
    /// Play luôn
    /// </summary>
    public void PlayGame()
    {
        // Sets normal mode before StartGame, so the controller starts in that mode.
        _GamePlayCTl.ModeGame = GamePlayCTl.Mode.Normal;
        _PnlGamePlay.SetActive(true);
        _PnlUIGamePlay.SetActive(true);
        _PnlUIMainMenu.SetActive(false);
        _PnlEndGame.SetActive(false);
        _GamePlayCTl.StartGame();
        _PlaySoundButton();
        BGGamePlay.SetActive(true);
        BridgeController.instance.ShowIntersitialAd();
    }

    public void ChangeBGGame()
    {
        foreach (GameObject gb in AllBGGamePlay)
            gb.SetActive(false);
        // Clears every background, then shows the first one on the first call and a random one on
        // later calls.
        if (ChangeBGFirstTime == false)
        {
            ChangeBGFirstTime = true;
            AllBGGamePlay[0].SetActive(true);
        }
        else
            AllBGGamePlay[UnityEngine.Random.Range(0, AllBGGamePlay.Count)].SetActive(true);
    }
    /// <summary>
    /// Play luôn
    /// </summary>
    public void ReplayGame()
    {
        // Unlike PlayGame and PlayGameChallenges, this does not set ModeGame, so a replay keeps
        // whatever mode the last game used.
        _PnlGamePlay.SetActive(true);
        _PnlUIGamePlay.SetActive(true);
        _PnlUIMainMenu.SetActive(false);
        _PnlEndGame.SetActive(false);
        _GamePlayCTl.StartGame();
        _PlaySoundButton();
        BGGamePlay.SetActive(true);
        BridgeController.instance.ShowIntersitialAd();
    }

    /// <summary>
    /// Play luôn
    /// </summary>
    public void PlayGameChallenges()
    {
        _GamePlayCTl.ModeGame = GamePlayCTl.Mode.Challenges;
        _PnlGamePlay.SetActive(true);
        _PnlUIGamePlay.SetActive(true);
        _PnlUIMainMenu.SetActive(false);
        _PnlEndGame.SetActive(false);
        _GamePlayCTl.StartGame();
        _PlaySoundButton();
        BGGamePlay.SetActive(true);
        BridgeController.instance.ShowIntersitialAd();
    }

    /// <summary>
    /// Trở về home
    /// </summary>
    public void BackHome()
    {
        _PnlEndGame.SetActive(false);
        _PnlGamePlay.SetActive(false);
        _PnlUIGamePlay.SetActive(false);
        _PnlUIMainMenu.SetActive(true);
        _PlaySoundButton();
        BGGamePlay.SetActive(false);
        _EfffectUnderTextKnifeHit.gameObject.SetActive(true);
    }

    /// <summary>
    /// Set Status End Game
    /// </summary>
    public void SetEndGame(int stage, int score)
    {
        // The stage and score badges are reset to "not high score" first and flipped only when the
        // score beats the stored best.
        if (_GamePlayCTl.ModeGame == GamePlayCTl.Mode.Normal)
        {
            _NotHighScore.SetActive(true);
            _HighScore.SetActive(false);

            _TxtStageEndGame.text = "Stage " + stage;
            // Strictly greater: with a stored best of 40, a score of 40 neither updates the best
            // nor shows the high-score badge.
            if (stage > Func.instance.StageBest)
            {
                Func.instance.StageBest = stage;
                _TxtBestStage.text = "Stage:" + stage.ToString();
            }

            if (score > Func.instance.ScoreBest)
            {
                Func.instance.ScoreBest = score;
                _TxtBestScore.text = "Best:" + score.ToString();
                _NotHighScore.SetActive(false);
                _HighScore.SetActive(true);
            }
        }
        else if (_GamePlayCTl.ModeGame == GamePlayCTl.Mode.Challenges)
        {
            _NotHighScore.SetActive(true);
            _HighScore.SetActive(false);

            // Challenges mode shows the stored challenge level, not the stage argument.
            _TxtStageEndGame.text = "Level " + Func.instance.LevelCurrentModeChallenges.ToString();
            _TxtBestLevel.text = "Level:" + Func.instance.LevelCurrentModeChallenges.ToString() ;

            if (score > Func.instance.ScoreBestChallenges)
            {
                Func.instance.ScoreBestChallenges = score;
                _TxtBestScoreChallennges.text = "Score:" + score.ToString();
                _NotHighScore.SetActive(false);
                _HighScore.SetActive(true);
            }
        }
        // The final score label is written in every mode, including when no mode branch matched.
        _TxtScoreEndGame.text = score.ToString();
    }

    /// <summary>
    /// Show Shop Knife
    /// </summary>
    public void ShowShopKnife()
    {
        _PlaySoundButton();
        if (_PnlShopKnife.activeInHierarchy)
        {
            _PnlShopKnife.SetActive(false);

            _EfffectUnderTextKnifeHit.gameObject.SetActive(true);

        }
        else
        {
            _PnlShopKnife.SetActive(true);
            PlayTween(_AllTweenShop);

            _EfffectUnderTextKnifeHit.gameObject.SetActive(false);
        }
    }

    public void CheckIfEnoughMoneyToBuyKnife()
    {
        // 250 coins is the threshold: at 250 or more the shop buttons animate and the buy sprite
        // is white, while at 249 the tweens stop and the sprite turns grey (137, 137, 137).
        if (Func.instance.Coin >= 250)
        {
            foreach (TweenScale item in _BtnShopKnife)
                item.enabled = true;
            _SpriteBtnBuyCoins.color = Color.white;
        }
        else
        {
            foreach (TweenScale item in _BtnShopKnife)
                item.enabled = false;
            _SpriteBtnBuyCoins.color = new Color32(137, 137, 137, 255);
        }
    }
    /// <summary>
    /// Show Shop BG
    /// </summary>
    public void ShowShopBG()
    {
        _PlaySoundButton();
        if (_PnlShopBG.activeInHierarchy)
        {
            _PnlShopBG.SetActive(false);
            _EfffectUnderTextKnifeHit.gameObject.SetActive(true);
        }
        else
        {
            _PnlShopBG.SetActive(true);
            _EfffectUnderTextKnifeHit.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// SetCoin
    /// </summary>
    public void SetCoin(int coin)
    {
        // Adds to the balance rather than replacing it, so callers pass the change, and every
        // label in _AllCoin then shows the new total.
        Func.instance.Coin += coin;
        foreach (UILabel label in _AllCoin)
            label.text = Func.instance.Coin.ToString();
    }

    /// <summary>
    /// Hide Pnl VIP
    /// </summary>
    public void HidePnlVip()
    {
    }

    /// <summary>
    /// Remove Ad 1
    /// </summary>
    public void RemoveAds1()
    {
        _PlaySoundButton();
        UnityStringEvent Event = new UnityStringEvent();
        // Runs when the bridge invokes the event; it hides both first remove-ads buttons and
        // stores the flag that Start checks on later launches.
        Event.AddListener((result) =>
        {
            _BtnRemoveAds1.SetActive(false);
            _BtnRemoveAds11.SetActive(false);
            Func.instance.RemoveAds1 = 1;
        });
        BridgeController.instance.PurchaseProduct("remove_ads_199", Event);
    }

    /// <summary>
    /// Remove Ad 2
    /// </summary>
    public void RemoveAds2()
    {
        _PlaySoundButton();
        UnityStringEvent Event = new UnityStringEvent();
        // When invoked, hides the second remove-ads button and stores the flag that Start checks.
        Event.AddListener((result) =>
        {
            _BtnRemoveAds2.SetActive(false);
            Func.instance.RemoveAds2 = 1;
        });
        BridgeController.instance.PurchaseProduct("remove_ads_299", Event);
    }

    /// <summary>
    /// Rate
    /// </summary>
    public void Rate()
    {
        _PlaySoundButton();
        UnityEvent Event = new UnityEvent();
        // The listener records a rating flag when RateGame invokes the event.
        Event.AddListener(() =>
        {
            Func.instance.Rate = 1;
        });
        BridgeController.instance.RateGame(Event);
    }

    /// <summary>
    /// Top UP
    /// </summary>
    public void TopUp()
    {
        _PlaySoundButton();

    }

    /// <summary>
    /// Cong50Coin
    /// </summary>
    public void Cong50Coin()
    {
        _PlaySoundButton();
        UnityEvent Event = new UnityEvent();
        // Adds 50 coins only when the bridge invokes the event, not when the button is pressed.
        Event.AddListener(() =>
        {
            SetCoin(50);
        });
        BridgeController.instance.ShowRewardedAd(Event);
    }

    public void Fb()
    {
        UnityEvent Event = new UnityEvent();
        // Same 50-coin reward as Cong50Coin, paid through the Facebook call's event.
        Event.AddListener(() =>
        {
            SetCoin(50);
        });
        BridgeController.instance.ShowFacebook(Event);
        _PlaySoundButton();
    }

    public void IG()
    {
        UnityEvent Event = new UnityEvent();
        // Same 50-coin reward, paid through the Instagram call's event.
        Event.AddListener(() =>
        {
            SetCoin(50);
        });
        BridgeController.instance.ShowInstagram(Event);
        _PlaySoundButton();
    }

    /// <summary>
    /// Term of service
    /// </summary>
    public void Termofservices()
    {
        Application.OpenURL("http://studio.example/terms-of-service/");
        _PlaySoundButton();
    }

    /// <summary>
    /// policy
    /// </summary>
    public void Policy()
    {
        Application.OpenURL("http://studio.example/privacy-policy/");
        _PlaySoundButton();
    }

    /// <summary>
    /// Show Panel Vip
    /// </summary>
    public void ShowPnlVip()
    {
        _PnlVip.SetActive(true);
        TweenPosition tw = _PnlVip.GetComponent<TweenPosition>();
        // Slides the VIP panel up from y -1454 to 0; UnShowPnlVip reverses the same tween.
        tw.from = new Vector3(0, -1454f);
        tw.to = new Vector3(0, 0);
        tw.ResetToBeginning();
        tw.enabled = true;
        _PlaySoundButton();
        _EfffectUnderTextKnifeHit.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hide Panel Vip
    /// </summary>
    public void UnShowPnlVip()
    {
        TweenPosition tw = _PnlVip.GetComponent<TweenPosition>();
        // The panel slides out of view but is never deactivated, so it stays active off-screen.
        tw.to = new Vector3(0, -1454f);
        tw.from = new Vector3(0, 0);
        tw.ResetToBeginning();
        tw.enabled = true;
        _PlaySoundButton();
        _EfffectUnderTextKnifeHit.gameObject.SetActive(true);
    }

    /// <summary>
    /// Play Sound Button
    /// </summary>
    public void _PlaySoundButton()
    {
        // A stored Sound value of -1 mutes button clicks; any other value plays the clip.
        if (Func.instance.Sound == -1)
            return;

        _audioSource.PlayOneShot(_SoundButton);
    }

    private IEnumerator _InstantiateTestLoop()
    {
        while (true)
        {
            // Unity's float Range includes both ends, so each Test clone is spawned every 3 to 5
            // seconds, at a random world position, for as long as the coroutine runs.
            yield return new WaitForSeconds(UnityEngine.Random.Range(3f, 5f));
            Test test = Instantiate(_test, Parent);
            Vector3 vector3 = new Vector3(UnityEngine.Random.Range(248f, 864f), UnityEngine.Random.Range(1154f, 1454f), -10);
            test.transform.position = vector3;
        }
    }

    IEnumerator _Delay()
    {
        // The coin count is read after the half-second wait, so it reflects the CountDaily
        // increment ShowDailyBonus made in the same frame.
        yield return new WaitForSeconds(0.5f);
        PlayTween(_AllTweenDailyBouns);
        // Spawns ten coins per claimed day: a CountDaily of 1 gives 20 coins, and a count that
        // wrapped back to 0 gives 10.
        StartCoroutine(InstantiateCoinDailyBonus((Func.instance.CountDaily + 1) * 10));
    }

    /// <summary>
    /// Show Daily Bonus
    /// </summary>
    void ShowDailyBonus()
    {
        // Started before the checks below, yet it reads CountDaily only after its delay, once
        // those checks have run.
        StartCoroutine(_Delay());
        if (Func.instance.CountDaily <= 4)
        {
            // Only the day of the month is compared, so any change of date value reopens the
            // bonus, and the same day number in another month does not.
            if (Func.instance.DayLast != System.DateTime.Now.Day)
            {
                _PnlDailyBonus.SetActive(true);
                Func.instance.DayLast = System.DateTime.Now.Day;
                Func.instance.CountDaily++;
                _EffectShowTextGame.SetActive(false);

                // After the fifth claim the counter wraps to 0 and DailyID is reset to a list
                // holding only 99. The list is assigned back through the property rather than left
                // changed in place.
                if (Func.instance.CountDaily > 4)
                {
                    Func.instance.CountDaily = 0;
                    List<int> alllist = Func.instance.DailyID;
                    alllist.Clear();
                    alllist.Add(99);
                    Func.instance.DailyID = alllist;
                }
            }
            else
                _EffectShowTextGame.SetActive(true);
        }
        else
            _EffectShowTextGame.SetActive(true);
    }

    /// <summary>
    /// UnActiveDailyBonus
    /// </summary>
    public void _UnActiveDailyBonus()
    {
        _PnlDailyBonus.SetActive(false);
        _EffectShowTextGame.SetActive(true);
        _PlaySoundButton();
    }

    IEnumerator InstantiateCoinDailyBonus(int Loop)
    {
        for (int i = 0; i < Loop; i++)
        {
            // Each coin is a random prefab from the list. The integer y Range gives 535 to 799,
            // and the x Range gives -152 to 279.
            GameObject gb = Instantiate(_AllCoinDaily[UnityEngine.Random.Range(0, _AllCoinDaily.Count)], _ParrentChildCoin);
            gb.transform.localPosition = new Vector3(UnityEngine.Random.Range(-152f, 279f), UnityEngine.Random.Range(535, 800));
            gb.SetActive(true);
            TweenPosition tweenPosition = gb.GetComponent<TweenPosition>();
            tweenPosition.from = gb.transform.localPosition;
            // Each coin falls 2000 units below its start and loops over 5 to 8 seconds, with 0.1
            // to 1 second between spawns, so the coins rain continuously.
            tweenPosition.to = new Vector3(gb.transform.localPosition.x, tweenPosition.transform.localPosition.y - 2000);

            tweenPosition.ResetToBeginning();
            tweenPosition.delay = 0;
            tweenPosition.duration = UnityEngine.Random.Range(5f, 8f);
            tweenPosition.style = UITweener.Style.Loop;
            tweenPosition.PlayForward();
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 1));
        }
    }
}
