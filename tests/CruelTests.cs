/*
 * Plays Cruel through Harness commands and reads the results from card transforms and from the
 * static arrays and flags of CreateCardsCruel. The helpers turn the table into views that can be
 * compared: pile tops, piles read from root to top, a one-line snapshot of every card, and save
 * records in the comma format that a launch restores. Most tests rely on the seed-3 deal for
 * particular cards, so each one starts with a fresh launch.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>Cruel (level 3) played through the start program's scenes and frame loop.</summary>
public class CruelTests
{
	static ControlCardCruel Script(CardClass c) => c.card.GetComponent<ControlCardCruel>();
	static CardClass[] Cards => CreateCardsCruel.CardsArray.ToArray();
	static CardClass Find(int number, int suit) => Cards.First(c => c.number == number && c.suite == suit);
	/// <summary>
	/// A card counts as face up when its rotated forward vector points up, that is, has a positive
	/// y.
	/// </summary>
	static bool Up(CardClass c) => (c.trans.rotation * Vector3.forward).y > 0;
	static CardClass[] Tops => Cards.Where(c => Script(c).playing && !Script(c).thebase && c.trans.childCount == 0).ToArray();
	static CardClass Parent(CardClass c) => Cards.FirstOrDefault(p => p.trans == c.trans.parent);
	static void Drag(CardClass c, GameObject to) => Harness.Do("drag " + Harness.Id(c.card) + " " + Harness.Id(to));
	static GameObject Foundation(int suit) => CreateCardsCruel.BasesArray[suit - 1];
	static GameObject Redeal => CreateCardsCruel.BasesArray[4];

	/// <summary>Seed 3 deals, among the pile tops, the King and Queen of suit 3 and the 2 and 3 of suit 3.</summary>
	static void NewGame(Action prefs = null)
	{
		// This launches level 3 with no save and seed 3. prefs runs before PlayerPrefs are saved,
		// so options such as AutoPlay already hold at the first deal.
		Harness.Launch(3, null, 3, prefs);
		Harness.Do("wait 4");
	}

	/// <summary>Each pile from its root up, piles in deal order: "n/s n/s ...".</summary>
	static string[] Piles() => Cards.Where(c => Script(c).playing && c.trans.parent == CreateCardsCruel.BasesArray[0].transform.parent)
		.OrderByDescending(c => c.trans.position.z).ThenBy(c => c.trans.position.x)
		.Select(c => { var s = new StringBuilder(); for (CardClass k = c; k != null; k = Cards.FirstOrDefault(x => x.trans.parent == k.trans)) s.Append(k.number + "/" + k.suite + " "); return s.ToString(); })
		.ToArray();

	/// <summary>
	/// Holds the rank/suit, position, face and parent of every card in one string, so two calls
	/// match only when the whole table does.
	/// </summary>
	static string Table() => string.Join(";", Cards.Select(c => c.number + "/" + c.suite + "@" + c.trans.position.ToString() + (Up(c) ? "u" : "d") + "<" + (Parent(c) == null ? c.trans.parent.name : Parent(c).number + "/" + Parent(c).suite)));

	/// <summary>
	/// Colour is 2 − s % 2, which gives 1 for odd suits and 2 for even suits. Invariant keeps '.'
	/// as the decimal point whatever the culture.
	/// </summary>
	static string Record(int n, int s, bool last, bool bas, bool play, Vector3 at, string parent) =>
		FormattableString.Invariant($"{n},{s},{2 - s % 2},{(last ? "T" : "F")},F,{(bas ? "T" : "F")},{(play ? "T" : "F")},F,9,{at.x},{at.y},{at.z},270,180,0,{parent}|");

	[Fact]
	public void NewDealPutsTheAcesUpAndTwelvePilesOfFour()
	{
		NewGame();
		for (int s = 1; s <= 4; s++)
			Assert.Same(Foundation(s).transform, Find(1, s).trans.parent);
		string[] piles = Piles();
		Assert.Equal(12, piles.Length);
		Assert.All(piles, p => Assert.Equal(4, p.Trim().Split(' ').Length));
		Assert.All(Cards, c => Assert.True(Up(c)));
		Assert.Equal(12, Tops.Length);
		Assert.All(Tops, c => Assert.True(Script(c).thelast));
		Assert.Equal(48, CreateCardsCruel.HelperArray.length);
		Assert.Equal(0, CreateCardsCruel.DeckArray.length);
		Assert.False(GUISettingss.startNewGame);
	}

	[Fact]
	public void CardGoesOntoThePileTopOfItsSuitOneRankHigher()
	{
		NewGame();
		// under is the card the Queen covers, and it must become a pile top once she leaves.
		CardClass queen = Find(12, 3), king = Find(13, 3), under = Parent(queen);
		Drag(queen, king.card);
		Assert.Same(king.trans, queen.trans.parent);
		// A card placed on a pile sits 0.4 to the right of the card below it, checked to three
		// decimals.
		Assert.Equal(king.trans.position.x + 0.4f, queen.trans.position.x, 3);
		Assert.True(Script(under).thelast);
		Assert.False(Script(king).thelast);
		Assert.Equal(1, CreateCardsCruel.movescounter);
	}

	[Fact]
	public void CardGoesToItsFoundationByDragAndByDoubleClick()
	{
		NewGame();
		Drag(Find(2, 3), Foundation(3));
		Assert.Same(Find(1, 3).trans, Find(2, 3).trans.parent);
		Assert.True(Script(Find(2, 3)).thebase);
		Harness.Do("dclick " + Harness.Id(Find(3, 3).card));
		Assert.Same(Find(2, 3).trans, Find(3, 3).trans.parent);
	}

	[Fact]
	public void InvalidDropGoesBack()
	{
		NewGame();
		// A King of another suit is no target for this Queen, because a card goes only onto its
		// own suit one rank higher.
		CardClass queen = Find(12, 3), other = Tops.First(c => c.number == 13 && c.suite != 3), under = Parent(queen);
		Vector3 was = queen.trans.position;
		Drag(queen, other.card);
		Assert.Same(under.trans, queen.trans.parent);
		Assert.Equal(was, queen.trans.position);
		Assert.Equal(0, CreateCardsCruel.MovesArray.length);
	}

	[Fact]
	public void ClickOnTheRedealBaseDealsThePilesAgainInOrder()
	{
		NewGame();
		Drag(Find(2, 3), Foundation(3));
		string order = string.Concat(Piles());
		Harness.Do("click " + Harness.Id(Redeal), "wait 5");
		string[] piles = Piles();
		// The redeal keeps that order and cuts it into fours again. The 47 cards left make 11
		// piles of 4 and a last pile of 3.
		Assert.Equal(order, string.Concat(piles));
		Assert.Equal(12, piles.Length);
		Assert.Equal(3, piles[11].Trim().Split(' ').Length);
		Assert.All(Tops, c => Assert.True(Script(c).thelast));
		// The 47 cards in play minus the 12 tops leave 35 covered cards.
		Assert.Equal(47 - 12, Cards.Count(c => Script(c).playing && !Script(c).thebase && !Script(c).thelast));
	}

	[Fact]
	public void UndoWithUTakesBackARedealAndAMove()
	{
		NewGame();
		string[] dealt = Piles();
		object[] helper = Enumerable.Range(0, 48).Select(i => CreateCardsCruel.HelperArray[i]).ToArray();
		Drag(Find(2, 3), Foundation(3));
		string[] moved = Piles();
		Harness.Do("click " + Harness.Id(Redeal), "wait 5");
		// The first undo takes back the redeal, restoring HelperArray as well, and the second undo
		// takes back the drag.
		Harness.Do("key u");
		Assert.Equal(moved, Piles());
		Assert.Equal(helper, Enumerable.Range(0, 48).Select(i => CreateCardsCruel.HelperArray[i]));
		Harness.Do("key u");
		Assert.Equal(dealt, Piles());
		Assert.Equal(0, CreateCardsCruel.MovesArray.length);
	}

	[Fact]
	public void UndoingAMoveAfterARedealLetsTheRedealsUndoBringBackItsOwnOrder()
	{
		NewGame();
		Drag(Find(2, 3), Foundation(3));
		object[] helper = Enumerable.Range(0, CreateCardsCruel.HelperArray.length).Select(i => CreateCardsCruel.HelperArray[i]).ToArray();
		Harness.Do("click " + Harness.Id(Redeal), "wait 5");
		string[] redealt = Piles();
		// Picks the first pair of tops of one suit that are a rank apart. First throws if the
		// seed-3 redeal has no such pair.
		var (card, onto) = (from a in Tops from b in Tops where a.suite == b.suite && a.number == b.number - 1 select (a, b)).First();
		Drag(card, onto.card);
		Harness.Do("key u", "key u");
		Assert.Equal(helper, Enumerable.Range(0, CreateCardsCruel.HelperArray.length).Select(i => CreateCardsCruel.HelperArray[i]));
		Harness.Do("click " + Harness.Id(Redeal), "wait 5");
		// Redealing from the restored helper order repeats the first redeal.
		Assert.Equal(redealt, Piles());
	}

	[Fact]
	public void AutoPlaySendsTheNextCardsToTheirFoundations()
	{
		NewGame(() => PlayerPrefs.SetInt("AutoPlay", 1));
		Drag(Find(12, 3), Find(13, 3).card);
		Harness.Do("wait 4");
		// The 2 and then the 3 of suit 3 reach the foundation without any drag.
		Assert.Same(Find(2, 3).trans, Find(3, 3).trans.parent);
		Assert.Same(Find(1, 3).trans, Find(2, 3).trans.parent);
	}

	[Fact]
	public void RedealWithAutoPlayLeavesNoCardHeld()
	{
		Harness.Launch(3, null, 7, () => PlayerPrefs.SetInt("AutoPlay", 1));
		Harness.Do("wait 4", "click " + Harness.Id(Redeal), "wait 8");
		Assert.False(ControlCardCruel.grabbing);
		// Every card is either in a pile or on a foundation, so none is left held.
		Assert.Equal(52, Piles().Sum(p => p.Trim().Split(' ').Length) + Cards.Count(c => Script(c).thebase));
		Harness.Do("key u");
		Assert.Equal(0, CreateCardsCruel.MovesArray.length);
	}

	[Fact]
	public void QuitAndTheNextStartShowsTheSameTable()
	{
		NewGame();
		Drag(Find(12, 3), Find(13, 3).card);
		Drag(Find(2, 3), Foundation(3));
		string table = Table();
		Harness.Do("quit");
		// Relaunching with another seed shows that the table comes from the save and not from a
		// new deal.
		Harness.Relaunch(5);
		Harness.Do("wait 1");
		Assert.Equal(table, Table());
		Assert.True(Script(Find(2, 3)).thebase);
		Harness.Do("click " + Harness.Id(Redeal), "wait 5");
		Assert.Equal(12, Piles().Length);
	}

	[Fact]
	public void RestoredNearlyFinishedGameIsWon()
	{
		var save = new StringBuilder();
		for (int i = 0; i < 52; i++)
		{
			int n = i % 13 + 1, s = i / 13 + 1;
			// i runs by suit, then rank, so i = 51 is the King of suit 4, left alone with parent
			// tag N. Every other card goes up its suit's foundation: the Ace on base B(suit − 1),
			// each other card on record C(i − 1), which is its own suit one rank lower. Aces are
			// not marked playing.
			if (i == 51) save.Append(Record(13, 4, true, false, true, new Vector3(13.2f, 0.2f, 15.8f), "N"));
			else save.Append(Record(n, s, n == 13, true, n > 1, new Vector3(20.45f + 2.2f * (s - 1), 0.2f, 19.3f), n == 1 ? "B" + (s - 1) : "C" + (i - 1)));
		}
		save.Append("51|Cruel");
		Harness.Launch(3, save.ToString());
		Assert.Same(Find(11, 4).trans, Find(12, 4).trans.parent);
		Assert.False(CreateCardsCruel.finished);
		Drag(Find(13, 4), Foundation(4));
		Harness.Do("wait 2");
		// Placing the last card ends the game, wipes the save and asks for a new game.
		Assert.True(CreateCardsCruel.finished);
		Assert.Equal("", PlayerPrefs.GetString("SavedGame"));
		Assert.True(GUISettingss.startNewGame);
	}

	[Fact]
	public void LockedTheTwentiethMoveGoesToAbout()
	{
		NewGame();
		// Nineteen drags are each undone, and the twentieth sends the game to the About scene and
		// wipes the save.
		for (int i = 1; i <= 20; i++)
		{
			Assert.Equal("Game", Application.loadedLevelName);
			Drag(Find(12, 3), Find(13, 3).card);
			if (i < 20) Harness.Do("key u");
		}
		Harness.Do("wait 1");
		Assert.Equal("About", Application.loadedLevelName);
		Assert.Equal("", PlayerPrefs.GetString("SavedGame"));
	}

	[Fact]
	public void OnlyAPileTopMovesAndAFoundationCardStays()
	{
		NewGame();
		// The card under the Queen of suit 3 is not a pile top, so dragging it must leave it in
		// place.
		CardClass covered = Parent(Find(12, 3));
		Vector3 was = covered.trans.position;
		Drag(covered, Foundation(covered.suite));
		Assert.Equal(was, covered.trans.position);
		Drag(Find(2, 3), Foundation(3));
		// A card on its foundation cannot be moved back onto a pile.
		Drag(Find(2, 3), Find(3, 3).card);
		Assert.Same(Find(1, 3).trans, Find(2, 3).trans.parent);
	}

	[Fact]
	public void ControlZUndoesAsUDoes()
	{
		NewGame();
		string[] dealt = Piles();
		Drag(Find(12, 3), Find(13, 3).card);
		Harness.Do("key left_ctrl+z");
		Assert.Equal(dealt, Piles());
	}

	[Fact]
	public void LaterEntryKeepsTheTableInTheChosenSetUnlessANewGameIsAsked()
	{
		NewGame();
		Drag(Find(12, 3), Find(13, 3).card);
		string table = Table();
		Harness.Do("scene Settings");
		GUISettingss.selectionSet = 2;
		Harness.Do("scene Game");
		Assert.Equal(table, Table());
		// Selection set 2 shows materials named set3, and this name is the expected face of the
		// Ace of suit 2.
		Assert.Equal("set3 face 13", Find(1, 2).card.GetComponent<Renderer>().materials[0].name);
		// Asking for a new game makes the next entry deal afresh and reset the move count.
		GUISettingss.startNewGame = true;
		Harness.Do("scene Settings", "scene Game", "wait 4");
		Assert.NotEqual(table, Table());
		Assert.Equal(12, Piles().Length);
		Assert.Equal(0, CreateCardsCruel.movescounter);
	}

	[Fact]
	public void AnotherGamesSaveIsNotRestored()
	{
		// A save tagged Klondike is not restored, so Cruel deals a new table.
		Harness.Launch(3, "1,1,1|Klondike", 3);
		Harness.Do("wait 4");
		Assert.Equal(12, Piles().Length);
	}
}
