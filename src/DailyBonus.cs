/*
 * Shows and grants a daily coin reward chosen by indexing Func.instance.CountDaily into a
 * five-entry table. For example, CountDaily 2 pays 75. Start marks claimed days up to today in
 * white with their first child shown, and blacks out later days. Click records today's index in
 * DailyID, pays through MainMenu and closes the panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyBonus : MonoBehaviour
{
    int[] CoinDaily=new int[]{25,50,75,100,150};
    [SerializeField] UILabel _TxtGetCoin;
    [SerializeField] List<UISprite> _SpriteDay;
    private void Start(){
        _TxtGetCoin.text=CoinDaily[Func.instance.CountDaily]+" Coins";
        for(int i=0;i<_SpriteDay.Count;i++)
        {
            if(i<=Func.instance.CountDaily)
            {
                if(Func.instance.DailyID.Contains(i))
                {
                    _SpriteDay[i].color=Color.white;
                    _SpriteDay[i].transform.GetChild(0).gameObject.SetActive(true);
                }
            }
            else
            {
                _SpriteDay[i].color=Color.black;
            }
        }
    }
    public void Click()
    {
        List<int> DailyID=Func.instance.DailyID;
        DailyID.Add(Func.instance.CountDaily);
        Func.instance.DailyID=DailyID;
        MainMenu._instance.SetCoin(CoinDaily[Func.instance.CountDaily]);
        MainMenu._instance._UnActiveDailyBonus();
    }
}
