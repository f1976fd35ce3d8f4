/*
 * Runs a game of solitaire over 52 card objects and 9 base objects held in static fields, so the
 * card scripts and this component share one stock, covered waste, three face-up waste slots and a
 * set of undo stacks. Update is the hub: each frame it acts on flags raised elsewhere (saveGame,
 * checkgame, deal3), hides or shows the table when the level changes, runs the win check and
 * autoplay, handles undo and starts deals. DealThree covers the face-up waste and then deals from
 * the stock, or rebuilds the stock from the covered waste when the stock is empty. SaveGame writes
 * the whole table into one pipe-separated string in PlayerPrefs. Once a game reaches twenty moves,
 * checkPPPRegister checks a remote coin count and charges one coin from it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public partial class CreateCardsCanfield : MonoBehaviour
{
	public GameObject CardSample;

	public GameObject BaseSample;

	/// <summary>
	/// The 52 cards in a fixed order. A card's index here is its identity in the save string, in C
	/// parent codes, and in the stock and H entries.
	/// </summary>
	[NonSerialized]
	public static List<CardClass> CardsArray;

	/// <summary>
	/// The stock, used as a stack. Pop takes the top card to deal, and index 0 is the bottom card,
	/// which is laid lowest when the stock is rebuilt.
	/// </summary>
	[NonSerialized]
	public static UnityScript.Lang.Array DeckArray;

	/// <summary>
	/// Covered waste: DealThree pushes the face-up cards here when a new deal covers them, so its
	/// top is the card covered most recently.
	/// </summary>
	[NonSerialized]
	public static UnityScript.Lang.Array HelperArray;

	/// <summary>
	/// The nine base objects. Indexes 0 to 8 are what the B parent codes in the save string refer
	/// to, and every loop over bases assumes exactly nine.
	/// </summary>
	[NonSerialized]
	public static List<GameObject> BasesArray;

	/// <summary>
	/// A request flag. Update runs the win check, autoplay and the move-count gate once, then
	/// clears it.
	/// </summary>
	[NonSerialized]
	public static bool checkgame;

	/// <summary>
	/// Read only by the gate in Update: at exactly 20 a coin charge may start, and past 19 with
	/// neither unlock nor coins the game is sent to the About level.
	/// </summary>
	[NonSerialized]
	public static int movescounter;

	public AudioClip intro;

	public AudioClip finish;

	public AudioClip koin;

	[NonSerialized]
	public static bool savepositions;

	/// <summary>
	/// A request flag. Update turns it into one DealThree run and sets dealing first, so undo waits
	/// for the deal to finish.
	/// </summary>
	[NonSerialized]
	public static bool deal3;

	[NonSerialized]
	public static bool dealing;

	[NonSerialized]
	public static int dealnum;

	/// <summary>
	/// The face-up waste cards, left to right. card2 is parented to card1 and card3 to card2. Each
	/// has to stay on layer 11, because Update drops a reference as soon as its card's layer
	/// changes.
	/// </summary>
	[NonSerialized]
	public static CardClass card1;

	[NonSerialized]
	public static CardClass card2;

	[NonSerialized]
	public static CardClass card3;

	/// <summary>
	/// An undo stack of booleans. True is undone as a deal or a stock rebuild; false only restores
	/// the face-up waste references.
	/// </summary>
	[NonSerialized]
	public static UnityScript.Lang.Array MovesArray;

	/// <summary>
	/// Snapshots of card1 to card3, one per move. Each undo pops one entry from all three together
	/// with one from MovesArray, so the four stacks must grow and shrink in step.
	/// </summary>
	[NonSerialized]
	public static UnityScript.Lang.Array Card1Array;

	[NonSerialized]
	public static UnityScript.Lang.Array Card2Array;

	[NonSerialized]
	public static UnityScript.Lang.Array Card3Array;

	/// <summary>
	/// The four foundation bases. In AutoPlay, suit 1 to 4 builds on base1 to base4, and the win
	/// check counts the Rigidbodies under each.
	/// </summary>
	[NonSerialized]
	public static GameObject base1;

	[NonSerialized]
	public static GameObject base2;

	[NonSerialized]
	public static GameObject base3;

	[NonSerialized]
	public static GameObject base4;

	/// <summary>
	/// The level name seen on the previous frame, so the hide and show passes in Update run once
	/// per level change, not every frame.
	/// </summary>
	private string prevlevel;

	public bool loaded;

	[NonSerialized]
	public static bool finished;

	/// <summary>
	/// The horizontal step for the stock and waste. The stock x is 20.45 - 3 × 2.2 = 13.85, and the
	/// waste fan starts one step to its right at 16.05.
	/// </summary>
	[NonSerialized]
	public static float spacing = 2.2f;

	/// <summary>
	/// The rank every foundation starts from. AutoPlay adds it to a base's card count, and SaveGame
	/// writes it right after the 52 card records.
	/// </summary>
	[NonSerialized]
	public static int firstnumber;

	/// <summary>
	/// The stock and waste lie at z = 20 - offy, which is 19 with the default.
	/// </summary>
	[NonSerialized]
	public static int offy = 1;

	/// <summary>
	/// A request flag. Update saves once and clears it.
	/// </summary>
	[NonSerialized]
	public static bool saveGame;

	public AudioClip undosound;

	public GameObject numbermarkpref;

	public Material[] numbermaterial;

	/// <summary>
	/// Keeps this object across level loads. Because of that, Update hides and shows the cards and
	/// bases itself when the level changes.
	/// </summary>
	public void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(this);
	}

	public void OnApplicationQuit()
	{
		// Saving mid-drag or mid-animation would record cards in transit, so the save on quit is
		// skipped then; so it is once the lock or a win has cleared the save for a new game, so a
		// cleared game stays cleared.
		if (!ControlCardCanfield.grabbing && !GameController.animating && !(GUISettingss.startNewGame && GUISettingss.savedGame == string.Empty))
		{
			this.SaveGame();
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Builds the save string from scratch in GUISettingss.savedGame. It holds 52 card records each
	/// ending in a pipe, then firstnumber, then the card indexes of card1, card2 and card3 (-1 when
	/// a slot is empty), then each stock card's index from bottom to top, then the H entries, and
	/// finally the closing word. Each record has 17 comma-separated fields: number, suit, colour,
	/// six flags written as T or F, layer, position x y z, euler x y z, and the parent code.
	/// </summary>
	public void SaveGame()
	{
		ControlCardCanfield controlCardCanfield = null;
		// The string is reset first, so a finished game stores the empty string, and that path
		// flushes PlayerPrefs at once.
		GUISettingss.savedGame = string.Empty;
		if (CreateCardsCanfield.finished)
		{
			PlayerPrefs.SetString("SavedGame", GUISettingss.savedGame);
			PlayerPrefs.Save();
			return;
		}
		// Records are written in CardsArray order, so a record's position in the string matches
		// the index used by the parent codes and the stock entries.
		for (int i = 0; i < 52; i++)
		{
			controlCardCanfield = (ControlCardCanfield)CreateCardsCanfield.CardsArray[i].card.GetComponent(typeof(ControlCardCanfield));
			GUISettingss.savedGame = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(GUISettingss.savedGame, (object)controlCardCanfield.mynumber), ","), (object)controlCardCanfield.mysuite);
			GUISettingss.savedGame = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(GUISettingss.savedGame, ","), (object)controlCardCanfield.mycolor), ",");
			GUISettingss.savedGame = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(GUISettingss.savedGame, (object)this.BoolChar(controlCardCanfield.thelast)), ","), (object)this.BoolChar(controlCardCanfield.flipable));
			GUISettingss.savedGame = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(GUISettingss.savedGame, ","), (object)this.BoolChar(controlCardCanfield.thebase)), ",");
			GUISettingss.savedGame = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(GUISettingss.savedGame, (object)this.BoolChar(controlCardCanfield.playing)), ","), (object)this.BoolChar(controlCardCanfield.helper));
			GUISettingss.savedGame = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(GUISettingss.savedGame, ","), (object)this.BoolChar(controlCardCanfield.reserve)), ",");
			// Position and rotation go through RoundTwo, so 3.14159 is written as 3.14.
			GUISettingss.savedGame = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(GUISettingss.savedGame, (object)CreateCardsCanfield.CardsArray[i].card.layer), ","), (object)this.RoundTwo(CreateCardsCanfield.CardsArray[i].card.transform.position.x));
			GUISettingss.savedGame = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(GUISettingss.savedGame, ","), (object)this.RoundTwo(CreateCardsCanfield.CardsArray[i].card.transform.position.y)), ",");
			GUISettingss.savedGame = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(GUISettingss.savedGame, (object)this.RoundTwo(CreateCardsCanfield.CardsArray[i].card.transform.position.z)), ","), (object)this.RoundTwo(CreateCardsCanfield.CardsArray[i].card.transform.eulerAngles.x));
			GUISettingss.savedGame = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(GUISettingss.savedGame, ","), (object)this.RoundTwo(CreateCardsCanfield.CardsArray[i].card.transform.eulerAngles.y)), ",");
			GUISettingss.savedGame = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(GUISettingss.savedGame, (object)this.RoundTwo(CreateCardsCanfield.CardsArray[i].card.transform.eulerAngles.z)), ",");
			// Parent code: B plus a base index when the card hangs from one of the nine bases,
			// otherwise C plus a card index when it hangs from another card, otherwise N. For
			// example, a card on the third base writes B2 and a card stacked on card 17 writes
			// C17.
			string parentCode = "N";
			for (int j = 0; j < 9; j++)
			{
				if (CreateCardsCanfield.CardsArray[i].card.transform.parent == CreateCardsCanfield.BasesArray[j].transform)
				{
					parentCode = Boo.Lang.Runtime.RuntimeServices.op_Addition("B", (object)j);
				}
			}
			if (parentCode == "N")
			{
				for (int k = 0; k < 52; k++)
				{
					if (CreateCardsCanfield.CardsArray[i].card.transform.parent == CreateCardsCanfield.CardsArray[k].card.transform)
					{
						parentCode = Boo.Lang.Runtime.RuntimeServices.op_Addition("C", (object)k);
					}
				}
			}
			GUISettingss.savedGame = Boo.Lang.Runtime.RuntimeServices.op_Addition(GUISettingss.savedGame, parentCode);
			GUISettingss.savedGame = Boo.Lang.Runtime.RuntimeServices.op_Addition(GUISettingss.savedGame, "|");
		}
		GUISettingss.savedGame = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(GUISettingss.savedGame, (object)CreateCardsCanfield.firstnumber), "|");
		// Each waste slot is found by comparing references across all 52 cards. An empty slot
		// leaves -1, so a table with no face-up waste writes -1|-1|-1|.
		int cardIndex = -1;
		for (int l = 0; l < 52; l++)
		{
			if (CreateCardsCanfield.card1 != null && (CreateCardsCanfield.card1.card == CreateCardsCanfield.CardsArray[l].card))
			{
				cardIndex = l;
			}
		}
		GUISettingss.savedGame = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(GUISettingss.savedGame, (object)cardIndex), "|");
		cardIndex = -1;
		for (int m = 0; m < 52; m++)
		{
			if (CreateCardsCanfield.card2 != null && (CreateCardsCanfield.card2.card == CreateCardsCanfield.CardsArray[m].card))
			{
				cardIndex = m;
			}
		}
		GUISettingss.savedGame = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(GUISettingss.savedGame, (object)cardIndex), "|");
		cardIndex = -1;
		for (int n = 0; n < 52; n++)
		{
			if (CreateCardsCanfield.card3 != null && (CreateCardsCanfield.card3.card == CreateCardsCanfield.CardsArray[n].card))
			{
				cardIndex = n;
			}
		}
		GUISettingss.savedGame = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(GUISettingss.savedGame, (object)cardIndex), "|");
		// Stock cards are written from index 0, the bottom, upward as plain card indexes. The
		// break stops the search once a card is found, so each stock card is written once.
		for (int d = 0; d < CreateCardsCanfield.DeckArray.length; d++)
		{
			for (int c = 0; c < 52; c++)
			{
				if (((CardClass)CreateCardsCanfield.DeckArray[d]).card == CreateCardsCanfield.CardsArray[c].card)
				{
					GUISettingss.savedGame = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(GUISettingss.savedGame, (object)c), "|");
					break;
				}
			}
		}
		// The covered waste follows, in its order, as "H" entries.
		for (int h = 0; h < CreateCardsCanfield.HelperArray.length; h++)
		{
			GUISettingss.savedGame = Boo.Lang.Runtime.RuntimeServices.op_Addition(GUISettingss.savedGame, "H" + CreateCardsCanfield.CardsArray.IndexOf((CardClass)CreateCardsCanfield.HelperArray[h]) + "|");
		}
		// The closing word follows the last pipe, so splitting the string on pipes leaves it as
		// the final element.
		GUISettingss.savedGame = Boo.Lang.Runtime.RuntimeServices.op_Addition(GUISettingss.savedGame, "Canfield");
		// Only SetString is called here. Flushing to disk is left to callers such as
		// OnApplicationQuit, except on the finished path above.
		PlayerPrefs.SetString("SavedGame", GUISettingss.savedGame);
	}

	/// <summary>
	/// The inverse of BoolChar: only T reads as true, so an empty or unknown field reads as false.
	/// </summary>
	public bool ParseBool(string str)
	{
		return str == "T";
	}

	public string BoolChar(bool bol)
	{
		return bol ? "T" : "F";
	}

	/// <summary>
	/// Rounds to two decimals by scaling to hundredths and back. For example, -0.256 becomes -25.6,
	/// rounds to -26 and returns -0.26.
	/// </summary>
	public float RoundTwo(float num)
	{
		return Mathf.Round(num * 100f) / 100f;
	}

	/// <summary>
	/// Runs once per frame in a fixed order: pending save, level-change hide and show, win and
	/// autoplay check, waste reference cleanup, undo, then the pending deal. The cleanup comes
	/// before undo, so undo sees only face-up cards still on layer 11.
	/// </summary>
	public void Update()
	{
		if (CreateCardsCanfield.saveGame)
		{
			CreateCardsCanfield.saveGame = false;
			this.SaveGame();
		}
		// Leaving for any level other than Game hides all cards and bases. The checks skip objects
		// that have been destroyed.
		if (this.prevlevel != Application.loadedLevelName && Application.loadedLevelName != "Game")
		{
			for (int i = 0; i < 52; i++)
			{
				if (CreateCardsCanfield.CardsArray[i].card)
				{
					CreateCardsCanfield.CardsArray[i].card.SetActive(false);
				}
			}
			for (int j = 0; j < 9; j++)
			{
				if (CreateCardsCanfield.BasesArray[j])
				{
					CreateCardsCanfield.BasesArray[j].SetActive(false);
				}
			}
		}
		// Entering Game shows the cards and bases again and runs Start once more.
		if (this.prevlevel != Application.loadedLevelName && Application.loadedLevelName == "Game")
		{
			for (int k = 0; k < 52; k++)
			{
				CreateCardsCanfield.CardsArray[k].card.SetActive(true);
			}
			for (int l = 0; l < 9; l++)
			{
				CreateCardsCanfield.BasesArray[l].SetActive(true);
			}
			this.Start();
		}
		this.prevlevel = Application.loadedLevelName;
		if (CreateCardsCanfield.checkgame && !CreateCardsCanfield.finished)
		{
			int count1 = CreateCardsCanfield.base1.GetComponentsInChildren(typeof(Rigidbody)).Length;
			int count2 = CreateCardsCanfield.base2.GetComponentsInChildren(typeof(Rigidbody)).Length;
			int count3 = CreateCardsCanfield.base3.GetComponentsInChildren(typeof(Rigidbody)).Length;
			int count4 = CreateCardsCanfield.base4.GetComponentsInChildren(typeof(Rigidbody)).Length;
			// Each base counts its own Rigidbody plus the cards stacked in it, so a full suit
			// gives 14. More than 13 on all four bases means all 52 cards are home.
			if (count1 > 13 && count2 > 13 && count3 > 13 && count4 > 13)
			{
				CreateCardsCanfield.finished = true;
				this.GetComponent<AudioSource>().clip = finish;
				this.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.9f, 1.2f);
				this.GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
				this.GetComponent<AudioSource>().Play();
				GameOver.showGameOver = true;
				// startNewGame is set before SaveGame. With finished already true, the stored game
				// is the empty string, and the check in OnApplicationQuit then keeps it empty.
				GUISettingss.startNewGame = true;
				this.SaveGame();
				// Children are detached before physics is switched on, so each card moves on its
				// own. The explosion pushes every card away from (25, -8, 25), within radius 50,
				// with an upward modifier of 3.
				for (int m = 0; m < 52; m++)
				{
					CreateCardsCanfield.CardsArray[m].card.transform.DetachChildren();
					CreateCardsCanfield.CardsArray[m].card.GetComponent<Rigidbody>().useGravity = true;
					CreateCardsCanfield.CardsArray[m].card.GetComponent<Rigidbody>().isKinematic = false;
					CreateCardsCanfield.CardsArray[m].card.GetComponent<Rigidbody>().freezeRotation = false;
					CreateCardsCanfield.CardsArray[m].card.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
					CreateCardsCanfield.CardsArray[m].card.GetComponent<Rigidbody>().AddExplosionForce(500f, new Vector3(25f, -8f, 25f), 50f, 3f);
				}
				for (int n = 0; n < 52; n++)
				{
					CreateCardsCanfield.CardsArray[n].card.transform.parent = this.transform;
				}
			}
			else
			{
				// Autoplay runs only when this check did not end the game.
				if (GUISettingss.autoplay)
				{
					this.AutoPlay();
				}
			}
			// Cleared here, so the win check, autoplay and move gate run once per request.
			CreateCardsCanfield.checkgame = false;
			// From the 20th move on, with an unlock or coins, a coin charge starts only at exactly
			// move 20 and only if none has been charged yet. With neither, the saved game is wiped
			// and the About level loads.
			if (CreateCardsCanfield.movescounter > 19)
			{
				if (GUIAbout.unlocked || GUIAbout.koins > 0)
				{
					if (!GUIAbout.coincharged && GUIAbout.koins > 0 && CreateCardsCanfield.movescounter == 20)
					{
						((MonoBehaviour)this).StartCoroutine(this.checkPPPRegister());
					}
				}
				else
				{
					((MonoBehaviour)this).StartCoroutine(this.GoToAbout());
				}
			}
		}
		// A waste card whose layer is no longer 11 is no longer treated as face-up waste, so its
		// reference is dropped.
		if (CreateCardsCanfield.card1 != null && CreateCardsCanfield.card1.card.layer != 11)
		{
			CreateCardsCanfield.card1 = null;
		}
		if (CreateCardsCanfield.card2 != null && CreateCardsCanfield.card2.card.layer != 11)
		{
			CreateCardsCanfield.card2 = null;
		}
		if (CreateCardsCanfield.card3 != null && CreateCardsCanfield.card3.card.layer != 11)
		{
			CreateCardsCanfield.card3 = null;
		}
		// Either Command key or either Control key turns Z into undo. U and a double tap undo
		// without a modifier.
		bool modifierPressed = Input.GetKey(KeyCode.LeftCommand);
		if (!modifierPressed)
		{
			modifierPressed = Input.GetKey(KeyCode.RightCommand);
		}
		if (!modifierPressed)
		{
			modifierPressed = Input.GetKey(KeyCode.LeftControl);
		}
		if (!modifierPressed)
		{
			modifierPressed = Input.GetKey(KeyCode.RightControl);
		}
		// Undo is blocked after a win, while a deal runs, outside the Game level, while a card is
		// held or an animation plays, and when the undo stack is empty.
		if (!CreateCardsCanfield.finished && !CreateCardsCanfield.dealing && Application.loadedLevelName == "Game" && !ControlCardCanfield.grabbing && !GameController.animating && (CameraControl.doubletap || Input.GetKeyDown("u") || (Input.GetKeyDown("z") && modifierPressed)) && CreateCardsCanfield.MovesArray.length > 0)
		{
			// True marks a deal. If no waste is showing and the covered waste is empty, the deal
			// being undone was a stock rebuild, so the whole stock is popped back onto the covered
			// waste, which restores the order DealThree took it in. Otherwise the face-up cards
			// return to the stock in the order card3, card2, card1, so card1 is on top again, as
			// it was before it was dealt.
			if (Boo.Lang.Runtime.RuntimeServices.ToBool(CreateCardsCanfield.MovesArray.Pop()))
			{
				if (CreateCardsCanfield.HelperArray.length == 0 && CreateCardsCanfield.card1 == null && CreateCardsCanfield.card2 == null && CreateCardsCanfield.card3 == null)
				{
					int deckLength = CreateCardsCanfield.DeckArray.length;
					for (int d = 0; d < deckLength; d++)
					{
						CreateCardsCanfield.HelperArray.Push(CreateCardsCanfield.DeckArray.Pop());
					}
				}
				else
				{
					if (CreateCardsCanfield.card3 != null)
					{
						CreateCardsCanfield.DeckArray.Push((object)CreateCardsCanfield.card3);
						CreateCardsCanfield.card3.card.SendMessage("MakeHelper", false);
						CreateCardsCanfield.card3.card.SendMessage("MakePlaying", false);
						CreateCardsCanfield.card3.card.SendMessage("MakeLast", false);
						CreateCardsCanfield.card3 = null;
					}
					if (CreateCardsCanfield.card2 != null)
					{
						CreateCardsCanfield.DeckArray.Push((object)CreateCardsCanfield.card2);
						CreateCardsCanfield.card2.card.SendMessage("MakeHelper", false);
						CreateCardsCanfield.card2.card.SendMessage("MakePlaying", false);
						CreateCardsCanfield.card2 = null;
					}
					if (CreateCardsCanfield.card1 != null)
					{
						CreateCardsCanfield.DeckArray.Push((object)CreateCardsCanfield.card1);
						CreateCardsCanfield.card1.card.SendMessage("MakeHelper", false);
						CreateCardsCanfield.card1.card.SendMessage("MakePlaying", false);
						CreateCardsCanfield.card1 = null;
					}
				}
				// The previous face-up waste comes back from the snapshot stacks. Coerce converts
				// any entry not already typed as CardClass before the cast.
				object popped1 = CreateCardsCanfield.Card1Array.Pop();
				if (!(popped1 is CardClass))
				{
					popped1 = Boo.Lang.Runtime.RuntimeServices.Coerce(popped1, typeof(CardClass));
				}
				CreateCardsCanfield.card1 = (CardClass)popped1;
				object popped2 = CreateCardsCanfield.Card2Array.Pop();
				if (!(popped2 is CardClass))
				{
					popped2 = Boo.Lang.Runtime.RuntimeServices.Coerce(popped2, typeof(CardClass));
				}
				CreateCardsCanfield.card2 = (CardClass)popped2;
				object popped3 = CreateCardsCanfield.Card3Array.Pop();
				if (!(popped3 is CardClass))
				{
					popped3 = Boo.Lang.Runtime.RuntimeServices.Coerce(popped3, typeof(CardClass));
				}
				CreateCardsCanfield.card3 = (CardClass)popped3;
				// DealThree pushed each covered card onto HelperArray, so one entry is popped for
				// each card restored to a face-up slot.
				if (CreateCardsCanfield.card3 != null)
				{
					CreateCardsCanfield.HelperArray.Pop();
				}
				if (CreateCardsCanfield.card2 != null)
				{
					CreateCardsCanfield.HelperArray.Pop();
				}
				if (CreateCardsCanfield.card1 != null)
				{
					CreateCardsCanfield.HelperArray.Pop();
				}
			}
			else
			{
				// False marks a move that left the stock alone. Only the face-up references are
				// restored, and each restored card is put back on layer 11 so the cleanup above
				// keeps it on the next frame.
				object restored1 = CreateCardsCanfield.Card1Array.Pop();
				if (!(restored1 is CardClass))
				{
					restored1 = Boo.Lang.Runtime.RuntimeServices.Coerce(restored1, typeof(CardClass));
				}
				CreateCardsCanfield.card1 = (CardClass)restored1;
				object restored2 = CreateCardsCanfield.Card2Array.Pop();
				if (!(restored2 is CardClass))
				{
					restored2 = Boo.Lang.Runtime.RuntimeServices.Coerce(restored2, typeof(CardClass));
				}
				CreateCardsCanfield.card2 = (CardClass)restored2;
				object restored3 = CreateCardsCanfield.Card3Array.Pop();
				if (!(restored3 is CardClass))
				{
					restored3 = Boo.Lang.Runtime.RuntimeServices.Coerce(restored3, typeof(CardClass));
				}
				CreateCardsCanfield.card3 = (CardClass)restored3;
				if (CreateCardsCanfield.card1 != null)
				{
					CreateCardsCanfield.card1.card.layer = 11;
				}
				if (CreateCardsCanfield.card2 != null)
				{
					CreateCardsCanfield.card2.card.layer = 11;
				}
				if (CreateCardsCanfield.card3 != null)
				{
					CreateCardsCanfield.card3.card.layer = 11;
				}
			}
			this.GetComponent<AudioSource>().clip = undosound;
			// Pitch rises by one hundredth per remaining undo entry, so with 30 entries left the
			// sound plays at pitch 1.3.
			float pitchOffset = CreateCardsCanfield.MovesArray.length * 0.01f;
			this.GetComponent<AudioSource>().pitch = 1f + pitchOffset;
			this.GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
			this.GetComponent<AudioSource>().Play();
		}
		// The deal flag starts one coroutine. dealing is set before it starts, so undo is held off
		// until the coroutine clears it.
		if (CreateCardsCanfield.deal3)
		{
			CreateCardsCanfield.dealing = true;
			this.StartCoroutine(this.DealThree());
			CreateCardsCanfield.deal3 = false;
		}
	}

	/// <summary>
	/// Covers the current face-up waste, then deals three stock cards, or one when singlecard is
	/// set, or rebuilds the stock when it is empty. A rebuild deals nothing in the same run.
	/// dealing is cleared only at the end, after every wait on GameController.animating.
	/// </summary>
	public IEnumerator DealThree()
	{
		yield return null;
		// Only cards still on layer 11 are covered. They are pushed in the order card1, card2,
		// card3, so card3 ends on top of the covered waste. Each is dropped 4 units in y and freed
		// from the parent chain; card3 is not detached because no card hangs from it.
		if (CreateCardsCanfield.card1 != null && CreateCardsCanfield.card1.card.layer == 11)
		{
			CreateCardsCanfield.HelperArray.Push((object)CreateCardsCanfield.card1);
			CreateCardsCanfield.card1.card.transform.parent = this.transform;
			CreateCardsCanfield.card1.card.transform.DetachChildren();
			Vector3 position = CreateCardsCanfield.card1.card.transform.position;
			position.y -= 4;
			CreateCardsCanfield.card1.card.transform.position = position;
			CreateCardsCanfield.card1 = null;
		}
		if (CreateCardsCanfield.card2 != null && CreateCardsCanfield.card2.card.layer == 11)
		{
			CreateCardsCanfield.HelperArray.Push((object)CreateCardsCanfield.card2);
			CreateCardsCanfield.card2.card.transform.parent = this.transform;
			CreateCardsCanfield.card2.card.transform.DetachChildren();
			Vector3 position2 = CreateCardsCanfield.card2.card.transform.position;
			position2.y -= 4;
			CreateCardsCanfield.card2.card.transform.position = position2;
			CreateCardsCanfield.card2 = null;
		}
		if (CreateCardsCanfield.card3 != null && CreateCardsCanfield.card3.card.layer == 11)
		{
			CreateCardsCanfield.HelperArray.Push((object)CreateCardsCanfield.card3);
			CreateCardsCanfield.card3.card.transform.parent = this.transform;
			Vector3 position3 = CreateCardsCanfield.card3.card.transform.position;
			position3.y -= 4;
			CreateCardsCanfield.card3.card.transform.position = position3;
			CreateCardsCanfield.card3 = null;
		}
		// An empty stock is rebuilt by popping the covered waste, which reverses it. The card
		// covered first ends on top and is dealt first again.
		if (CreateCardsCanfield.DeckArray.length < 1)
		{
			int templen = CreateCardsCanfield.HelperArray.length;
			for(int i=0; i<templen; i++)
				CreateCardsCanfield.DeckArray.Push(CreateCardsCanfield.HelperArray.Pop());
			this.GetComponent<AudioSource>().clip = intro;
			this.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.9f, 1.2f);
			this.GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
			this.GetComponent<AudioSource>().Play();
			// Cards are laid bottom up at x 13.85 and z 19, each 0.025 higher than the one below,
			// so index 0 sits at 0.025 and index 23 at 0.6. Velocities are zeroed and the helper,
			// playing and last flags are cleared.
			for(int i=0; i<CreateCardsCanfield.DeckArray.length; i++)
			{
				((CardClass)CreateCardsCanfield.DeckArray[i]).card.transform.parent = this.transform;
				((CardClass)CreateCardsCanfield.DeckArray[i]).card.transform.DetachChildren();
				((CardClass)CreateCardsCanfield.DeckArray[i]).card.transform.position = new Vector3(20.45f - 3 * CreateCardsCanfield.spacing, (i + 1) * 0.025f, 20 - CreateCardsCanfield.offy);
				Quaternion rotation = ((CardClass)CreateCardsCanfield.DeckArray[i]).card.transform.rotation;
				Vector3 eulerAngles = rotation.eulerAngles;
				eulerAngles.x = 90f;
				rotation.eulerAngles = eulerAngles;
				((CardClass)CreateCardsCanfield.DeckArray[i]).card.transform.rotation = rotation;
				Quaternion rotation2 = ((CardClass)CreateCardsCanfield.DeckArray[i]).card.transform.rotation;
				Vector3 eulerAngles2 = rotation2.eulerAngles;
				eulerAngles2.y = 0f;
				rotation2.eulerAngles = eulerAngles2;
				((CardClass)CreateCardsCanfield.DeckArray[i]).card.transform.rotation = rotation2;
				((CardClass)CreateCardsCanfield.DeckArray[i]).card.GetComponent<Rigidbody>().velocity = Vector3.zero;
				((CardClass)CreateCardsCanfield.DeckArray[i]).card.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
				((CardClass)CreateCardsCanfield.DeckArray[i]).card.SendMessage("MakeHelper", false);
				((CardClass)CreateCardsCanfield.DeckArray[i]).card.SendMessage("MakePlaying", false);
				((CardClass)CreateCardsCanfield.DeckArray[i]).card.SendMessage("MakeLast", false);
			}
		}
		else
		{
			// Each dealt card is raised to its own height (1.5, 2 or 2.5), moved to x 16.05, 17.15
			// or 18.25 and flipped. Once GameController.animating clears, it is lowered to 0.2,
			// 0.25 or 0.3, so each later card rests above the earlier one.
			if (CreateCardsCanfield.DeckArray.length > 0)
			{
				object dealt1 = CreateCardsCanfield.DeckArray.Pop();
				if (!(dealt1 is CardClass))
				{
					dealt1 = Boo.Lang.Runtime.RuntimeServices.Coerce(dealt1, typeof(CardClass));
				}
				CreateCardsCanfield.card1 = (CardClass)dealt1;
				Vector3 position4 = CreateCardsCanfield.card1.card.transform.position;
				position4.y = 1.5f;
				CreateCardsCanfield.card1.card.transform.position = position4;
				CreateCardsCanfield.card1.card.SendMessage("MoveCard", new Vector3(20.45f - 3 * CreateCardsCanfield.spacing + CreateCardsCanfield.spacing * 1f, 1.5f, 20 - CreateCardsCanfield.offy));
				CreateCardsCanfield.card1.card.SendMessage("FlipCard");
				CreateCardsCanfield.card1.card.SendMessage("MakeHelper", true);
				CreateCardsCanfield.card1.card.SendMessage("MakePlaying", true);
				while (GameController.animating)
				{
					yield return null;
				}
				CreateCardsCanfield.card1.card.SendMessage("MoveCard", new Vector3(20.45f - 3 * CreateCardsCanfield.spacing + CreateCardsCanfield.spacing * 1f, 0.2f, 20 - CreateCardsCanfield.offy));
			}
			// Without singlecard, up to two more cards follow. Each is parented to the card before
			// it, and the last flag passes on, so card3 ends as the only one of the three marked
			// last.
			if (!GUISettingss.singlecard)
			{
				if (CreateCardsCanfield.DeckArray.length > 0)
				{
					object dealt2 = CreateCardsCanfield.DeckArray.Pop();
					if (!(dealt2 is CardClass))
					{
						dealt2 = Boo.Lang.Runtime.RuntimeServices.Coerce(dealt2, typeof(CardClass));
					}
					CreateCardsCanfield.card2 = (CardClass)dealt2;
					Vector3 position5 = CreateCardsCanfield.card2.card.transform.position;
					position5.y = 2f;
					CreateCardsCanfield.card2.card.transform.position = position5;
					CreateCardsCanfield.card2.card.SendMessage("MoveCard", new Vector3(20.45f - 3 * CreateCardsCanfield.spacing + CreateCardsCanfield.spacing * 1.5f, 2f, 20 - CreateCardsCanfield.offy));
					CreateCardsCanfield.card2.card.SendMessage("FlipCard");
					CreateCardsCanfield.card2.card.SendMessage("MakeHelper", true);
					CreateCardsCanfield.card2.card.SendMessage("MakePlaying", true);
					CreateCardsCanfield.card2.card.transform.parent = CreateCardsCanfield.card1.card.transform;
					CreateCardsCanfield.card1.card.SendMessage("MakeLast", false);
					while (GameController.animating)
					{
						yield return null;
					}
					CreateCardsCanfield.card2.card.SendMessage("MoveCard", new Vector3(20.45f - 3 * CreateCardsCanfield.spacing + CreateCardsCanfield.spacing * 1.5f, 0.25f, 20 - CreateCardsCanfield.offy));
				}
				if (CreateCardsCanfield.DeckArray.length > 0)
				{
					object dealt3 = CreateCardsCanfield.DeckArray.Pop();
					if (!(dealt3 is CardClass))
					{
						dealt3 = Boo.Lang.Runtime.RuntimeServices.Coerce(dealt3, typeof(CardClass));
					}
					CreateCardsCanfield.card3 = (CardClass)dealt3;
					Vector3 position6 = CreateCardsCanfield.card3.card.transform.position;
					position6.y = 2.5f;
					CreateCardsCanfield.card3.card.transform.position = position6;
					CreateCardsCanfield.card3.card.SendMessage("MoveCard", new Vector3(20.45f - 3 * CreateCardsCanfield.spacing + CreateCardsCanfield.spacing * 2f, 2.5f, 20 - CreateCardsCanfield.offy));
					CreateCardsCanfield.card3.card.SendMessage("FlipCard");
					CreateCardsCanfield.card3.card.SendMessage("MakeHelper", true);
					CreateCardsCanfield.card3.card.SendMessage("MakePlaying", true);
					CreateCardsCanfield.card3.card.SendMessage("MakeLast", true);
					CreateCardsCanfield.card3.card.transform.parent = CreateCardsCanfield.card2.card.transform;
					CreateCardsCanfield.card2.card.SendMessage("MakeLast", false);
					while (GameController.animating)
					{
						yield return null;
					}
					CreateCardsCanfield.card3.card.SendMessage("MoveCard", new Vector3(20.45f - 3 * CreateCardsCanfield.spacing + CreateCardsCanfield.spacing * 2f, 0.3f, 20 - CreateCardsCanfield.offy));
				}
			}
		}
		// After a deal, autoplay waits two seconds through StartAutoPlay.
		if (GUISettingss.autoplay)
		{
			this.StartCoroutine(this.StartAutoPlay());
		}
		CreateCardsCanfield.dealing = false;
	}

	/// <summary>
	/// Zeroes linear and angular velocity on all nine bases and all 52 cards, leaving their
	/// positions and kinematic settings as they are.
	/// </summary>
	public static void StopCards()
	{
		for (int i = 0; i < 9; i++)
		{
			CreateCardsCanfield.BasesArray[i].GetComponent<Rigidbody>().velocity = Vector3.zero;
			CreateCardsCanfield.BasesArray[i].GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		}
		for (int j = 0; j < 52; j++)
		{
			CreateCardsCanfield.CardsArray[j].card.GetComponent<Rigidbody>().velocity = Vector3.zero;
			CreateCardsCanfield.CardsArray[j].card.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		}
	}

	/// <summary>
	/// Scans CardsArray in order for the first card that can go straight onto its foundation. The
	/// card must be the next rank for the base of its suit, carry the last flag and have no
	/// children. If it is a waste card, it must also match one of card1 to card3 by number and
	/// suit. On a match it asks the card to play itself (only in the Game level) and reruns one
	/// frame later through DelayedAutoPlay, so moves chain until no card qualifies.
	/// </summary>
	public void AutoPlay()
	{
		// The next rank is the child count plus firstnumber minus 1, wrapping from the King to the
		// Ace. An empty base (count 1) asks for firstnumber. With firstnumber 5 and three cards
		// already placed (count 4), it asks for 8; with firstnumber 12, count 3 asks for 1.
		int next1 = (CreateCardsCanfield.base1.GetComponentsInChildren(typeof(Rigidbody)).Length + CreateCardsCanfield.firstnumber - 2) % 13 + 1;
		int next2 = (CreateCardsCanfield.base2.GetComponentsInChildren(typeof(Rigidbody)).Length + CreateCardsCanfield.firstnumber - 2) % 13 + 1;
		int next3 = (CreateCardsCanfield.base3.GetComponentsInChildren(typeof(Rigidbody)).Length + CreateCardsCanfield.firstnumber - 2) % 13 + 1;
		int next4 = (CreateCardsCanfield.base4.GetComponentsInChildren(typeof(Rigidbody)).Length + CreateCardsCanfield.firstnumber - 2) % 13 + 1;
		for (int i = 0; i < 52; i++)
		{
			ControlCardCanfield controlCardCanfield = (ControlCardCanfield)CreateCardsCanfield.CardsArray[i].card.GetComponent(typeof(ControlCardCanfield));
			// The helper test rules out covered waste cards, which keep their helper flag after
			// DealThree covers them but are not among card1 to card3.
			if (CreateCardsCanfield.CardsArray[i].number == next1 && CreateCardsCanfield.CardsArray[i].suite == 1 && controlCardCanfield.thelast && CreateCardsCanfield.CardsArray[i].card.transform.childCount == 0 && (!controlCardCanfield.helper || (controlCardCanfield.helper && ((CreateCardsCanfield.card1 != null && CreateCardsCanfield.CardsArray[i].number == CreateCardsCanfield.card1.number && CreateCardsCanfield.CardsArray[i].suite == CreateCardsCanfield.card1.suite) || (CreateCardsCanfield.card2 != null && CreateCardsCanfield.CardsArray[i].number == CreateCardsCanfield.card2.number && CreateCardsCanfield.CardsArray[i].suite == CreateCardsCanfield.card2.suite) || (CreateCardsCanfield.card3 != null && CreateCardsCanfield.CardsArray[i].number == CreateCardsCanfield.card3.number && CreateCardsCanfield.CardsArray[i].suite == CreateCardsCanfield.card3.suite)))))
			{
				if (Application.loadedLevelName == "Game")
				{
					CreateCardsCanfield.CardsArray[i].card.SendMessage("TryAutoPlay");
				}
				// The break stops at the first move. The next pass recounts the bases before
				// choosing again.
				this.StartCoroutine(this.DelayedAutoPlay());
				break;
			}
			if (CreateCardsCanfield.CardsArray[i].number == next2 && CreateCardsCanfield.CardsArray[i].suite == 2 && controlCardCanfield.thelast && CreateCardsCanfield.CardsArray[i].card.transform.childCount == 0 && (!controlCardCanfield.helper || (controlCardCanfield.helper && ((CreateCardsCanfield.card1 != null && CreateCardsCanfield.CardsArray[i].number == CreateCardsCanfield.card1.number && CreateCardsCanfield.CardsArray[i].suite == CreateCardsCanfield.card1.suite) || (CreateCardsCanfield.card2 != null && CreateCardsCanfield.CardsArray[i].number == CreateCardsCanfield.card2.number && CreateCardsCanfield.CardsArray[i].suite == CreateCardsCanfield.card2.suite) || (CreateCardsCanfield.card3 != null && CreateCardsCanfield.CardsArray[i].number == CreateCardsCanfield.card3.number && CreateCardsCanfield.CardsArray[i].suite == CreateCardsCanfield.card3.suite)))))
			{
				if (Application.loadedLevelName == "Game")
				{
					CreateCardsCanfield.CardsArray[i].card.SendMessage("TryAutoPlay");
				}
				this.StartCoroutine(this.DelayedAutoPlay());
				break;
			}
			if (CreateCardsCanfield.CardsArray[i].number == next3 && CreateCardsCanfield.CardsArray[i].suite == 3 && controlCardCanfield.thelast && CreateCardsCanfield.CardsArray[i].card.transform.childCount == 0 && (!controlCardCanfield.helper || (controlCardCanfield.helper && ((CreateCardsCanfield.card1 != null && CreateCardsCanfield.CardsArray[i].number == CreateCardsCanfield.card1.number && CreateCardsCanfield.CardsArray[i].suite == CreateCardsCanfield.card1.suite) || (CreateCardsCanfield.card2 != null && CreateCardsCanfield.CardsArray[i].number == CreateCardsCanfield.card2.number && CreateCardsCanfield.CardsArray[i].suite == CreateCardsCanfield.card2.suite) || (CreateCardsCanfield.card3 != null && CreateCardsCanfield.CardsArray[i].number == CreateCardsCanfield.card3.number && CreateCardsCanfield.CardsArray[i].suite == CreateCardsCanfield.card3.suite)))))
			{
				if (Application.loadedLevelName == "Game")
				{
					CreateCardsCanfield.CardsArray[i].card.SendMessage("TryAutoPlay");
				}
				this.StartCoroutine(this.DelayedAutoPlay());
				break;
			}
			if (CreateCardsCanfield.CardsArray[i].number == next4 && CreateCardsCanfield.CardsArray[i].suite == 4 && controlCardCanfield.thelast && CreateCardsCanfield.CardsArray[i].card.transform.childCount == 0 && (!controlCardCanfield.helper || (controlCardCanfield.helper && ((CreateCardsCanfield.card1 != null && CreateCardsCanfield.CardsArray[i].number == CreateCardsCanfield.card1.number && CreateCardsCanfield.CardsArray[i].suite == CreateCardsCanfield.card1.suite) || (CreateCardsCanfield.card2 != null && CreateCardsCanfield.CardsArray[i].number == CreateCardsCanfield.card2.number && CreateCardsCanfield.CardsArray[i].suite == CreateCardsCanfield.card2.suite) || (CreateCardsCanfield.card3 != null && CreateCardsCanfield.CardsArray[i].number == CreateCardsCanfield.card3.number && CreateCardsCanfield.CardsArray[i].suite == CreateCardsCanfield.card3.suite)))))
			{
				if (Application.loadedLevelName == "Game")
				{
					CreateCardsCanfield.CardsArray[i].card.SendMessage("TryAutoPlay");
				}
				this.StartCoroutine(this.DelayedAutoPlay());
				break;
			}
		}
	}

	/// <summary>
	/// Leaves one frame between autoplay moves, so each pass counts the bases after the previous
	/// TryAutoPlay.
	/// </summary>
	public IEnumerator DelayedAutoPlay()
	{
		yield return null;
		this.AutoPlay();
	}

	public IEnumerator StartAutoPlay()
	{
		yield return new WaitForSeconds(2f);
		this.AutoPlay();
	}

	/// <summary>
	/// Wipes the stored game and forces a new one before leaving, so no saved game is left to
	/// resume. It waits for animations to finish before loading About.
	/// </summary>
	public IEnumerator GoToAbout()
	{
		GUISettingss.startNewGame = true;
		GUISettingss.savedGame = string.Empty;
		PlayerPrefs.SetString("SavedGame", GUISettingss.savedGame);
		PlayerPrefs.Save();
		while (GameController.animating)
		{
			yield return null;
		}
		Application.LoadLevel("About");
	}

	/// <summary>
	/// Posts the stored KeyCode to GUIAbout.thepaddress and removes every &lt;br before splitting
	/// the reply on &gt;. For example, a&lt;br&gt;X&lt;br&gt;7 becomes a&gt;X&gt;7, giving X as the
	/// identifier and 7 coins. A null reply text gets one retry after two seconds, and a request
	/// error sets the coins to zero. Only when the identifier matches this device does a second
	/// post, of PlayIntroSound.thecode to GUIAbout.theppaddress, take one coin.
	/// </summary>
	public IEnumerator checkPPPRegister()
	{
		int tempkoins = 0;
		string theresult = string.Empty;
		WWWForm myform = new WWWForm();
		myform.AddField("id", "null");
		myform.AddField("Key", PlayerPrefs.GetString("KeyCode", string.Empty));
		WWW www = new WWW(GUIAbout.thepaddress, myform);
		yield return (object)www;
		if (!string.IsNullOrEmpty(www.error))
		{
			theresult = "Error";
		}
		else
		{
			theresult = www.text;
			if (theresult != (string)null && theresult != string.Empty)
			{
				theresult = theresult.Replace("<br", string.Empty);
				string[] lines = theresult.Split(">"[0]);
				theresult = lines[1];
				tempkoins = UnityScript.Lang.UnityBuiltins.parseInt(lines[2]);
			}
		}
		if (theresult == (string)null)
		{
			yield return (object)new WaitForSeconds(2f);
			www = new WWW(GUIAbout.thepaddress, myform);
			yield return (object)www;
			if (!string.IsNullOrEmpty(www.error))
			{
				theresult = "Error";
			}
			else
			{
				theresult = www.text;
				if (theresult != (string)null && theresult != string.Empty)
				{
					theresult = theresult.Replace("<br", string.Empty);
					string[] retryLines = theresult.Split(">"[0]);
					theresult = retryLines[1];
					tempkoins = UnityScript.Lang.UnityBuiltins.parseInt(retryLines[2]);
				}
			}
		}
		if (theresult == "Error")
		{
			GUIAbout.koins = 0;
		}
		// On mobile the list holds a single null entry, so only the device identifier can match.
		// Elsewhere the upper-cased reply is compared with each string MacFinder returns.
		string[] macaddress = null;
		if (PlayIntroSound.mobile)
		{
			macaddress = new string[1];
		}
		else
		{
			macaddress = MacFinder.GetMacAddress();
		}
		if (this.Containss(macaddress, theresult.ToUpper()) || theresult == SystemInfo.deviceUniqueIdentifier)
		{
			// A matching device with fewer than one coin has its count set to zero, and no charge
			// is attempted.
			if (tempkoins < 1)
			{
				GUIAbout.koins = 0;
			}
			else
			{
				myform = new WWWForm();
				myform.AddField("id", "null");
				myform.AddField("Key", PlayIntroSound.thecode);
				www = new WWW(GUIAbout.theppaddress, myform);
				yield return (object)www;
				if (string.IsNullOrEmpty(www.error))
				{
					// The count drops by one, coincharged is set and the coin sound plays only
					// after the second request returns without an error.
					GUIAbout.koins = tempkoins - 1;
					GUIAbout.coincharged = true;
					((Component)this).GetComponent<AudioSource>().clip = koin;
					((Component)this).GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
					((Component)this).GetComponent<AudioSource>().Play();
				}
			}
		}
	}

	/// <summary>
	/// A linear search for an exact match. It scans the whole array even after a hit, and returns
	/// false for an empty array.
	/// </summary>
	public bool Containss(string[] arreglo, string palabra)
	{
		bool result = false;
		for (int i = 0; i < UnityScript.Lang.Extensions.get_length((Array)arreglo); i++)
		{
			if (arreglo[i] == palabra)
			{
				result = true;
			}
		}
		return result;
	}
}
