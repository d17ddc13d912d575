/*
 * xUnit checks of the lobby, driven through LobbyScene. Each test calls Enter to reset prefs,
 * scene, kept objects, quit flag and clock, load the scene and run one empty frame. It then feeds
 * frame lines and checks the controls drawn in the last frame, the scene objects and the saved
 * prefs. Parallel runs are turned off because all of this state is static.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LobbyTests
{
	/// <summary>
	/// The prefs are saved before Load so that Awake and Start read them. height sets Screen.height
	/// for the test at 420.
	/// </summary>
	static void Enter(int height = 640, params (string key, int value)[] prefs)
	{
		PlayerPrefs.DeleteAll();
		foreach (var (key, value) in prefs) PlayerPrefs.SetInt(key, value);
		GameObject.scene.Clear();
		UnityEngine.Object.kept.Clear();
		Application.quit = false;
		Application.openedURL = null;
		Screen.width = 960; Screen.height = height;
		Time.time = 0;
		LobbyScene.Load();
		// One empty frame so GUI.drawn holds a full OnGUI pass to check.
		LobbyScene.Frame("");
	}

	static void Frames(params string[] lines) { foreach (var line in lines) LobbyScene.Frame(line); }
	/// <summary>
	/// The first control drawn in the last frame with this text, or null if there is none.
	/// </summary>
	static Control Drawn(string text) => GUI.drawn.Find(c => c.text == text);
	static AnimatedTextureUV Anim(string name) => GameObject.Find(name).GetComponent<AnimatedTextureUV>();
	static UserData User() => GameObject.FindWithTag("Player").GetComponent<UserData>();

	[Fact]
	public void AnimationShowsTheCellForTheTime()
	{
		Enter();
		LobbyScene.Frame("wait 1.05");
		var shown = GameObject.Find("playhereanim").renderer;
		Assert.True(shown.enabled);
		Assert.False(GameObject.Find("LoadingAnim").renderer.enabled);
		Assert.Equal(new Vector2(0, 0.75f), shown.material.mainTextureOffset);
		Assert.Equal(new Vector2(0.25f, 0.25f), shown.material.mainTextureScale);
	}

	[Fact]
	public void FirstEntryCreatesUserDataCountsTheLaunchAndShowsTheHint()
	{
		Enter(1280);
		Assert.NotNull(GameObject.Find("UserData(Clone)"));
		Assert.Equal(1, PlayerPrefs.GetInt("LaunchNo"));
		Assert.Equal(1, PlayerPrefs.GetInt("ShowPlayhere"));
		Assert.True(Anim("playhereanim").showAnimate);
		Assert.False(Anim("LoadingAnim").showAnimate);
		// At twice the 640 height, the 100-wide slot icon is expected to be drawn 200 wide.
		Assert.Equal(200, Drawn("Slot1").rect.width);
		Assert.Equal(3, GUI.drawn.Count(c => c.text == "Lock"));
		Assert.Null(Drawn("Later"));
	}

	[Fact]
	public void LaterEntryResyncsCoinsWithoutRecountingOrHint()
	{
		Enter();
		PlayerPrefs.SetFloat("Coins", 500);
		// UserData survives the reload through DontDestroyOnLoad. The test expects it to show the
		// 500 saved after its Awake and expects LaunchNo to stay 1.
		LobbyScene.Frame("lobby");
		Assert.Equal(500, User().coins);
		Assert.Equal(500, User().fluxCoins);
		Assert.NotNull(Drawn("Coins: 500"));
		Assert.Equal(1, PlayerPrefs.GetInt("LaunchNo"));
		Assert.False(Anim("playhereanim").showAnimate);
	}

	[Theory]
	[InlineData(2, 0, false)]
	[InlineData(3, 0, true)]
	[InlineData(3, 1, false)]
	public void RateWindowOpensFromTheFourthLaunchUntilRated(int launches, int rated, bool shown)
	{
		// Entering raises LaunchNo by one (0 to 1 at 422), so a saved 3 becomes the fourth launch
		// and shows the window, while a saved 2 does not.
		Enter(640, ("LaunchNo", launches), ("HaveRated", rated));
		Assert.Equal(shown, Drawn("Later") != null);
	}

	[Fact]
	public void RateWindowLaterClosesAndRateSavesAndOpensTheStore()
	{
		Enter(640, ("LaunchNo", 3));
		// The trailing empty frame redraws after the click, so the check sees the state after the
		// click.
		Frames("click 400 400", "");
		Assert.Null(Drawn("Later"));
		Assert.Equal(0, PlayerPrefs.GetInt("HaveRated"));
		Enter(640, ("LaunchNo", 3));
		Frames("click 560 400", "");
		Assert.Null(Drawn("Later"));
		Assert.Equal(1, PlayerPrefs.GetInt("HaveRated"));
		Assert.Contains("details?id=", Application.openedURL);
	}

	[Fact]
	public void OpenSlotLoadsLockedAndComingSoonDoNothing()
	{
		Enter(640, ("Level", 3));
		LobbyScene.Frame("hover 480 200");
		Assert.NotNull(Drawn("Level 5"));
		// Slot clicks at x 480 and 690 are expected to leave the level at "lobby".
		Frames("click 480 200", "click 690 200");
		Assert.Equal("lobby", Application.loadedLevelName);
		Assert.False(Anim("LoadingAnim").showAnimate);
		// Taken before the click, because the level change clears the scene at the end of that
		// frame and Find then returns null (see 481).
		var loading = Anim("LoadingAnim");
		LobbyScene.Frame("click 375 200");
		Assert.Equal("Slot2", Application.loadedLevelName);
		Assert.True(loading.showAnimate);
		Assert.Null(GameObject.Find("Main Camera"));
	}

	[Fact]
	public void PagesMoveTheRowAndClampFromZeroToFour()
	{
		Enter();
		Frames("click 10 200", "");
		Assert.Equal(220, Drawn("Slot1").rect.x);
		// Six clicks to the right still stop at page 4, so Slot1 ends at 220 - 4 * 525.
		Frames(Enumerable.Repeat("click 950 200", 6).Append("").ToArray());
		Assert.Equal(220 - 4 * 525, Drawn("Slot1").rect.x);
		Frames("click 10 200", "");
		Assert.Equal(220 - 3 * 525, Drawn("Slot1").rect.x);
	}

	[Fact]
	public void CoinBonusWhenReadyAddsSavesAndStartsTheCountdown()
	{
		Enter();
		Assert.NotNull(Drawn("READY!"));
		LobbyScene.Frame("click 870 540");
		Assert.Equal(200, PlayerPrefs.GetFloat("Coins"));
		Assert.True(DateTime.Now - DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("LastCollectCoinTm"))) < TimeSpan.FromMinutes(1));
		// Depends on draw order: the countdown is the next-to-last control and the coin label is
		// the last.
		Assert.Matches(@"^3:59:\d+$", GUI.drawn[^2].text);
		LobbyScene.Frame("click 870 540");
		// A second click during the countdown adds nothing.
		Assert.Equal(200, User().coins);
	}

	[Fact]
	public void ShownCoinsClimbByTheStepEachFrame()
	{
		Enter();
		LobbyScene.Frame("click 870 540");
		var shown = Enumerable.Range(0, 5).Select(_ => { LobbyScene.Frame(""); return GUI.drawn[^1].text; });
		// After the bonus click, each frame shows 50 more until 200 and then holds.
		Assert.Equal(new[] { "Coins: 50", "Coins: 100", "Coins: 150", "Coins: 200", "Coins: 200" }, shown);
	}

	[Fact]
	public void SceneButtonsGreyAndOpenTheirPagesUntilPause()
	{
		Enter();
		var sprites = new[] { "BuyCoins", "Rateapp", "Moreapp" }.Select(n => GameObject.Find(n).renderer.material).ToArray();
		// GUI y 560 flips to Input y 80 at height 640, which hits the Rateapp sprite centered at x
		// 250, y 80.
		LobbyScene.Frame("click 250 560");
		Assert.Contains("details?id=", Application.openedURL);
		Assert.All(sprites, m => Assert.Equal(Color.gray, m.color));
		LobbyScene.Frame("pause");
		Assert.All(sprites, m => Assert.Equal(Color.white, m.color));
		LobbyScene.Frame("click 400 560");
		Assert.Contains("developer?id=", Application.openedURL);
		var loading = Anim("LoadingAnim");
		// The BuyCoins sprite sits at x 100.
		LobbyScene.Frame("click 100 560");
		Assert.Equal("buycoin1", Application.loadedLevelName);
		Assert.True(loading.showAnimate);
	}

	[Fact]
	public void EscapeQuits()
	{
		Enter();
		LobbyScene.Frame("escape");
		Assert.True(Application.quit);
	}
}
