/*
 * Checks Func's list and level-data helpers, the object pool and the knife shop's choice directly,
 * each after a fresh Start so that Func.instance and GamePlay exist.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The rules of the game's own classes that the features rest on.</summary>
public class RulesTests
{
    [Fact]
    public void Func_KeepsListsAsTextAndReadsTheLevelData()
    {
        new Play().Start();
        Func func = Func.instance;
        // An empty string gives an empty list; lists are read from comma-separated text.
        Assert.Empty(func.ConvertStringToInt(""));
        Assert.Equal(new[] { 3, 15 }, func.ConvertStringToInt("3,15"));
        Assert.Equal(new[] { 0 }, func.Weapon);
        var weapon = func.Weapon;
        weapon.Add(5);
        // Assigning the changed list back saves it as the text 0,5.
        func.Weapon = weapon;
        Assert.Equal("0,5", PlayerPrefs.GetString("Weapon"));

        Assert.Equal("0-1", func.NodeCircleData(1)["NumKnife"].Value);
        Assert.Equal(10, func.NodeBossCircleData(10)["Heath"].AsInt);
        // Four knife angles, all different, each one taken from the angles GamePlay keeps for
        // apples.
        var angles = func.AllAngleKnife(4);
        Assert.Equal(4, angles.Distinct().Count());
        Assert.All(angles, a => Assert.Contains(a, Field<List<int>>(GamePlay, "_AngleApple")));
        Assert.Equal(new[] { 14, 15 }, func.AllKnifePackShop(4));
        // Angle 90 gives a point 0.0065 along x and 0 along z, to four places.
        Vector3 ring = func.GetPosiKnife(90);
        Assert.Equal(0.0065f, ring.x, 4);
        Assert.Equal(0f, ring.z, 4);
    }

    [Fact]
    public void ObjectPool_HandsARecycledInstanceOutOnceAndOnlyForItsOwnPrefab()
    {
        new Play().Start();
        var knives = Field<List<Knife>>(GamePlay, "_AllKnifePreFabs");
        Transform pool = ObjectPool._instance.transform;
        Knife first = knives[1].Spawn(pool, Vector3.one);
        Assert.True(first.gameObject.activeSelf);
        Assert.Equal(Vector3.one, first.transform.localPosition);
        // A second Recycle of the same instance must not queue it twice: after one reuse the next
        // Spawn of that prefab makes a new instance, and knife 2's prefab never takes knife 1's
        // instance.
        first.gameObject.Recycle();
        first.gameObject.Recycle();
        Assert.False(first.gameObject.activeSelf);
        Assert.NotSame(first, knives[2].Spawn(pool));
        Knife again = knives[1].Spawn(pool);
        Assert.Same(first, again);
        Assert.True(again.gameObject.activeSelf);
        Assert.NotSame(first, knives[1].Spawn(pool));
    }

    [Fact]
    public void KnifeShop_SellsOnlyKnivesThatNoPackHoldsAndNothingOnceAllAreBought()
    {
        // With knives 0 to 6 owned and 5000 coins, the only knife left to buy is 7; a second buy
        // finds none and the coins stay at 5000 - 225 = 4775.
        var play = new Play().Saved(("Coin", 5000), ("Weapon", "0,1,2,3,4,5,6"));
        play.Start();
        play.Do("click BtnClaim Click", "click BtnShopKnife ShowShopKnife", "click BtnBuyKnife BuyRandomKnife");
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 7 }, Func.instance.Weapon);
        play.Do("click BtnBuyKnife BuyRandomKnife");
        Assert.Equal(8, Func.instance.Weapon.Count);
        Assert.Equal(4775, Func.instance.Coin);
    }
}
