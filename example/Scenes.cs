// The Unity player's part, and no more: Unity's scenes are not in this repository, so this builds the Loading
// and Home scenes' objects as the scenes would hold them (inspector fields wired before they are activated),
// runs frames, and delivers a button's OnClick.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Scenes
{
	// The data server's base URL (--server): GlobalVars' datafilebaseurl and PromoDataURLBase. Null keeps the code's own.
	public static string Server;
	public static LoadScreenController Loading;
	public static UIController Home;

	static Scenes()
	{
		SceneManager.BuildScene = Build;
	}

	// Loads the Loading scene and runs frames until the game has started.
	public static bool Start(double seconds)
	{
		Load("Loading");
		bool started = RunUntil(Started, seconds);
		RunUntil(() => false, 0.1);
		return started;
	}

	// Home is built, the version or error menu shows, or the application has quit.
	public static bool Started()
	{
		return Application.hasQuit || Home != null || Loading.VersionMenu.activeSelf || Loading.ErrorMenu.activeSelf;
	}

	public static void Load(string scene)
	{
		Home = null;
		Application.hasQuit = false;
		SceneManager.LoadScene(scene);
		Player.RunFrame();
	}

	public static bool RunUntil(Func<bool> done, double seconds)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!done())
		{
			if (clock.Elapsed.TotalSeconds > seconds)
				return false;
			Player.RunFrame();
			Thread.Sleep(10);
		}
		return true;
	}

	// "Component.Method" or "Component.Method:N" calls that public method on the component of that type in the scene, as a Unity button's OnClick does.
	public static void Click(string command)
	{
		string[] parts = command.Split(':', 2);
		string[] names = parts[0].Split('.');
		Component target = Object.FindObjectsOfType(typeof(MonoBehaviour), true).Cast<Component>()
			.FirstOrDefault(c => names.Length == 2 && c.GetType().Name == names[0]);
		MethodInfo method = target?.GetType().GetMethod(names[1], parts.Length == 2 ? new[] { typeof(int) } : Type.EmptyTypes);
		int argument = 0;
		if (method == null || (parts.Length == 2 && !int.TryParse(parts[1], out argument)))
		{
			Console.WriteLine("[Click] " + command + ": not in this scene, skipped");
			return;
		}
		Console.WriteLine("[Click] " + command);
		try
		{
			method.Invoke(target, parts.Length == 2 ? new object[] { argument } : null);
		}
		catch (TargetInvocationException e)
		{
			Console.Error.WriteLine(e.InnerException);
		}
		RunUntil(() => false, 0.1);
	}

	static void Build(string scene)
	{
		if (scene == "Loading")
			BuildLoading();
		else if (scene == "Home")
			BuildHome();
	}

	static GameObject Hidden(string name)
	{
		GameObject gameObject = new GameObject(name);
		gameObject.SetActive(false);
		return gameObject;
	}

	static T Add<T>(string name) where T : Component, new()
	{
		return new GameObject(name).AddComponent<T>();
	}

	static List<Image> Images(string name, int count)
	{
		return Enumerable.Range(0, count).Select(i => Add<Image>(name + i)).ToList();
	}

	static void BuildLoading()
	{
		GlobalVars globalVars = Add<GlobalVars>("GlobalVars");
		globalVars.serverImages = Images("ServerImage", 4);
		globalVars.serverCrossImages = Images("ServerCrossImage", 5);
		// The banner images are children of GlobalVars in the scene: they go along with it.
		foreach (Image image in globalVars.serverImages.Concat(globalVars.serverCrossImages))
			Object.DontDestroyOnLoad(image.gameObject);
		if (Server != null)
		{
			globalVars.datafilebaseurl = Server;
			globalVars.PromoDataURLBase = Server;
		}
		Add<ServerController>("ServerController");
		Add<GoogleAnalyticsController>("GoogleAnalyticsController");

		Loading = Add<LoadScreenController>("LoadScreen");
		Loading.duration = 1f;
		Loading.nextScene = "Home";
		// Unity keeps the process's first ServerController (DontDestroyOnLoad); a later scene's own destroys itself.
		Loading.serverController = (ServerController)Object.FindObjectsOfType(typeof(ServerController), true)[0];
		Loading.VersionMenu = Hidden("VersionMenu");
		Loading.VersionButton = Add<Button>("VersionButton");
		Loading.ErrorMenu = Hidden("ErrorMenu");
		Loading.ErrorButton = Add<Button>("ErrorButton");
		Loading.LoadingLandscape = Hidden("LoadingLandscape");
		Loading.LoadingPortrait = Hidden("LoadingPortrait");
	}

	static void BuildHome()
	{
		GameObject home = Hidden("Home");
		Home = home.AddComponent<UIController>();
		Home.TriesText = Add<Text>("TriesText");
		Home.StartButton = Add<Button>("StartButton");
		Home.Screens = new List<GameObject>();
		Home.Buttons = new List<Button>();
		foreach (string screen in new[] { "MoreGames", "IntroPromo", "Thanks", "ThanksPromo", "OOL", "OOLPromo", "BuyScreen" })
		{
			Home.Screens.Add(Hidden(screen));
			Home.Buttons.Add(Add<Button>(screen + "Button"));
		}

		MoreGamesController moreGames = Home.Screens[0].AddComponent<MoreGamesController>();
		moreGames.BannerImages = Images("BannerImage", 4);
		moreGames.BannerButtons = Enumerable.Range(0, 4).Select(i => Hidden("BannerButton" + i)).ToList();

		IntroPromoController intro = Home.Screens[1].AddComponent<IntroPromoController>();
		intro.PromoButton = Add<Button>("IntroPromoButton");
		intro.PromoButton2 = Add<Button>("IntroPromoButton2");
		intro.PromoButtonText = Add<Text>("IntroPromoButtonText");
		intro.PromoImage = Add<Image>("IntroPromoImage");

		PromoController thanksPromo = Home.Screens[3].AddComponent<PromoController>();
		thanksPromo.PromoButton = Add<Button>("ThanksPromoButton");
		thanksPromo.PromoButton2 = Add<Button>("ThanksPromoButton2");
		thanksPromo.PromoButtonText = Add<Text>("ThanksPromoButtonText");
		thanksPromo.PromoImage = Add<Image>("ThanksPromoImage");
		thanksPromo.PromoObj = Home.Screens[3];
		thanksPromo.TriesText = Home.TriesText.gameObject;
		thanksPromo.RetryButton = Home.StartButton;

		OOLPromoController oolPromo = Home.Screens[5].AddComponent<OOLPromoController>();
		oolPromo.PromoButton = Add<Button>("OOLPromoButton");
		oolPromo.PromoButton2 = Add<Button>("OOLPromoButton2");
		oolPromo.PromoButtonText = Add<Text>("OOLPromoButtonText");
		oolPromo.PromoImage = Add<Image>("OOLPromoImage");

		home.SetActive(true);
	}
}
