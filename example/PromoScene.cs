// The promotion pieces that Home and LevelSelection share: the PromoBt button and the cross-promo window.
using UnityEngine;
using UnityEngine.UI;
using Velnotia.CrossPromo;

public static partial class Scenes
{
    /// <summary>
    /// Adds the promotion pieces that Home and LevelSelection both use: a button tagged PromoBt,
    /// and a CrossPromoController given its descriptor address and a window that starts hidden. The
    /// controller holds the window's buttons and images, and the play button's text image sits
    /// under the play button.
    /// </summary>
    static void PromoObjects()
    {
        Btn("PromoBt").gameObject.tag = "PromoBt";

        CrossPromoController promo = New<CrossPromoController>("CrossPromo");
        promo.DescriptorUrl = "http://crosspromo-server.example/crosspromo/descriptor.json";
        GameObject window = Obj("PromoWindow", promo);
        promo.PromoWindow = window;
        promo.PlayBtn = Btn("PlayBtn", window.transform);
        promo.OkBtn = Btn("OkBtn", window.transform);
        promo.PromoImage = New<Image>("PromoImage", window.transform);
        promo.FrameImage = New<Image>("FrameImage", window.transform);
        promo.NewTextImage = New<Image>("NewTextImage", window.transform);
        promo.PlayBtnText = New<Image>("PlayBtnText", promo.PlayBtn);
        window.SetActive(false);
    }
}
