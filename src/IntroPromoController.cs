/*
 * Lays out the intro promo popup from the first promo entry in GlobalVars each time the object is
 * enabled, choosing a one- or two-button layout and filling in the button text and image.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntroPromoController : MonoBehaviour
{
    public Button PromoButton;
    public Button PromoButton2;
    public Text PromoButtonText;
    public Image PromoImage;

    private void Awake()
    {
    }

    private void OnDestroy()
    {
    }

    /// <summary>
    /// Runs on every enable, so the layout follows the current Promo[0] data; Promo needs at least
    /// one entry, and all four serialized references must be assigned.
    /// </summary>
    private void OnEnable()
    {
        RectTransform button1Transform = PromoButton.GetComponent<RectTransform>();
        
        // A zero PromoButton1Width selects the single layout, which hides the second button and
        // sizes the first from the generic PromoButton fields; any other value uses the per-button
        // fields for both buttons.
        if (GlobalVars.Instance.Promo[0].PromoButton1Width == 0.0f)
        {
            // Single button layout
            PromoButton2.gameObject.SetActive(false);
            button1Transform.sizeDelta = new Vector2(GlobalVars.Instance.Promo[0].PromoButtonWidth, GlobalVars.Instance.Promo[0].PromoButtonHeight);
            button1Transform.anchoredPosition = new Vector2(GlobalVars.Instance.Promo[0].PromoButtonX, GlobalVars.Instance.Promo[0].PromoButtonY);
        }
        else
        {
            // Dual button layout
            PromoButton2.gameObject.SetActive(true);
            RectTransform button2Transform = PromoButton2.GetComponent<RectTransform>();
            
            button1Transform.sizeDelta = new Vector2(GlobalVars.Instance.Promo[0].PromoButton1Width, GlobalVars.Instance.Promo[0].PromoButton1Height);
            button1Transform.anchoredPosition = new Vector2(GlobalVars.Instance.Promo[0].PromoButton1X, GlobalVars.Instance.Promo[0].PromoButton1Y);
            
            button2Transform.sizeDelta = new Vector2(GlobalVars.Instance.Promo[0].PromoButton2Width, GlobalVars.Instance.Promo[0].PromoButton2Height);
            button2Transform.anchoredPosition = new Vector2(GlobalVars.Instance.Promo[0].PromoButton2X, GlobalVars.Instance.Promo[0].PromoButton2Y);
        }
        
        PromoButtonText.text = GlobalVars.Instance.Promo[0].PromoButtonText;
        
        // With no texture, the image keeps whatever sprite it already had.
        if (GlobalVars.Instance.Promo[0].PromoImage != null)
        {
            // The sprite covers the whole texture with its pivot at the bottom-left corner, and a
            // new one is created on each enable.
            PromoImage.sprite = Sprite.Create(GlobalVars.Instance.Promo[0].PromoImage, 
                new Rect(0.0f, 0.0f, GlobalVars.Instance.Promo[0].PromoImage.width, GlobalVars.Instance.Promo[0].PromoImage.height), 
                new Vector2(0.0f, 0.0f));
        }
    }
}
