using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The knife shop: one button per knife (the button's index is the knife's ID), the knife shown,
/// the selected knife, and buying a random knife for coins.
/// </summary>
public class ShopKnife : MonoBehaviour
{
    public static ShopKnife _instance;
    [SerializeField] private List<BtnKnifeInShop> _AllBtnKnife;
    [SerializeField] private UIScrollView _ScrollView;
    [SerializeField] private UISprite _SpriteKnifeInform;
    [SerializeField] private GamePlayCTl _GamePlayCTl;
    private BtnKnifeInShop _BtnSelect;
    private int _PriceKnife = 250;

    void Start()
    {
        _instance = this;
        List<int> knifeInPack = new List<int>();
        for (int pack = 1; pack <= 4; pack++)
        {
            knifeInPack.AddRange(Func.instance.AllKnifePackShop(pack));
        }
        for (int i = 0; i < _AllBtnKnife.Count; i++)
        {
            _AllBtnKnife[i]._IsVip = knifeInPack.Contains(i);
            _AllBtnKnife[i].SetData(i, this, "Knife" + i, _ScrollView);
        }
        _BtnSelect = _AllBtnKnife[Func.instance.CurrentWeapon];
        _BtnSelect.ShowSpriteSelect(true);
        _SpriteKnifeInform.spriteName = "Knife" + Func.instance.CurrentWeapon;
        _GamePlayCTl.SetSpriteKnifeBar(_SpriteKnifeInform.spriteName);
    }

    /// <summary>
    /// Shows the clicked knife; an unlocked knife becomes the selected one and fills the knife bar
    /// </summary>
    public void ShowInform(string nameSprite, int id, BtnKnifeInShop btn)
    {
        _SpriteKnifeInform.spriteName = nameSprite;
        if (!Func.instance.Weapon.Contains(id))
            return;
        if (_BtnSelect != btn)
            _BtnSelect.ShowSpriteSelect(false);
        _BtnSelect = btn;
        _GamePlayCTl.SetSpriteKnifeBar(nameSprite);
    }

    public void UnlockWithID(int id)
    {
        List<int> weapon = Func.instance.Weapon;
        weapon.Add(id);
        Func.instance.Weapon = weapon;
        _AllBtnKnife[id].SetUnlock();
    }

    /// <summary>
    /// Unlocks a random locked knife that no pack holds, for 250 coins
    /// </summary>
    public void BuyRandomKnife()
    {
        if (Func.instance.Coin < _PriceKnife)
            return;
        List<int> weapon = Func.instance.Weapon;
        List<int> locked = new List<int>();
        for (int i = 0; i < _AllBtnKnife.Count; i++)
        {
            if (!_AllBtnKnife[i]._IsVip && !weapon.Contains(i))
                locked.Add(i);
        }
        if (locked.Count == 0)
            return;
        UnlockWithID(locked[Random.Range(0, locked.Count)]);
        MainMenu._instance.SetCoin(-_PriceKnife);
        MainMenu._instance.CheckIfEnoughMoneyToBuyKnife();
    }
}
