/*
 * Runs the startup loading sequence by checking a shared loading state on GlobalVars every frame
 * and moving it through admin, promo and game data requests on ServerController. Once all data is
 * in, CheckVersion picks maintenance, the version screen or the main menu. The main menu path
 * loads nextScene after duration seconds. Server errors or timeouts show the error menu instead,
 * and its button quits the app.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class LoadScreenController : MonoBehaviour
{

	public float duration;

	//version vars
	public GameObject VersionMenu;
	public Button VersionButton;

	//errror vars
	public GameObject ErrorMenu;
	public Button ErrorButton;

	public string nextScene;
	public ServerController serverController;
    public GameObject LoadingLandscape;
    public GameObject LoadingPortrait;

	// Use this for initialization
	void Start () {
        LoadingLandscape.SetActive(true);
    }

    /// <summary>
    /// Started by GotoMainMenu. It waits delay seconds and then replaces the current scene with
    /// nextScene.
    /// </summary>
    private IEnumerator GoHome(float delay)
    {
        yield return new WaitForSeconds(delay);
        SceneManager.LoadScene(nextScene);
    }

    // Update is called once per frame
    void Update ()
	{
		// Errors are checked first, so they take priority over every other state. GotoErrorCheck
		// moves the state to NetworkError, which no branch matches, so the error menu opens only
		// once.
		if (GlobalVars.Instance.IsLoading == GlobalVars.LoadingState.ServerError || GlobalVars.Instance.IsLoading == GlobalVars.LoadingState.LoadingTimeOut)
		{
			GotoErrorCheck();
			return;
        }
		else if (GlobalVars.Instance.IsLoading == GlobalVars.LoadingState.ServerAllDataFinished)
		{
            CheckVersion();
			return;
		}
		else if (GlobalVars.Instance.IsLoading == GlobalVars.LoadingState.AppStart)
		{
			serverController.GetAdminData();
		}
		else if (GlobalVars.Instance.IsLoading == GlobalVars.LoadingState.LoadingAdminFinished)
		{
			// Promo data is requested only once the loaded banner count equals BannersToShow.
			// Until then this branch does nothing each frame.
			if(GlobalVars.Instance.bannersLoaded == GlobalVars.Instance.BannersToShow)
				serverController.GetPromoData();
		}
		else if (GlobalVars.Instance.IsLoading == GlobalVars.LoadingState.LoadingPromoFinished)
		{
			serverController.GetGameData();
		}
		else if (GlobalVars.Instance.IsLoading == GlobalVars.LoadingState.LoadingDataFinished)
		{
			GlobalVars.Instance.SetData();
            // This jumps to GetIAPPurchasePricesFinished. The next frame moves on to
            // ServerAllDataFinished, and the frame after that runs CheckVersion.
            GlobalVars.Instance.IsLoading = GlobalVars.LoadingState.GetIAPPurchasePricesFinished;
        }
		else if(GlobalVars.Instance.IsLoading == GlobalVars.LoadingState.GetIAPUserFinished)
        {
        }
        else if (GlobalVars.Instance.IsLoading == GlobalVars.LoadingState.GetIAPGetPreviousFinished)
        {
        }
        else if (GlobalVars.Instance.IsLoading == GlobalVars.LoadingState.GetIAPPurchasePricesFinished)
        {
            GlobalVars.Instance.IsLoading = GlobalVars.LoadingState.ServerAllDataFinished;
        }
    }

    private void CheckVersion()
    {
        // This is set first so that Update matches no branch afterwards and the choice below is
        // made only once.
        GlobalVars.Instance.IsLoading = GlobalVars.LoadingState.StartMenus;

        if (GlobalVars.Instance.ServerMaintenance == "on")
        {
            GotoMaintenance();
        }
        else if (GlobalVars.Instance.versionNumber > GlobalVars.Instance.DEFAULTVERSIONUMBER)
        {
            // A server version above DEFAULTVERSIONUMBER shows the version screen instead of going
            // on.
            GotoVersionCheck();
        }
		else
		{
			GotoMainMenu();
		}
    }

    public void GotoVersionCheck()
    {
        VersionMenu.SetActive(true);
        // When FIRETV is set, the button is selected so that it starts with input focus.
        if (GlobalVars.Instance.FIRETV)
        {
            VersionButton.Select();
        }
        GoogleAnalyticsController.reportVersionScreen();
    }

    public void GotoErrorCheck()
    {
        ErrorMenu.SetActive(true);
        if (GlobalVars.Instance.FIRETV)
        {
            ErrorButton.Select();
        }
        GlobalVars.Instance.IsLoading = GlobalVars.LoadingState.NetworkError;
    }

    public void OnClickErrorButton()
    {
        Application.Quit();
    }

    public void GotoVersionStore()
    {
        Application.OpenURL(GlobalVars.Instance.gameURL);
        GoogleAnalyticsController.reportVersionButtonEvent();
    }

    /// <summary>
    /// This only reports the screen view. The state is already StartMenus, so loading stops here.
    /// </summary>
    private void GotoMaintenance() {
        GoogleAnalyticsController.reportMaintenanceScreen();
    }

    private void GotoMainMenu()
    {
        GoogleAnalyticsController.reportLaunchAppEvent();
        GoogleAnalyticsController.reportMainMenuScreen(); 
        StartCoroutine(GoHome(duration));
    }
}
