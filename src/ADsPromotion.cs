/*
 * Runs a cross-promotion panel through the shared Controller.instance singleton. Start subscribes
 * to its banner-ready and video-ready events and initialises it with a package identifier. Each
 * ready event then fills the banner sprite, or points the video player at a URL from the
 * controller, and reveals the matching object. Button handlers either open the controller's store
 * URL or hide the video panel and stop playback.
 */
using UnityEngine;
using LormeTix.CrossPromotion;
using UnityEngine.UI;
using UnityEngine.Video;
public class ADsPromotion : MonoBehaviour
{
    #region CrossPromotion
    //Shows your game's icon
    public UI2DSprite sprIcon;
    //Shows your game's banner
    public UI2DSprite sprBanner;
    //Shows your game's banner video
    public VideoPlayer videoPlayer;
    public GameObject _PnlVideo;
    void Start()
    {
        // ShowBanner and ShowVideo are added before Init and the Active* handlers after it. An
        // event raised from inside Init would reach only the first pair, and later events run the
        // Show handler before the Active one.
        Controller.instance.bannerReady.AddListener(ShowBanner);
        Controller.instance.videoReady.AddListener(ShowVideo);
        Controller.instance.Init("com.lormetix.knifefruit");
        Controller.instance.bannerReady.AddListener(ActiveBanner);
        Controller.instance.videoReady.AddListener(ActiveVideo);
    }
    void ActiveIcon(){
        sprIcon.gameObject.SetActive(true);
    }
    void ActiveBanner(){
        sprBanner.gameObject.SetActive(true);
    }
    void ActiveVideo(){
        _PnlVideo.gameObject.SetActive(true);
    }
    void MetadataReady(int result)
    {
        // Overwrites any earlier value stored under this PlayerPrefs key.
        PlayerPrefs.SetInt("IDDangSuDung", result);
    }
    void ShowIcon()
    {
        Texture2D tex = Controller.instance.GetIcon();
        if (tex == null)
        {
            Debug.Log("No Icon");
            return;
        }
        // Uses the whole texture as the sprite rectangle with a centred pivot.
        Sprite _sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        sprIcon.sprite2D =_sprite;
        sprIcon.MakePixelPerfect();
        // MakePixelPerfect first sizes the sprite to the texture, then this forces it to 128 by
        // 128, so a 512x512 icon is shown at 128x128.
        sprIcon.width=sprIcon.height=128;
    }
    void ShowBanner()
    {
        Texture2D tex = Controller.instance.GetBanner();
        if (tex == null)
        {
            Debug.Log("No Banner");
            return;
        }
        Sprite _sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        sprBanner.sprite2D =_sprite;
        sprBanner.MakePixelPerfect();
    }
    void ShowVideo()
    {
        string video = Controller.instance.GetVideo();
        // A null or empty URL leaves the player idle, but the separate ActiveVideo listener on the
        // same event still shows the panel.
        if (string.IsNullOrEmpty(video))
        {
            Debug.Log("No Video");
            return;
        }
        videoPlayer.url = Controller.instance.GetVideo();
        videoPlayer.Play();
    }

    public void clickCrossPromotionGame()
    {
        string url = Controller.instance.GetStoreURL();
        Application.OpenURL(url);
    }
    public void CloseVideo(){
        _PnlVideo.SetActive(false);
        videoPlayer.Stop();
    }

    #endregion
}
