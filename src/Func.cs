using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// Settings and progress kept in PlayerPrefs, and the level data of the circles and bosses.
/// </summary>
public class Func : MonoBehaviour
{
    public static Func instance;

    // The angles that knives and apples stand at on a circle, as GamePlayCTl._AngleApple
    private readonly int[] _AllAngle = { 0, 30, 60, 90, 120, 150, 180, 210, 240, 270, 300, 330 };
    // Radius of the ring that knives stand on, in the circle's own units
    private const float _RadiusKnife = 0.0065f;
    // Knife IDs that each pack (1..4) unlocks
    private readonly int[][] _KnifePack = { new[] { 8, 9 }, new[] { 10, 11 }, new[] { 12, 13 }, new[] { 14, 15 } };
    private JSONNode _LevelData;

    void Awake()
    {
        instance = this;
        StartCoroutine(LoadLevelData());
    }

    IEnumerator LoadLevelData()
    {
        WWW www = new WWW("file://" + Application.streamingAssetsPath + "/LevelData.json");
        yield return www;
        _LevelData = JSON.Parse(www.text);
    }

    public int Coin { get { return PlayerPrefs.GetInt("Coin", 0); } set { PlayerPrefs.SetInt("Coin", value); } }
    public int StageBest { get { return PlayerPrefs.GetInt("StageBest", 0); } set { PlayerPrefs.SetInt("StageBest", value); } }
    public int ScoreBest { get { return PlayerPrefs.GetInt("ScoreBest", 0); } set { PlayerPrefs.SetInt("ScoreBest", value); } }
    public int ScoreBestChallenges { get { return PlayerPrefs.GetInt("ScoreBestChallenges", 0); } set { PlayerPrefs.SetInt("ScoreBestChallenges", value); } }
    public int LevelCurrentModeChallenges { get { return PlayerPrefs.GetInt("LevelCurrentModeChallenges", 1); } set { PlayerPrefs.SetInt("LevelCurrentModeChallenges", value); } }
    // 1 on, -1 off
    public int Sound { get { return PlayerPrefs.GetInt("Sound", 1); } set { PlayerPrefs.SetInt("Sound", value); } }
    public int Vibration { get { return PlayerPrefs.GetInt("Vibration", 1); } set { PlayerPrefs.SetInt("Vibration", value); } }
    public int LeftHand { get { return PlayerPrefs.GetInt("LeftHand", 1); } set { PlayerPrefs.SetInt("LeftHand", value); } }
    // -1 until rated
    public int Rate { get { return PlayerPrefs.GetInt("Rate", -1); } set { PlayerPrefs.SetInt("Rate", value); } }
    public int RemoveAds1 { get { return PlayerPrefs.GetInt("RemoveAds1", 0); } set { PlayerPrefs.SetInt("RemoveAds1", value); } }
    public int RemoveAds2 { get { return PlayerPrefs.GetInt("RemoveAds2", 0); } set { PlayerPrefs.SetInt("RemoveAds2", value); } }
    // Day of the daily bonus, 0..4; -1 before the first, so that the first day pays the first bonus
    public int CountDaily { get { return PlayerPrefs.GetInt("CountDaily", -1); } set { PlayerPrefs.SetInt("CountDaily", value); } }
    // Day of the month of the last daily bonus
    public int DayLast { get { return PlayerPrefs.GetInt("DayLast", 0); } set { PlayerPrefs.SetInt("DayLast", value); } }
    public int CurrentWeapon { get { return PlayerPrefs.GetInt("CurrentWeapon", 0); } set { PlayerPrefs.SetInt("CurrentWeapon", value); } }

    // IDs of the unlocked knives; the first knife is unlocked from the start
    public List<int> Weapon { get { return ConvertStringToInt(PlayerPrefs.GetString("Weapon", "0")); } set { PlayerPrefs.SetString("Weapon", string.Join(",", value)); } }
    public List<int> Pack { get { return ConvertStringToInt(PlayerPrefs.GetString("Pack", "")); } set { PlayerPrefs.SetString("Pack", string.Join(",", value)); } }
    // Days of the daily bonus already claimed
    public List<int> DailyID { get { return ConvertStringToInt(PlayerPrefs.GetString("DailyID", "")); } set { PlayerPrefs.SetString("DailyID", string.Join(",", value)); } }

    /// <summary>
    /// "1,2,3" as a list; empty text as an empty list
    /// </summary>
    public List<int> ConvertStringToInt(string text)
    {
        if (string.IsNullOrEmpty(text))
            return new List<int>();
        return text.Split(',').Select(int.Parse).ToList();
    }

    /// <summary>
    /// Type, Heath "min-max" and NumKnife "min-max" of a normal circle, turn 1..9
    /// </summary>
    public JSONNode NodeCircleData(int turn)
    {
        return _LevelData["Circle"][turn.ToString()];
    }

    /// <summary>
    /// Type, Heath, AngleKnife and AngleApple of a boss circle, type 1..10
    /// </summary>
    public JSONNode NodeBossCircleData(int type)
    {
        return _LevelData["Boss"][type.ToString()];
    }

    /// <summary>
    /// Count different angles for the knives that stand on a circle
    /// </summary>
    public List<int> AllAngleKnife(int count)
    {
        List<int> angles = new List<int>(_AllAngle);
        List<int> result = new List<int>();
        for (int i = 0; i < count && angles.Count > 0; i++)
        {
            int index = Random.Range(0, angles.Count);
            result.Add(angles[index]);
            angles.RemoveAt(index);
        }
        return result;
    }

    /// <summary>
    /// Local position on the circle's ring at this angle
    /// </summary>
    public Vector3 GetPosiKnife(int angle)
    {
        return new Vector3(Mathf.Sin(angle * Mathf.Deg2Rad), 0, Mathf.Cos(angle * Mathf.Deg2Rad)) * _RadiusKnife;
    }

    public List<int> AllKnifePackShop(int pack)
    {
        return new List<int>(_KnifePack[pack - 1]);
    }
}
