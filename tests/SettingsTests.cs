/*
 * Drives the Settings scene through Harness commands and checks what each control changes, in some
 * cases after a Relaunch to show that values persist. Gui finds a control by its text, "gui N"
 * clicks control N, and "gui N v" sets slider N to v. The tests check the static GUISettingss
 * fields, the language, card materials, sound volume, the card set preview and the game camera.
 * Each test starts with Harness.Launch and reaches the screen with "scene Settings". Most tests
 * leave it again with "scene Game", because values are expected to be stored when the screen is
 * left.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class SettingsTests
{
	/// <summary>The number of the settings control with this text (the flags have none: the n-th empty grid cell).</summary>
	static string Gui(string text, int nth = 0) =>
		Engine.Controls.Where(c => c.Text == text && c.Kind != "slider").ElementAt(nth).Index.ToString();

	[Fact]
	public void TheScreensValuesAreSavedWhenItIsLeftAndReadAtTheNextStart()
	{
		Harness.Launch();
		Harness.Do("scene Settings");
		// Slider 10 is expected to become volumeFX and slider 12 volumeBG. One press of Cards &
		// Table gives selectionSet 1, and Canfield gives selectionLevel 4.
		Harness.Do("gui " + Gui("Auto Play"), "gui " + Gui("Cards & Table"), "gui 10 0.3", "gui 12 0.7", "gui " + Gui("Canfield"), "scene Game");
		Harness.Relaunch();
		Assert.True(GUISettingss.autoplay);
		Assert.Equal(1, GUISettingss.selectionSet);
		Assert.Equal(0.3f, GUISettingss.volumeFX, 3);
		Assert.Equal(0.7f, GUISettingss.volumeBG, 3);
		Assert.Equal(4, GUISettingss.selectionLevel);
	}

	[Fact]
	public void AFlagLoadsItsLanguageAndTheNextStartLoadsItAgain()
	{
		Harness.Launch();
		Assert.Equal("Auto Play", LanguageManager.GetText("Auto Play"));
		Harness.Do("scene Settings");
		// This flag is expected to select language 3, which the last assert names through
		// language1.
		Harness.Do("gui " + Gui("", 3));
		Assert.Equal(3, Languages.language);
		string french = LanguageManager.GetText("Auto Play");
		Assert.NotEqual("Auto Play", french);
		// The screen dump shows control texts in quotes, so the translated label must be drawn,
		// not only looked up.
		Assert.Contains("\"" + french + "\"", Harness.Screen());
		Harness.Do("scene Game");
		Harness.Relaunch();
		Assert.Equal(french, LanguageManager.GetText("Auto Play"));
		Assert.Equal("French", Languages.language1[Languages.language]);
	}

	[Fact]
	public void ExpertModeIsInertWhileTwoSuitsIsOnAndEitherStartsANewGame()
	{
		Harness.Launch();
		Harness.Do("scene Settings");
		Harness.Do("gui " + Gui("Spider"));
		// The flag is cleared first so that the assert proves the Two Suits click itself requests
		// a new game.
		GUISettingss.startNewGame = false;
		Harness.Do("gui " + Gui("Two Suits"));
		Assert.True(GUISettingss.doublesuit && GUISettingss.startNewGame);
		// While Two Suits is on, the Expert Mode control is disabled, and clicking it leaves
		// expertmode false.
		Assert.False(Engine.Controls.First(c => c.Text == "Expert Mode").Enabled);
		Harness.Do("gui " + Gui("Expert Mode"));
		Assert.False(GUISettingss.expertmode);
	}

	[Fact]
	public void TheCardsTakeTheChosenSetAndPlayAtTheSoundsVolume()
	{
		Harness.Launch(seed: 3);
		Harness.Do("scene Settings");
		// After two presses of Cards & Table, the six's first material is expected to start with
		// "set3 face".
		Harness.Do("gui " + Gui("Cards & Table"), "gui " + Gui("Cards & Table"), "gui 10 0.4", "scene Game");
		ControlCardKlondike six = CreateCardsKlondike.CardsArray.First(c => c.number == 6 && c.suite == 1).card.GetComponent<ControlCardKlondike>();
		Assert.StartsWith("set3 face", six.GetComponent<Renderer>().materials[0].name);
		ControlCardKlondike seven = CreateCardsKlondike.CardsArray.First(c => c.number == 7 && c.suite == 2).card.GetComponent<ControlCardKlondike>();
		// A legal drag plays the six's AudioSource, whose volume should equal the 0.4 set on
		// slider 10.
		Harness.Do("drag " + Harness.Id(six) + " " + Harness.Id(seven));
		Assert.Equal(0.4f, six.GetComponent<AudioSource>().volume, 3);
	}

	[Fact]
	public void ThePreviewShowsTheChosenSetTurnsAndHidesTheTableOnRequest()
	{
		// The prefs callback runs before start, so TileSet 2 makes the preview show only the third
		// of its six cards, together with the third table.
		Harness.Launch(prefs: () => PlayerPrefs.SetInt("TileSet", 2));
		Harness.Do("scene Settings");
		CardSetSelector selector = GameObject.Find("CardSetSelector").GetComponent<CardSetSelector>();
		Assert.Equal(new[] { false, false, true, false, false, false }, selector.cards.Select(c => c.activeInHierarchy));
		Assert.True(selector.tables[2].activeInHierarchy);
		float turned = selector.transform.eulerAngles.y;
		// After the table is hidden and the camera is locked, the y angle read at that moment must
		// not change over the next second. This shows that the preview had been turning and then
		// stops.
		Harness.Do("gui " + Gui("Show Table"), "gui " + Gui("Lock Camera"));
		Assert.False(selector.tables[2].activeInHierarchy);
		float locked = selector.transform.eulerAngles.y;
		Harness.Do("wait 1");
		Assert.True(turned > 0);
		Assert.Equal(locked, selector.transform.eulerAngles.y);
		// A round trip through Game must keep the table hidden.
		Harness.Do("scene Game", "scene Settings");
		Assert.False(GameObject.Find("CardSetSelector").GetComponent<CardSetSelector>().tables[2].activeInHierarchy);
	}

	[Fact]
	public void ArrowsOrbitKeysZoomWithinLimitsCCentresAndLockStopsAll()
	{
		Harness.Launch();
		Transform cam = Camera.main.transform;
		// Holding up for a second tilts the camera to x = 90, and holding left moves it around the
		// y axis.
		Harness.Do("hold up 1");
		Assert.Equal(90, cam.eulerAngles.x, 1);
		Harness.Do("hold left 1");
		Assert.NotEqual(0, cam.eulerAngles.y, 1);
		// Holding a for two seconds is expected to put the camera 30 units from (20.45, 0, 13). A
		// short press of c, followed by eight seconds of waiting, brings it back to 20 units.
		Harness.Do("hold a 2");
		Assert.Equal(30, (cam.position - new Vector3(20.45f, 0, 13)).magnitude, 2);
		Harness.Do("hold c 0.1", "wait 8");
		Assert.Equal(20, (cam.position - new Vector3(20.45f, 0, 13)).magnitude, 0);
		Harness.Do("scene Settings");
		// Once Lock Camera is on, neither the arrows nor the zoom keys may move the camera.
		Harness.Do("gui " + Gui("Lock Camera"), "scene Game");
		Vector3 before = Camera.main.transform.position;
		Harness.Do("hold down 1", "hold z 1");
		Assert.Equal(before, Camera.main.transform.position);
	}
}
