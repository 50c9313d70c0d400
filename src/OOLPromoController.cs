/*
 * Lays out and fills the promo panel from the OOLPromo entry at OOLPromoIndex each time the panel
 * is enabled. The sizes in that entry choose a one-button or a two-button layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class OOLPromoController : MonoBehaviour
{
	public Button PromoButton;
	public Button PromoButton2;
	public Text PromoButtonText;
	public Image PromoImage;


    void Awake()
    {
    }

    void OnDestroy()
    {
    }

    void OnEnable()
	{
		RectTransform mybutton = PromoButton.GetComponent<RectTransform>();
		// A PromoButton1Width of exactly zero selects the one-button layout. That layout hides
		// PromoButton2 and places PromoButton with the PromoButton size and position fields. Any
		// other value uses the PromoButton1 and PromoButton2 fields instead.
		if(GlobalVars.Instance.OOLPromo[GlobalVars.Instance.OOLPromoIndex].PromoButton1Width == 0f)
        {

			PromoButton2.gameObject.SetActive(false);

			// The values go straight into sizeDelta and anchoredPosition, so they are measured
			// relative to the button's anchors in its parent.
			mybutton.sizeDelta = new Vector2(GlobalVars.Instance.OOLPromo[GlobalVars.Instance.OOLPromoIndex].PromoButtonWidth, GlobalVars.Instance.OOLPromo[GlobalVars.Instance.OOLPromoIndex].PromoButtonHeight);
			mybutton.anchoredPosition = new Vector2(GlobalVars.Instance.OOLPromo[GlobalVars.Instance.OOLPromoIndex].PromoButtonX, GlobalVars.Instance.OOLPromo[GlobalVars.Instance.OOLPromoIndex].PromoButtonY);
		}
		else
		{
			PromoButton2.gameObject.SetActive(true);

			RectTransform mybutton2 = PromoButton2.GetComponent<RectTransform>();

			mybutton.sizeDelta = new Vector2(GlobalVars.Instance.OOLPromo[GlobalVars.Instance.OOLPromoIndex].PromoButton1Width, GlobalVars.Instance.OOLPromo[GlobalVars.Instance.OOLPromoIndex].PromoButton1Height);
			mybutton.anchoredPosition = new Vector2(GlobalVars.Instance.OOLPromo[GlobalVars.Instance.OOLPromoIndex].PromoButton1X, GlobalVars.Instance.OOLPromo[GlobalVars.Instance.OOLPromoIndex].PromoButton1Y);

			mybutton2.sizeDelta = new Vector2(GlobalVars.Instance.OOLPromo[GlobalVars.Instance.OOLPromoIndex].PromoButton2Width, GlobalVars.Instance.OOLPromo[GlobalVars.Instance.OOLPromoIndex].PromoButton2Height);
			mybutton2.anchoredPosition = new Vector2(GlobalVars.Instance.OOLPromo[GlobalVars.Instance.OOLPromoIndex].PromoButton2X, GlobalVars.Instance.OOLPromo[GlobalVars.Instance.OOLPromoIndex].PromoButton2Y);
        }

		PromoButtonText.text = GlobalVars.Instance.OOLPromo[GlobalVars.Instance.OOLPromoIndex].PromoButtonText;
		// With no texture, the image keeps whatever sprite it already had, which may come from an
		// earlier entry.
		if (GlobalVars.Instance.OOLPromo[GlobalVars.Instance.OOLPromoIndex].PromoImage != null)
		{
			// The sprite covers the whole texture, with its pivot at the bottom-left corner. A new
			// sprite is made on every enable.
			PromoImage.sprite = Sprite.Create(GlobalVars.Instance.OOLPromo[GlobalVars.Instance.OOLPromoIndex].PromoImage, new Rect(0, 0, GlobalVars.Instance.OOLPromo[GlobalVars.Instance.OOLPromoIndex].PromoImage.width, GlobalVars.Instance.OOLPromo[GlobalVars.Instance.OOLPromoIndex].PromoImage.height), new Vector2(0, 0));
		}


    }
}
