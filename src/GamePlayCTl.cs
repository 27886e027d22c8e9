/*
 * Runs one play session of a knife-throwing game on rotating circles. StartGame resets all
 * counters and spawns a knife and a column of six circles spaced 5 units apart, with the top one
 * as the target. Update fires the knife on a click, and other scripts report hits, lost knives,
 * cleared circles and losses through the public methods. _DelayNextTurn moves the column up,
 * spawns a new circle at the bottom, and advances _Stage and _Turn, which together decide boss
 * circles, rotation profiles, progress dots and the knife bar. Start must run before anything uses
 * _instance; boss clears and losses open panels whose buttons resume play or end the session.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using LormeTix.Bridge;
using SimpleJSON;
using UnityEngine.UI;
using UnityEngine.Events;


public class GamePlayCTl : MonoBehaviour
{
    /// <summary>
    /// Static handle that other scripts use to reach this component; it is set in Start, so it
    /// stays null until that runs and then holds the last instance to start.
    /// </summary>
    public static GamePlayCTl _instance;
    public Mode ModeGame;




    [SerializeField]
    private Coin CoinPrefabs;
    [SerializeField]
    private Knife _KnifePrefabs;
    /// <summary>
    /// StartGame replaces this with the entry of _AllKnifePreFabs whose ID equals
    /// Func.instance.CurrentWeapon. If no entry matches, the inspector value stays.
    /// </summary>
    [SerializeField]
    private Knife _KnifePrefabsCurent;
    [SerializeField]
    private List<Knife> _AllKnifePreFabs;
    private Knife _KnifeCurrent;
    /// <summary>
    /// Becomes true once the current knife is fired, so Update ignores further clicks until
    /// InstantiateKnife clears it.
    /// </summary>
    private bool _isHaveKnife;


    [SerializeField]
    private List<Circle> _AllCirClePrefabs;
    [SerializeField]
    private List<Circle> _AllCirCleWoodPrefabs;
    private Circle _CircleCurrent;
    /// <summary>
    /// Circles ordered top to bottom. Index 0 is the target circle, and _DelayNextTurn drops it and
    /// promotes index 1.
    /// </summary>
    private List<Circle> AllCircles = new List<Circle>();
    private int Score;


    /// <summary>
    /// Grows by one for every circle cleared outside bonus play, so stages 5, 10, 15 and so on fall
    /// on boss circles.
    /// </summary>
    private int _Stage = 1;
    /// <summary>
    /// Cycles 1 to 5 within each group of circles, where 5 marks the boss slot. SetStage wraps it
    /// back to 1.
    /// </summary>
    private int _Turn = 1;

    /// <summary>
    /// Render layer handed to each spawned circle, cycled through 9..13. In StartGame the six
    /// circles get 9, 10, 11, 12, 13, 9 and the field ends at 10.
    /// </summary>
    private int layer = 9;
    public void RemoveCircle(Circle circle) {
    }
    #region Set turn normal

    /// <summary>
    /// Rotation profile set in the inspector and passed to Circle.SpawnCircle: an easing curve, a
    /// target angle, a duration and a tween style.
    /// </summary>
    [System.Serializable]
    public class CircleDataRotation
    {
        public AnimationCurve _animationCurve;
        public float AngleTo = 360;
        public float Duration = 5;
        public UITweener.Style Style = UITweener.Style.Loop;
    }
    [Space(30)]
    [Header("Set Level")]
    [SerializeField]
    private List<CircleDataRotation> _TurnNormal;


    [SerializeField]
    private List<CircleDataRotation> _TurnBoss;

    #endregion

    #region UI

    [Space(30)]
    [Header("UI")]

    [SerializeField]
    private UILabel _TxtScore;
    [SerializeField]
    private UILabel _TxtStage;
    [SerializeField]
    private List<GameObject> _AllDots;

    /// <summary>
    /// Pool of angles from which random apple positions are drawn for non-boss circles.
    /// </summary>
    [SerializeField]
    private List<int> _AngleApple;

    void Start()
    {
        _instance = this;
    }



    /// <summary>
    /// Both bar lists stay empty until the first SetSpriteKnifeBar call fills them from the grid
    /// children.
    /// </summary>
    private List<UISprite> _AllKnifeBar = new List<UISprite>();
    private List<UISprite> _AllKnifeBarDF = new List<UISprite>();
    /// <summary>
    /// Duration given to eased early circles. Each eased circle lowers it by 0.2 with a floor of 2,
    /// and ResetGame sets it back to 3.
    /// </summary>
    private float DurationFirstStages = 3;
    /// <summary>
    /// Knives left for the current circle. It is set from the circle's Health and lowered by
    /// SetHeathBar.
    /// </summary>
    private int HeathBar;

    #endregion

    /// <summary>
    /// ResetGame must run first so old circles return to the pool and _Turn/_Stage are 1 before new
    /// circles are built from them.
    /// </summary>
    public void StartGame()
    {
        MainMenu._instance.ChangeBGGame();
        ResetGame();



        // Picks the prefab of the equipped weapon; the first ID match wins.
        foreach (var a in _AllKnifePreFabs)
        {
            if (a.ID == Func.instance.CurrentWeapon)
            {
                _KnifePrefabsCurent = a;
                break;
            }
        }
        InstantiateKnife();
        float y = 1;
        // Circles sit at y = 1, -4, -9, -14, -19, -24 with turn numbers 1..6, so the fifth one
        // (turn 5) is built as a boss.
        for (int i = 0; i < 6; i++)
        {
            var b = InstantiateCircle(new Vector3(0, y, 0), i + 1);
            if (_CircleCurrent == null)
            {
                _CircleCurrent = b;
            }
            AllCircles.Add(b);
            y -= 5;

            layer++;
            if (layer > 13)
            {
                layer = 9;
            }

        }
        // Only the target circle starts rotating here.
        _CircleCurrent.RoateCircle();
        HeathBar = _CircleCurrent.Health;
        SetHeathKnifeBar(HeathBar);
        SetHeathDFBar(HeathBar);
        // The hit light renders only the layer of the target circle's first child, so the flash
        // does not light the circles below it.
        _LightEffect.cullingMask = LayerMask.GetMask(LayerMask.LayerToName(_CircleCurrent.transform.GetChild(0).gameObject.layer));
    }

    #region Set Circle , Knife Circle

    /// <summary>
    /// Scratch state for InstantiateCircle, overwritten on every call. circle also keeps the last
    /// spawned circle.
    /// </summary>
    private JSONNode node;
    private Circle circle;
    private int turnx;

    /// <summary>
    /// Does nothing during bonus play. Otherwise it takes a pooled copy of the equipped knife at
    /// the template knife's position and clears _isHaveKnife so the next click fires it.
    /// </summary>
    public void InstantiateKnife()
    {
        if (_IsBonus)
        {
            return;
        }
        _isHaveKnife = false;
        _KnifeCurrent = _KnifePrefabsCurent.Spawn(ObjectPool._instance.transform, _KnifePrefabs.transform.position);
        _KnifeCurrent.ResetKnife();

        _KnifeCurrent.gameObject.SetActive(true);
    }

    /// <summary>
    /// Builds one circle's settings from ModeGame, the turn number and _Stage, takes it from the
    /// pool at vector, and configures it through SpawnCircle. The circle is returned without
    /// rotating; StartGame and the circle's own end-tween start rotation.
    /// </summary>
    public Circle InstantiateCircle(Vector3 vector, int turn)
    {

        int Heath = 0;
        List<int> angleKnife = new List<int>();
        List<int> angleApple = new List<int>();
        AnimationCurve _curentAnimationCurve = null;
        float _currentTimeTween = 0;
        float _CurrentAngleTo = 0;
        UITweener.Style _CurrentStyle = UITweener.Style.Loop;

        switch (ModeGame)
        {
            case Mode.Normal:
                // Every fifth turn is a boss. Random.Range with ints excludes the upper bound, so
                // ID is 1..20 and TypeConfig is 1..10.
                if (turn % 5 == 0)
                {
                    int ID = UnityEngine.Random.Range(1, 21);
                    int TypeConfig = UnityEngine.Random.Range(1, 11);
                    // The first boss, at stage 5, always uses boss data 1.
                    if (_Stage == 5)
                    {

                        TypeConfig = 1;

                    }
                    node = Func.instance.NodeBossCircleData(TypeConfig);
                    _curentAnimationCurve = _TurnBoss[node["Type"].AsInt - 1]._animationCurve;

                    _CurrentAngleTo = _TurnBoss[node["Type"].AsInt - 1].AngleTo;
                    _currentTimeTween = _TurnBoss[node["Type"].AsInt - 1].Duration;
                    _CurrentStyle = _TurnBoss[node["Type"].AsInt - 1].Style;

                    Heath = node["Heath"].AsInt;
                    angleKnife = Func.instance.ConvertStringToInt(node["AngleKnife"].Value);
                    angleApple = Func.instance.ConvertStringToInt(node["AngleApple"].Value);
                    // The stage-5 boss keeps its data's health and knife layout but rotates with
                    // the gentle profile 0.
                    if (_Stage == 5)
                    {
                        _curentAnimationCurve = _TurnNormal[0]._animationCurve;
                        _CurrentAngleTo = _TurnNormal[0].AngleTo;
                        _currentTimeTween = _TurnNormal[0].Duration;
                        _CurrentStyle = _TurnNormal[0].Style;

                    }
                    // Every prefab is scanned, so if several share the ID the last one spawned is
                    // the one used.
                    foreach (var c in _AllCirClePrefabs)
                    {
                        if (c.ID == ID)
                        {
                            circle = c.Spawn(ObjectPool._instance.transform, vector);
                        }
                    }
                }
                else
                {

                    // Chooses the circle data row: stage 1 uses the turn itself, stages 2..4 use
                    // stage + 5 (stage 3 gives row 8), and stage 5 on picks randomly from 3..9
                    // while skipping 5.
                    if (_Stage >= 2 && _Stage < 5)
                    {
                        turnx = _Stage + 5;
                    }
                    else if (_Stage >= 5)
                    {
                        do
                        {
                            turnx = UnityEngine.Random.Range(3, 10);
                        } while (turnx == 5);
                    }

                    else
                    {
                        turnx = turn;
                    }

                    node = Func.instance.NodeCircleData(turnx);
                    _curentAnimationCurve = _TurnNormal[node["Type"].AsInt - 1]._animationCurve;
                    _CurrentAngleTo = _TurnNormal[node["Type"].AsInt - 1].AngleTo;
                    _currentTimeTween = _TurnNormal[node["Type"].AsInt - 1].Duration;
                    _CurrentStyle = _TurnNormal[node["Type"].AsInt - 1].Style;

                    // "Heath" is a "min-max" string, and the +1 makes the max inclusive: "4-6"
                    // gives 4, 5 or 6.
                    Heath = UnityEngine.Random.Range(int.Parse(node["Heath"].Value.Split('-')[0]), int.Parse(node["Heath"].Value.Split('-')[1]) + 1);
                    int t;
                    if (_Stage < 5)
                    {
                        // Here the max is exclusive, so "1-3" gives 1 or 2 pre-stuck knives.
                        t = UnityEngine.Random.Range(int.Parse(node["NumKnife"].Value.Split('-')[0]), int.Parse(node["NumKnife"].Value.Split('-')[1])); //++ so knife(co the thay doit)
                    }
                    else
                    {
                        t = UnityEngine.Random.Range(2, 5);
                    }

                    // A count of 0 leaves angleKnife empty, so the circle starts without stuck
                    // knives.
                    if (t != 0)
                    {
                        angleKnife = Func.instance.AllAngleKnife(t);
                    }



                    // 30% chance of apples. d is the target count 0..3, and angles already taken
                    // by knives or apples are redrawn until the list reaches d. With d = 0 the
                    // loop runs once and adds nothing.
                    float ba = UnityEngine.Random.Range(0f, 100f);
                    if (ba < 30)
                    {
                        int d = UnityEngine.Random.Range(0, 4);
                        do
                        {
                            int e = UnityEngine.Random.Range(0, _AngleApple.Count);
                            if (!angleKnife.Contains(_AngleApple[e]) && !angleApple.Contains(_AngleApple[e]) && d != 0)
                            {

                                angleApple.Add(_AngleApple[e]);
                            }
                        } while (d != angleApple.Count && d != 0);
                    }

                    // Non-boss circles in Normal mode always use a wood prefab.
                    circle = _AllCirCleWoodPrefabs[UnityEngine.Random.Range(0, _AllCirCleWoodPrefabs.Count)].Spawn(ObjectPool._instance.transform, vector);
                }

                // Stages 4..9 get 3 extra seconds of tween duration.
                if (_Stage >= 4 && _Stage <= 9)
                {
                    _currentTimeTween += 3;
                }

                // Later stages shorten durations above 5: by 0.5 at stages 21..29, 1 at 31..39 and
                // 1.5 above 40. Stages 20, 30 and 40 match no branch. For example, 6 at stage 35
                // becomes 5.
                if (_Stage > 20 && _Stage < 30)
                {
                    if (_currentTimeTween > 5)
                    {
                        _currentTimeTween -= 0.5f;
                    }

                }
                else if (_Stage > 30 && _Stage < 40)
                {
                    if (_currentTimeTween > 5)
                    {
                        _currentTimeTween -= 1;
                    }

                }
                else if (_Stage > 40)
                {
                    if (_currentTimeTween > 5)
                    {
                        _currentTimeTween -= 1.5f;
                    }

                }
                break;

            case Mode.Challenges:

                // Default health 5..7, which the boss data overrides.
                Heath = UnityEngine.Random.Range(5, 8);
                int x = 0;
                if (turn % 5 == 0)
                {
                    int a = UnityEngine.Random.Range(1, 11);
                    node = Func.instance.NodeBossCircleData(a);
                    _curentAnimationCurve = _TurnBoss[node["Type"].AsInt - 1]._animationCurve;

                    _CurrentAngleTo = _TurnBoss[node["Type"].AsInt - 1].AngleTo;
                    _currentTimeTween = _TurnBoss[node["Type"].AsInt - 1].Duration;
                    _CurrentStyle = _TurnBoss[node["Type"].AsInt - 1].Style;

                    Heath = node["Heath"].AsInt;
                    angleKnife = Func.instance.ConvertStringToInt(node["AngleKnife"].Value);
                    angleApple = Func.instance.ConvertStringToInt(node["AngleApple"].Value);
                }
                else
                {
                    // The first three turns of a level draw only from the first four normal
                    // profiles.
                    if (turn <= 3)
                    {
                        x = UnityEngine.Random.Range(0, 4);
                    }
                    else
                    {
                        x = UnityEngine.Random.Range(0, _TurnNormal.Count);
                    }
                    _curentAnimationCurve = _TurnNormal[x]._animationCurve;
                    _CurrentAngleTo = _TurnNormal[x].AngleTo;
                    _currentTimeTween = _TurnNormal[x].Duration;
                    _CurrentStyle = _TurnNormal[x].Style;

                    int t = UnityEngine.Random.Range(2, 5); //++ so knife(co the thay doit)
                    if (t != 0)
                    {
                        angleKnife = Func.instance.AllAngleKnife(t);
                    }



                    float ba = UnityEngine.Random.Range(0f, 100f);
                    if (ba < 30)
                    {
                        int d = UnityEngine.Random.Range(0, 4);
                        do
                        {
                            int e = UnityEngine.Random.Range(0, _AngleApple.Count);
                            if (!angleKnife.Contains(_AngleApple[e]) && !angleApple.Contains(_AngleApple[e]) && d != 0)
                            {

                                angleApple.Add(_AngleApple[e]);
                            }
                        } while (d != angleApple.Count && d != 0);
                    }
                }
                // b is 0..99, so values 0..30 (31 of 100) give a wood circle and the rest a
                // regular one.
                int b = UnityEngine.Random.Range(0, 100);
                if (b <= 30)
                {
                    circle = _AllCirCleWoodPrefabs[UnityEngine.Random.Range(0, _AllCirCleWoodPrefabs.Count)].Spawn(ObjectPool._instance.transform, vector);
                }
                else
                {
                    circle = _AllCirClePrefabs[UnityEngine.Random.Range(0, _AllCirClePrefabs.Count)].Spawn(ObjectPool._instance.transform, vector);
                }

                // Every Challenges circle gets 2 extra seconds of duration.
                _currentTimeTween += 2;
                break;
            default:
                break;
        }
        circle.transform.localScale = new Vector3(300, 300, 300);


        // Tests the field _Turn, not the parameter turn. SetStage keeps _Turn within 1..5, so
        // outside bonus play this eases every circle through stage 3 whose curve is not profile 0.
        // Successive eased circles get durations 2.8, 2.6, 2.4, 2.2, 2.0, then 2.0 from then on,
        // with a full 360-degree turn.
        if (_Turn <= 5 && _curentAnimationCurve != _TurnNormal[0]._animationCurve && _Stage <= 3 && !_IsBonus)
        {
            _curentAnimationCurve = _TurnNormal[0]._animationCurve;
            DurationFirstStages -= 0.2f;
            _currentTimeTween = DurationFirstStages;
            if (_currentTimeTween < 2)
            {
                _currentTimeTween = 2;
            }
            _CurrentAngleTo = 360;
        }


        // _KnifePrefabs goes to the circle as the template for its pre-stuck knives, and
        // CoinPrefabs is passed along with the apple angles.
        circle.SpawnCircle(Heath, _curentAnimationCurve, _currentTimeTween, layer, _CurrentAngleTo, angleKnife, _KnifePrefabs, angleApple, CoinPrefabs, _CurrentStyle);
        return circle;
    }

    #endregion

    private void Update()
    {


        // A left click fires the current knife at speed 75 once. Further clicks are ignored until
        // a new knife is created.
        if (Input.GetMouseButtonDown(0) && !_isHaveKnife)
        {
            _isHaveKnife = true;
            if (HeathBar == 1)
            {
                _KnifeCurrent.Shot(75);
            }
            else
            {
                _KnifeCurrent.Shot(75);
            }
        }

    }
    protected IEnumerator _Test()
    {

        yield return new WaitForSeconds(0.2f);
    }

    #region Slow

    [SerializeField]
    public CameraFl _cameraFl;
    [SerializeField]
    private TweenScale _tweenScaleAllMap;

    public GameObject Coc;
    bool _AnimSlow = false;
    private bool _isInstantiateBonus;
    [HideInInspector]
    public int _LoopBonus;

    /// <summary>
    /// Acts only while _AnimSlow is true, and clears it so it runs once. It slows time to 0.2,
    /// fires the knife at 50, makes the camera follow the knife, and grows the map from a fifth of
    /// its size to full over 2 seconds.
    /// </summary>
    public void ShotSlowWhenEndTween()
    {
        if (_AnimSlow)
        {
            _AnimSlow = false;
            Time.timeScale = 0.2f;
            _KnifeCurrent.Shot(50.0f);
            _cameraFl._Target = _KnifeCurrent.transform;
            _KnifeCurrent._AnimSlow(Vector3.one * 10, Vector3.one, new Vector3(10, 360, 0), Vector3.zero, new Vector3(0, 0, -2.19f), Vector3.zero, 0.75f);
            _tweenScaleAllMap.from = Vector3.one / 5;
            _tweenScaleAllMap.to = Vector3.one;
            _tweenScaleAllMap.duration = 2;
            _tweenScaleAllMap.ResetToBeginning();
            _tweenScaleAllMap.enabled = true;
            Coc.SetActive(false);
            StartCoroutine(_Test());
        }
    }

    /// <summary>
    /// Progress grows by 0.02/duration per frame, so the zoom takes duration/0.02 frames whatever
    /// the frame time. For example, duration 1 takes 50 frames.
    /// </summary>
    private IEnumerator LerpAtoB(float a, float b, float duration)
    {
        float i = 0;
        float rate = 1 / duration;
        while (i < 1)
        {
            i += 0.02f * rate;
            Camera.main.orthographicSize = Mathf.Lerp(a, b, i);
            yield return null;
        }
    }

    #endregion


    #region Cam

    /// <summary>
    /// Only the first call sets the camera target; later calls are ignored until MoveCamBack clears
    /// the flag.
    /// </summary>
    public void MoveCamTo(Transform knife)
    {
        if (!_isMovingCam)
        {
            _isMovingCam = true;
            _cameraFl._Target = knife;
        }
    }
    /// <summary>
    /// Releases the camera and then starts the boss-defeated sequence.
    /// </summary>
    public void MoveCamBack()
    {
        _cameraFl._Target = null;

        _isMovingCam = false;
        _BossDefeated();
    }

    #endregion

    #region Next turn

    private bool _isMovingCam = false;


    /// <summary>
    /// Shifts the column after the delay. Circle i moves to y = 1 - (i-1)*5, so index 1 goes to 1
    /// and index 2 to -4, each taking the place of the one above. Index 0, the cleared circle, is
    /// skipped and then dropped from the list.
    /// </summary>
    private IEnumerator _DelayNextTurn(float time)
    {
        yield return new WaitForSeconds(time);

        layer++;
        if (layer > 13)
        {
            layer = 9;
        }
        for (int i = 0; i < AllCircles.Count; i++)
        {
            if (i == 0)
            {
                continue;
            }

            AllCircles[i].MoveTween(new Vector3(0, 1 - (i - 1) * 5));
            // Only the new top circle gets SetEndTween.
            if (i == 1)
            {
                AllCircles[i].SetEndTween();
            }
        }

        AllCircles.Remove(AllCircles[0]);
        _CircleCurrent = AllCircles[0];
        _LightEffect.cullingMask = LayerMask.GetMask(LayerMask.LayerToName(_CircleCurrent.transform.GetChild(0).gameObject.layer));
        // Bonus play advances neither stage nor turn and spawns no replacement, so the column
        // shrinks.
        if (!_IsBonus)
        {
            SetStage();
        }


        // The new circle goes 5 units below the current last one and uses _Turn as already
        // advanced by SetStage.
        Vector3 vectorBornCircle = new Vector3(AllCircles[AllCircles.Count - 1].transform.position.x, AllCircles[AllCircles.Count - 1].transform.position.y - 5);
        if (!_IsBonus)
        {
            var b = InstantiateCircle(vectorBornCircle, _Turn);
            AllCircles.Add(b);
        }
        switch (ModeGame)
        {
            case Mode.Normal:
                if (!_IsBonus)
                {
                    // In Normal mode a boss turn shows the circle's NameBoss in red and plays the
                    // boss intro. Other turns show the stage number.
                    if (_Turn < 5)
                    {
                        _TxtStage.text = "Stage " + _Stage.ToString();
                        _TxtStage.color = Color.white;
                    }
                    else
                    {
                        _TxtStage.text = _CircleCurrent.NameBoss;
                        _TxtStage.color = Color.red;
                        EffectBossFight();
                    }
                }
                break;
            case Mode.Challenges:
                if (_Turn >= 5 && !_IsBonus)
                {
                    EffectBossFight();
                }
                break;
            default:
                break;
        }


        // Refreshes both knife bars with the new target's health.
        HeathBar = _CircleCurrent.Health;
        SetHeathKnifeBar(HeathBar);
        SetHeathDFBar(HeathBar);
    }

    /// <summary>
    /// When _Stage is a multiple of 5, the cleared circle was a boss, so the defeat sequence runs
    /// and the turn advances later from ContinueBossDF or XCoinWatchVideo. Otherwise the next turn
    /// starts at once.
    /// </summary>
    public void NextTurn()
    {
        if (_Stage % 5 == 0)
        {
            _BossDefeated();
        }
        if (_Stage % 5 != 0)
        {
            StartCoroutine(_DelayNextTurn(0));
        }
    }

    #endregion

    #region Set UI

    [Space(30)]
    [Header("Anim StartGame")]
    [SerializeField]
    private List<GameObject> ALltweenWhenStart;
    [Header("Knife Bar")]
    [SerializeField]
    private UIGrid _GridParent;
    [Header("Knife Bar")]
    [SerializeField]
    private UIGrid _GridParentDF;


    /// <summary>
    /// Passing 0 resets the score; any other value is added. For example, SetScore(0) followed by
    /// SetScore(3) shows 3.
    /// </summary>
    public void SetScore(int score)
    {
        if (score == 0)
        {
            Score = 0;
        }
        Score += score;
        _TxtScore.text = Score.ToString();
    }

    /// <summary>
    /// Advances _Stage, then updates the dots for the turn being left. When leaving turns 1..3, dot
    /// _Turn is marked done. When leaving turns 4 and 5, dot 4 turns red, slides from x 120 to 50
    /// and the other dots hide. After _Turn passes 5 it wraps to 1, Challenges mode moves up a
    /// level, and the dots are restored with dot 4 sliding back.
    /// </summary>
    private void SetStage()
    {
        _Stage++;
        if (ModeGame == Mode.Normal)
        {
            _TxtStage.text = "Stage " + _Stage;
        }
        if (_Turn < 4)
        {
            _AllDots[_Turn].GetComponent<UISprite>().spriteName = "DotDone";
            var a = _AllDots[_Turn].GetComponent<TweenScale>();
            a.ResetToBeginning();
            a.enabled = true;
        }
        else
        {
            _AllDots[4].GetComponent<UISprite>().color = Color.red;
            var a = _AllDots[4].GetComponent<TweenScale>();
            a.ResetToBeginning();
            a.enabled = true;
            var b = _AllDots[4].GetComponent<TweenPosition>();
            b.from = new Vector3(120, 0);
            b.to = new Vector3(50, 0);
            b.ResetToBeginning();
            b.enabled = true;
            foreach (var c in _AllDots)
            {
                if (_AllDots.IndexOf(c) != 4)
                {
                    c.SetActive(false);
                }
            }
        }
        _Turn++;
        if (_Turn > 5)
        {
            _Turn = 1;
            if (ModeGame == Mode.Challenges)
            {
                Func.instance.LevelCurrentModeChallenges++;
                _TxtStage.text = "Level " + Func.instance.LevelCurrentModeChallenges;
            }
            foreach (var d in _AllDots)
            {
                if (_AllDots.IndexOf(d) != 0 && _AllDots.IndexOf(d) != 4)
                {
                    d.GetComponent<UISprite>().spriteName = "Dot";
                }
                else if (_AllDots.IndexOf(d) == 4)
                {
                    d.GetComponent<UISprite>().color = Color.white;
                }
                d.SetActive(true);
            }
            _TxtStage.color = Color.white;
            var a = _AllDots[4].GetComponent<TweenPosition>();
            a.from = new Vector3(50, 0);
            a.to = new Vector3(120, 0);
            a.ResetToBeginning();
            a.enabled = true;
        }
    }

    /// <summary>
    /// Returns every circle to its reset state, clears the list and restores all counters and
    /// flags. _IsContinue is set to true, which allows one continue offer per session.
    /// </summary>
    public void ResetGame()
    {
        SetScore(0);
        _Turn = 1;
        _Stage = 1;
        _IsBonus = false;
        _ComeToBoss = false;
        switch (ModeGame)
        {
            case Mode.Normal:
                _TxtStage.text = "Stage  " + _Stage;
                break;
            case Mode.Challenges:
                _TxtStage.text = "Level " + Func.instance.LevelCurrentModeChallenges;
                break;

        }
        ResetDot();
        _isInstantiateBonus = false;
        _IsContinue = true;

        layer = 9;
        foreach (var c in AllCircles)
        {
            c.ResetCircle();
        }
        _CircleCurrent = null;
        AllCircles.Clear();
        // Places both knife bars on the side chosen by Func.instance.LeftHand, where -1 puts them
        // at the left position.
        if (Func.instance.LeftHand == -1)
        {
            _GridParent.transform.localPosition = _GridParentDF.transform.localPosition = new Vector2(51.00006f, -122f);
        }
        else
        {
            _GridParent.transform.localPosition = _GridParentDF.transform.localPosition = new Vector2(674f, -238f);
        }

        DurationFirstStages = 3;// set thời gian cho 3-5turn đầu của ngẫu nhiên
        PlayTween(ALltweenWhenStart);
    }

    /// <summary>
    /// Dots other than 0 and 4 go back to the "Dot" sprite, dot 4 turns white, and all dots show.
    /// Dot 4 is placed at x 120 directly instead of tweened.
    /// </summary>
    private void ResetDot()
    {

        foreach (var a in _AllDots)
        {
            if (_AllDots.IndexOf(a) != 0 && _AllDots.IndexOf(a) != 4)
            {
                a.GetComponent<UISprite>().spriteName = "Dot";

            }
        }
        foreach (var d in _AllDots)
        {
            if (_AllDots.IndexOf(d) != 0 && _AllDots.IndexOf(d) != 4)
            {
                d.GetComponent<UISprite>().spriteName = "Dot";
            }
            else if (_AllDots.IndexOf(d) == 4)
            {
                d.GetComponent<UISprite>().color = Color.white;
            }
            d.SetActive(true);
        }
        var e = _AllDots[4].GetComponent<TweenPosition>();
        e.transform.localPosition = new Vector3(120, 0);

        _TxtStage.color = Color.white;
    }

    /// <summary>
    /// On the first call, while the lists are empty, it gathers the UISprite children of both grids
    /// and skips children without one. Every call then applies the sprite, its native size and a
    /// 0.25 scale to all entries.
    /// </summary>
    public void SetSpriteKnifeBar(string nameSprite)
    {
        if (_AllKnifeBar.Count == 0)
        {
            for (int i = 0; i < _GridParent.transform.childCount; i++)
            {
                var childs = _GridParent.transform.GetChild(i).GetComponent<UISprite>();
                if (childs != null)
                {
                    _AllKnifeBar.Add(childs);
                }
            }
            for (int i = 0; i < _GridParentDF.transform.childCount; i++)
            {
                var childs = _GridParentDF.transform.GetChild(i).GetComponent<UISprite>();
                if (childs != null)
                {
                    _AllKnifeBarDF.Add(childs);
                }
            }
        }



        foreach (var a in _AllKnifeBar)
        {
            a.spriteName = nameSprite;
            a.MakePixelPerfect();
            a.transform.localScale = new Vector3(0.25f, 0.25f);
        }

        foreach (var a in _AllKnifeBarDF)
        {
            a.spriteName = nameSprite;
            a.MakePixelPerfect();
            a.transform.localScale = new Vector3(0.25f, 0.25f);
        }
    }
    /// <summary>
    /// Hides the whole bar, then shows the last Heath entries counting back from the end. For
    /// example, with 8 sprites and Heath 3, indices 7, 6 and 5 show.
    /// </summary>
    private void SetHeathKnifeBar(int Heath)
    {
        foreach (var a in _AllKnifeBar)
        {
            a.gameObject.SetActive(false);

        }

        for (int i = _AllKnifeBar.Count - 1; i > _AllKnifeBar.Count - Heath - 1; i--)
        {
            _AllKnifeBar[i].gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Same as SetHeathKnifeBar, but the loop bounds come from _AllKnifeBar, so both grids must
    /// hold the same number of sprites.
    /// </summary>
    private void SetHeathDFBar(int heath)
    {
        foreach (var a in _AllKnifeBarDF)
        {
            a.gameObject.SetActive(false);

        }

        for (int i = _AllKnifeBar.Count - 1; i > _AllKnifeBar.Count - heath - 1; i--)
        {
            _AllKnifeBarDF[i].gameObject.SetActive(true);
        }

    }
    #endregion

    /// <summary>
    /// Lowers only the main bar. The DF bar keeps showing the circle's full count behind it.
    /// </summary>
    public void SetHeathBar()
    {
        HeathBar--;
        SetHeathKnifeBar(HeathBar);
    }

    #region Tween Boss

    [SerializeField]
    private List<TweenPosition> tweenPositionsTxt;

    [SerializeField]
    private List<TweenPosition> LeftRighttweenPositions;
    [SerializeField]
    private List<TweenRotation> LeftRighttweenRotation;
    [SerializeField]
    private List<TweenScale> LeftRighttweenScale;

    [SerializeField]
    private TweenPosition _tweenPositionKnifeDefeated;
    [SerializeField]
    private TweenLetters _tweenLettersKnifeDefeated;

    /// <summary>
    /// Slides the banner in, swaps it out after 1.2 s, and opens the reward panel after 2.5 s.
    /// Invoke finds _ActivePnlBossDF by name, so renaming that method would silently stop the
    /// panel.
    /// </summary>
    private void _BossDefeated()
    {
        _ComeToBoss = false;
        if (Func.instance.Sound == 1)
        {
            _audioSource.PlayOneShot(_SoundBossDf);
        }
        _tweenPositionKnifeDefeated.gameObject.SetActive(true);
        _tweenPositionKnifeDefeated.from = new Vector3(-469, 1049);
        _tweenPositionKnifeDefeated.to = new Vector3(-73, 362);
        _tweenPositionKnifeDefeated.ResetToBeginning();
        _tweenPositionKnifeDefeated.enabled = true;
        _tweenLettersKnifeDefeated.gameObject.SetActive(true);
        _tweenLettersKnifeDefeated.ResetToBeginning();
        _tweenLettersKnifeDefeated.enabled = true;
        StartCoroutine(enableBossDefeated());
        Invoke("_ActivePnlBossDF", 2.5f);

    }

    IEnumerator enableBossDefeated()
    {
        yield return new WaitForSeconds(1.2f);
        _tweenLettersKnifeDefeated.gameObject.SetActive(false);
        _tweenPositionKnifeDefeated.to = new Vector3(544, -707);
        _tweenPositionKnifeDefeated.from = new Vector3(-73, 362);
        _tweenPositionKnifeDefeated.ResetToBeginning();
        _tweenPositionKnifeDefeated.enabled = true;

    }

    /// <summary>
    /// Sets _ComeToBoss and plays the boss intro. Entry 0 enters from the right (x 599) and entry 1
    /// from the left (-599). The rotation and scale lists are indexed by the same i, so they need
    /// at least as many entries as the position list.
    /// </summary>
    private void EffectBossFight()
    {
        _ComeToBoss = true;
        if (Func.instance.Sound == 1)
        {
            _audioSource.PlayOneShot(_SoundBossFi);
        }
        foreach (var a in tweenPositionsTxt)
        {
            a.gameObject.SetActive(true);
            a.ResetToBeginning();
            a.enabled = true;
        }

        for (int i = 0; i < LeftRighttweenPositions.Count; i++)
        {
            if (i == 0)
            {
                LeftRighttweenPositions[i].from = new Vector3(599, 310f);
                LeftRighttweenPositions[i].to = new Vector3(-7.900097f, 93.9f);
            }
            else if (i == 1)
            {
                LeftRighttweenPositions[i].from = new Vector3(-599f, 310f);
                LeftRighttweenPositions[i].to = new Vector3(9f, 82.00001f);
            }
            LeftRighttweenPositions[i].gameObject.SetActive(true);
            LeftRighttweenPositions[i].ResetToBeginning();
            LeftRighttweenRotation[i].ResetToBeginning();
            LeftRighttweenScale[i].ResetToBeginning();


            LeftRighttweenPositions[i].enabled = LeftRighttweenRotation[i].enabled = LeftRighttweenScale[i].enabled = true;
        }
        // Everything the intro shows is hidden again after 2.5 s.
        StartCoroutine(_UnEnable());
    }

    private IEnumerator _UnEnable()
    {
        yield return new WaitForSeconds(2.5f);
        foreach (var a in tweenPositionsTxt)
        {
            a.gameObject.SetActive(false);
        }

        for (int i = 0; i < LeftRighttweenPositions.Count; i++)
        {
            LeftRighttweenPositions[i].gameObject.SetActive(false);
        }
    }
    #endregion

    #region Lose
    [Space(20)]
    [Header("Lose")]
    private bool _IsContinue = true;
    /// <summary>
    /// The first loss in a session starts the continue countdown. Later losses go straight to the
    /// end panel after 0.5 s.
    /// </summary>
    public void Lose()
    {

        if (_IsContinue)
        {
            _IsContinue = false;
            _CoroTimeCoutDown = StartCoroutine(_TimeCountDown());
        }
        else
        {
            Invoke("ShowPnlEndGame", 0.5f);
        }
    }

    #region Time Count down

    [SerializeField]
    private GameObject _PnlContinue;
    [SerializeField]
    private GameObject _PnlEndGame;

    [SerializeField]
    private UI2DSprite _CircleCountDown;
    [SerializeField]
    private UILabel _BtnNoThank;
    [SerializeField]
    private UILabel _TxtScoreNow;
    private Coroutine _CoroTimeCoutDown;

    /// <summary>
    /// Runs 13 seconds in 0.5 s ticks, 26 ticks with fill dropping 1/26 each. The time values are
    /// exact in binary, so time == 11 is hit and the decline button appears after 2 s. Whole
    /// seconds play the tick clip and half seconds the tok clip.
    /// </summary>
    private IEnumerator _TimeCountDown()
    {
        float time = 13;
        yield return new WaitForSeconds(0.5f);

        _PnlContinue.SetActive(true);

        _BtnNoThank.gameObject.SetActive(false);
        float angle = 30;
        _KnifeContinue.transform.localEulerAngles = new Vector3(0, 0, angle);

        float per = 1f / (time * 2);

        _CircleCountDown.fillAmount = 1;
        _TxtScoreNow.text = "[b]" + Score;
        while (time > 0)
        {

            yield return new WaitForSeconds(0.5f);
            time -= 0.5f;
            if (time == 11)
            {
                _BtnNoThank.gameObject.SetActive(true);
            }
            if (Func.instance.Sound == 1)
            {
                if (time % 1 == 0)
                {
                    _audioSource.PlayOneShot(_SoundTik);
                }
                else
                {
                    _audioSource.PlayOneShot(_SoundTok);
                }

            }



            _CircleCountDown.fillAmount -= per;
            // The needle angle is 398 + 360*fill. After the first tick, fill is 25/26, which gives
            // about 744.2, or 24.2 degrees, and at fill 0 it rests at 38.
            angle = 360 + 360 * _CircleCountDown.fillAmount + 38;
            _KnifeContinue.transform.localEulerAngles = new Vector3(0, 0, angle);
        }


        ShowPnlEndGame();

    }
    #endregion
    [SerializeField]
    private List<GameObject> _ListTweenWhenLose;
    [SerializeField]
    private AudioSource _audioSource;
    [SerializeField]
    private AudioClip _SoundTik;
    [SerializeField]
    private AudioClip _SoundTok;
    [SerializeField]
    private AudioClip _SoundBossFi;
    [SerializeField]
    private AudioClip _SoundBossDf;

    [SerializeField]
    private UISprite _KnifeContinue;
    [SerializeField]
    private Light _LightEffect;
    /// <summary>
    /// Counts end screens. The rate prompt opens on the fifth while Func.instance.Rate is -1, and
    /// the count restarts. MainMenu then receives the stage and score.
    /// </summary>
    private void ShowPnlEndGame()
    {
        _CountShowRate++;
        if (_CountShowRate >= 5 && Func.instance.Rate == -1)
        {
            _PnRateUs.SetActive(true);
            _CountShowRate = 0;
        }
        _PnlEndGame.SetActive(true);
        _PnlContinue.SetActive(false);
        PlayTween(_ListTweenWhenLose);
        MainMenu._instance.SetEndGame(_Stage, Score);
        MainMenu._instance.CheckIfEnoughMoneyToBuyKnife();
    }

    /// <summary>
    /// Expects the countdown coroutine from Lose to have been started.
    /// </summary>
    public void NoThank()
    {
        StopCoroutine(_CoroTimeCoutDown);
        ShowPnlEndGame();
        MainMenu._instance._PlaySoundButton();
    }

    /// <summary>
    /// The listener runs when BridgeController invokes the event: it adds back one knife, hides the
    /// continue panel and spawns a knife. The countdown stops only if ShowRewardedAd returns true;
    /// otherwise it keeps running toward the end panel.
    /// </summary>
    public void WacthVideoToContinue()
    {

        UnityEvent adCloseEvent = new UnityEvent();
        adCloseEvent.AddListener(delegate
        {
            HeathBar++;
            SetHeathKnifeBar(HeathBar);
            _PnlContinue.SetActive(false);
            InstantiateKnife();
            if (_KnifeCurrent == null)
            {
                InstantiateKnife();
            }
        });
        if (BridgeController.instance.ShowRewardedAd(adCloseEvent))
        {
            StopCoroutine(_CoroTimeCoutDown);
        }
        MainMenu._instance._PlaySoundButton();
    }

    public void HitEffect()
    {
        _LightEffect.gameObject.SetActive(true);
        Invoke("HideLightEffect", 0.2f);
    }

    private void HideLightEffect()
    {
        _LightEffect.gameObject.SetActive(false);
    }
    #endregion

    #region TakeKnife

    /// <summary>
    /// In bonus play the whole remaining health is dealt at once, no knife sticks, and the circle
    /// leaves AllCircles. Otherwise the damage is 1. The score grows by the damage, so a bonus
    /// circle with health 7 adds 7.
    /// </summary>
    public void TakeKnife(Knife knife, Vector3 pos, Circle circle)
    {
        int a = 0;
        if (_IsBonus)
        {
            a = circle.Health;
            circle.TakeKnife(null, pos, a);
            AllCircles.Remove(circle);
        }
        else
        {
            a = 1;
            circle.TakeKnife(knife, pos, a);
        }

        SetScore(a);
    }



    /// <summary>
    /// Moves the current knife under the pool root before firing it at speed 30, and returns it to
    /// the caller.
    /// </summary>
    public Knife ShotKnifeBonus()
    {
        _KnifeCurrent.transform.SetParent(ObjectPool._instance.transform);
        _KnifeCurrent.Shot(30);
        return _KnifeCurrent;
    }
    #endregion

    #region Bonus

    [Space(30)]
    [Header("UI Boss DF")]
    [SerializeField]
    private GameObject _PnlBossDF;
    [SerializeField]
    private UILabel _TxtCoinUGet;
    [SerializeField]
    private UILabel _TxtXCoin;
    [SerializeField]
    private GameObject BtnXCoin;
    private int _CoinUCanGet;
    private int _XCoin;




    [SerializeField]
    private List<GameObject> _AllTweenBossDF;

    [Space(30)]
    [Header("Sound")]
    [SerializeField]
    private AudioSource _audioSource2;
    [SerializeField]
    private List<AudioClip> _SoundKhen;
    [SerializeField]
    private List<AudioClip> _SoundChe;
    public bool _IsBonus;
    public int CountCircle = 0;
    private int _CountCombo;
    private Coroutine _CoroCombo;
    public bool _ComeToBoss = false;
    /// <summary>
    /// Credits 5..8 coins at once and rolls a multiplier of 2..4. The button label shows the
    /// product: 6 coins times 3 shows "+18".
    /// </summary>
    private void _ActivePnlBossDF()
    {
        _PnlBossDF.SetActive(true);
        PlayTween(_AllTweenBossDF);
        _CoinUCanGet = UnityEngine.Random.Range(5, 9);
        _TxtCoinUGet.text = "You got " + _CoinUCanGet;
        MainMenu._instance.SetCoin(_CoinUCanGet);
        _XCoin = UnityEngine.Random.Range(2, 5);
        _TxtXCoin.text = "+" + _XCoin * _CoinUCanGet;
        BtnXCoin.SetActive(true);
    }

    /// <summary>
    /// The listener adds coins*multiplier on top of the base already credited, so 6 and 3 give 6 +
    /// 18 = 24 in total. It then closes the panel, moves the camera back and advances the turn.
    /// </summary>
    public void XCoinWatchVideo()
    {

        UnityEvent adCloseEvent = new UnityEvent();
        adCloseEvent.AddListener(delegate
        {
            BtnXCoin.SetActive(false);
            MainMenu._instance.SetCoin(_CoinUCanGet * _XCoin);
            _TxtCoinUGet.text = "You got " + _CoinUCanGet * _XCoin;
            _PnlBossDF.SetActive(false);
            _cameraFl.SetPosiTween(_cameraFl.transform.position, new Vector3(0, 15.8f, -21.07f));
            StartCoroutine(_DelayNextTurn(0));
            _isInstantiateBonus = false;
        });
        BridgeController.instance.ShowRewardedAd(adCloseEvent);
    }

    /// <summary>
    /// Shows an interstitial, then resumes like the reward path without extra coins, moving the
    /// camera to (0, 15.8, -21.07) and advancing the turn.
    /// </summary>
    public void ContinueBossDF()
    {
        BridgeController.instance.ShowIntersitialAd();

        _PnlBossDF.SetActive(false);

        StartCoroutine(_DelayNextTurn(0));
        _isInstantiateBonus = false;
        _cameraFl.SetPosiTween(_cameraFl.transform.position, new Vector3(0, 15.8f, -21.07f));

    }

    /// <summary>
    /// Plays a random clip from the list on the second audio source, only when Func.instance.Sound
    /// is 1.
    /// </summary>
    public void PlaySoundKhen()
    {
        if (Func.instance.Sound == 1)
        {
            _audioSource2.PlayOneShot(_SoundKhen[UnityEngine.Random.Range(0, _SoundKhen.Count)]);
        }
    }
    public void PlaySoundChe()
    {
        if (Func.instance.Sound == 1)
        {
            _audioSource2.PlayOneShot(_SoundChe[UnityEngine.Random.Range(0, _SoundChe.Count)]);
        }
    }

    #endregion




    [Space(20)]
    [Header("Rate Us")]
    [SerializeField]
    GameObject _PnRateUs;
    [SerializeField]
    List<GameObject> uITweeners;
    /// <summary>
    /// End screens since the rate prompt last showed or was postponed.
    /// </summary>
    int _CountShowRate = 0;

    /// <summary>
    /// Closes the prompt, and the listener sets Rate to 1, which stops ShowPnlEndGame from offering
    /// it again.
    /// </summary>
    public void RateUs()
    {
        _PnRateUs.SetActive(false);
        UnityEvent adCloseEvent = new UnityEvent();
        adCloseEvent.AddListener(delegate
        {
            Func.instance.Rate = 1;
        });

        BridgeController.instance.RateGame(adCloseEvent);
        PlayTween(uITweeners);
    }

    /// <summary>
    /// Setting Rate to 1 stops the prompt for good.
    /// </summary>
    public void NoThanks()
    {
        Func.instance.Rate = 1;
        _PnRateUs.SetActive(false);
    }

    /// <summary>
    /// Restarting the count brings the prompt back after five more end screens.
    /// </summary>
    public void Later()
    {
        _PnRateUs.SetActive(false);
        _CountShowRate = 0;
    }

    /// <summary>
    /// Activates each object and restarts every UITweener on it from the beginning.
    /// </summary>
    void PlayTween(List<GameObject> ListTween)
    {
        foreach (var a in ListTween)
        {
            a.SetActive(true);
            var tweens = a.GetComponents<UITweener>();
            for (int i = 0; i < tweens.Length; i++)
            {
                tweens[i].ResetToBeginning();
                tweens[i].PlayForward();
            }
        }
    }
    public enum Mode
    {
        Normal,
        Challenges
    }
}
