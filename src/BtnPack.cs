/*
 * Drives a purchase button for a knife pack. Start hides and disables the button when
 * Func.instance.Pack already lists its ID. Click maps IDs 1 to 4 to a product string, leaving
 * "default" for any other ID, and hands BridgeController a listener. When that listener fires,
 * Unlock opens every knife of the pack in ShopKnife, records the pack and hides the button.
 */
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
        UnityStringEvent purchasedEvent = new UnityStringEvent();
        // The string passed to the event is ignored; any invocation unlocks the pack.
        purchasedEvent.AddListener(result => {
            Unlock();
        });
        string productId = "default";
        switch (ID)
        {
            case 1:
                productId ="knife_pack_1_099";
                break;
            case 2:
                productId ="knife_pack_2_199";
                break;
            case 3:
                productId ="knife_pack_3_299";
                break;
            case 4:
                productId ="knife_pack_4_499";
                break;
        }
        BridgeController.instance.PurchaseProduct(productId, purchasedEvent);
    }
    void Unlock()
    {
        List<int> knifeInPack = Func.instance.AllKnifePackShop(ID);
        foreach (int id in knifeInPack)
        {
            ShopKnife._instance.UnlockWithID(id);
        }
        // The extended list is assigned back through the Pack setter instead of only being changed
        // in place.
        List<int> IDPack = Func.instance.Pack;
        IDPack.Add(ID);
        Func.instance.Pack = IDPack;
        // Hides the child, disables the collider and deactivates the button, the same steps Start
        // takes for a pack that is already owned.
        transform.GetChild(0).gameObject.SetActive(false);
        _thisCollider.enabled = false;
        gameObject.SetActive(false);

    }
}
