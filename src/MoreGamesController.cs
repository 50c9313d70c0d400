/*
 * Fills the banner slots from the banner data in GlobalVars when the screen starts, and opens a
 * banner's link when it is clicked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MoreGamesController : MonoBehaviour
{
	//banner vars
	public List<Image> BannerImages;
	public List<GameObject> BannerButtons;

    void Start ()
	{

		// Slot j of serverImages, BannerImages and BannerButtons is used for each banner, so all
		// three need at least BannerList.Count entries. A slot with no server sprite keeps its
		// current image but is still shown.
		for(int j = 0; j < GlobalVars.Instance.BannerList.Count; j++)
		{
			if (GlobalVars.Instance.serverImages[j].sprite != null)
			{
				BannerImages[j].sprite = GlobalVars.Instance.serverImages[j].sprite;
			}

			BannerButtons[j].SetActive(true);
		}
	}

	public void OnBannerClicked(int index)
	{
		Application.OpenURL(GlobalVars.Instance.BannerList[index].bannerURL);
        GoogleAnalyticsController.reportBannerButtonEvent(index, GlobalVars.Instance.BannerList[index].bannerURL);
    }
	public void OnThanksBannerClicked(int index)
	{
		Application.OpenURL(GlobalVars.Instance.BannerList[index].bannerURL);
        GoogleAnalyticsController.reportThanksBannerButtonEvent(index, GlobalVars.Instance.BannerList[index].bannerURL);
    }
}
