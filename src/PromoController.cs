/*
 * Lays out the promo panel from the Promo entry at PromoIndex whenever it is enabled, the same way
 * OOLPromoController does, and handles the panel's two actions. Clicking the promo sets
 * gameUnlocked and saves it. Closing only hides the panel. Both actions return selection to
 * RetryButton.
 */
using UnityEngine;
using UnityEngine.UI;

public class PromoController : MonoBehaviour
{
	public Button PromoButton;
	public Button PromoButton2;
	public Text PromoButtonText;
	public Image PromoImage;
	public GameObject PromoObj;
	public GameObject TriesText;
	public Button RetryButton;



    void Awake()
    {
    }

    void OnDestroy()
    {
    }

    public void OnPromoClick()
	{
		// SaveData is called right after so the unlock is kept. The tries text is also hidden,
		// which does not happen on close.
		GlobalVars.Instance.gameUnlocked = 1;
		GlobalVars.Instance.SaveData();
		PromoObj.SetActive(false);
		TriesText.SetActive(false);
		// Selection moves back to RetryButton so a control still has focus once the panel is
		// hidden.
		RetryButton.Select();
	}

	public void OnPromoClose()
	{
		PromoObj.SetActive(false);
		RetryButton.Select();
	}

	void OnEnable()
	{
		RectTransform mybutton = PromoButton.GetComponent<RectTransform>();
		// A zero PromoButton1Width means one button: PromoButton2 is hidden, and PromoButton uses
		// the PromoButton size and position. Otherwise each button takes its own fields.
		if(GlobalVars.Instance.Promo[GlobalVars.Instance.PromoIndex].PromoButton1Width == 0f)
        {

			PromoButton2.gameObject.SetActive(false);

			mybutton.sizeDelta = new Vector2(GlobalVars.Instance.Promo[GlobalVars.Instance.PromoIndex].PromoButtonWidth, GlobalVars.Instance.Promo[GlobalVars.Instance.PromoIndex].PromoButtonHeight);
			mybutton.anchoredPosition = new Vector2(GlobalVars.Instance.Promo[GlobalVars.Instance.PromoIndex].PromoButtonX, GlobalVars.Instance.Promo[GlobalVars.Instance.PromoIndex].PromoButtonY);
		}
		else
		{
			PromoButton2.gameObject.SetActive(true);
			RectTransform mybutton2 = PromoButton2.GetComponent<RectTransform>();

			mybutton.sizeDelta = new Vector2(GlobalVars.Instance.Promo[GlobalVars.Instance.PromoIndex].PromoButton1Width, GlobalVars.Instance.Promo[GlobalVars.Instance.PromoIndex].PromoButton1Height);
			mybutton.anchoredPosition = new Vector2(GlobalVars.Instance.Promo[GlobalVars.Instance.PromoIndex].PromoButton1X, GlobalVars.Instance.Promo[GlobalVars.Instance.PromoIndex].PromoButton1Y);
			mybutton2.sizeDelta = new Vector2(GlobalVars.Instance.Promo[GlobalVars.Instance.PromoIndex].PromoButton2Width, GlobalVars.Instance.Promo[GlobalVars.Instance.PromoIndex].PromoButton2Height);
			mybutton2.anchoredPosition = new Vector2(GlobalVars.Instance.Promo[GlobalVars.Instance.PromoIndex].PromoButton2X, GlobalVars.Instance.Promo[GlobalVars.Instance.PromoIndex].PromoButton2Y);
		}

		PromoButtonText.text = GlobalVars.Instance.Promo[GlobalVars.Instance.PromoIndex].PromoButtonText;
		// A null texture leaves the existing sprite in place. Otherwise a sprite covering the
		// whole texture, with a bottom-left pivot, is created on each enable.
		if (GlobalVars.Instance.Promo[GlobalVars.Instance.PromoIndex].PromoImage != null)
		{
			PromoImage.sprite = Sprite.Create(GlobalVars.Instance.Promo[GlobalVars.Instance.PromoIndex].PromoImage, new Rect(0, 0, GlobalVars.Instance.Promo[GlobalVars.Instance.PromoIndex].PromoImage.width, GlobalVars.Instance.Promo[GlobalVars.Instance.PromoIndex].PromoImage.height), new Vector2(0, 0));
		}


    }
}
