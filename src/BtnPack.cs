using System.Collections.Generic;
using UnityEngine;
using LormeTix.Bridge;

public class BtnPack : MonoBehaviour
{
    public int ID;
    Collider _thisCollider;
    private void Start()
    {
        _thisCollider = GetComponent<Collider>();
        if (Func.instance.Pack.Contains(ID))
        {
            transform.GetChild(0).gameObject.SetActive(false);
            _thisCollider.enabled = false;
            gameObject.SetActive(false);
            return;
        }
    }
    public void Click()
    {
        UnityStringEvent unity = new UnityStringEvent();
        unity.AddListener(result => {
            Unlock();
        });
        string str = "default";
        switch (ID)
        {
            case 1:
                str ="knife_pack_1_099";
                break;
            case 2:
                str ="knife_pack_2_199";
                break;
            case 3:
                str ="knife_pack_3_299";
                break;
            case 4:
                str ="knife_pack_4_499";
                break;
        }
        BridgeController.instance.PurchaseProduct(str, unity);
    }
    void Unlock()
    {
        List<int> EventPack = Func.instance.AllKnifePackShop(ID);
        foreach (int id in EventPack)
        {
            ShopKnife._instance.UnlockWithID(id);
        }
        List<int> IDPack = Func.instance.Pack;
        IDPack.Add(ID);
        Func.instance.Pack = IDPack;
        transform.GetChild(0).gameObject.SetActive(false);
        _thisCollider.enabled = false;
        gameObject.SetActive(false);

    }
}
