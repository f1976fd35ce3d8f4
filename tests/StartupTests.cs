/*
 * Checks startup. Prefs set before launch must be restored into GUISettingss, and the Runs count
 * goes from 6 to 7 while About stays locked. The first scene loaded must be Game, and choosing
 * Freecell in Settings must replace every Klondike card with 52 Freecell cards.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartupTests
{
	[Fact]
	public void TheIntroRestoresTheSettingsCountsTheRunStaysLockedAndGoesToTheTable()
	{
		Harness.Launch(prefs: () =>
		{
			PlayerPrefs.SetFloat("VolumeFX", 0.25f);
			PlayerPrefs.SetInt("TileSet", 4);
			PlayerPrefs.SetInt("CamLocked", 1);
			PlayerPrefs.SetInt("Language", 3);
			PlayerPrefs.SetInt("Runs", 6);
		});
		Assert.Equal(0.25f, GUISettingss.volumeFX);
		Assert.Equal(4, GUISettingss.selectionSet);
		Assert.True(GUISettingss.camlocked);
		Assert.Equal(3, GUISettingss.defaultLanguage);
		// Each start adds one to the stored Runs count.
		Assert.Equal(7, PlayerPrefs.GetInt("Runs"));
		Assert.False(GUIAbout.unlocked);
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Contains("[scene] Game", Harness.Output.ToString());
	}
}

public class SwitchTests
{
	[Fact]
	public void ChoosingAnotherGameShowsItsTableAndNoCardOfTheOld()
	{
		Harness.Launch();
		Harness.Do("scene Settings");
		string freecell = StandIn.Engine.Controls.First(c => c.Text == "Freecell").Index.ToString();
		Harness.Do("gui " + freecell, "scene Game");
		string screen = Harness.Screen();
		Assert.DoesNotContain("Klondike", screen);
		// Each Freecell card is counted by its line in the screen dump.
		Assert.Equal(52, screen.Split('\n').Count(l => l.Contains(" Card Freecell(Clone) ")));
		Assert.Equal(52, CreateCardsFreecell.CardsArray.Count);
	}
}
