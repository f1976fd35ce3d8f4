/*
 * Holds the shared state of a Klondike solitaire table in static fields and runs it frame by
 * frame. It saves the layout to PlayerPrefs as a delimited string, detects a win from four
 * foundation bases, undoes stock draws, deals one or three cards from the stock and runs
 * auto-play. The object survives scene loads. Update hides cards and bases outside the "Game"
 * scene, then reactivates them and calls Start again on return. Other scripts raise flags such as
 * checkgame, saveGame and deal3, and Update acts on them on a later frame. Each undo pops
 * MovesArray together with Card1Array, Card2Array and Card3Array, so those four stacks are read in
 * step.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public partial class CreateCardsKlondike : MonoBehaviour {
	
	public GameObject CardSample;
	public GameObject BaseSample;
	[System.NonSerialized]
	public static System.Collections.Generic.List<CardClass> CardsArray = new System.Collections.Generic.List<CardClass>();
	[System.NonSerialized]
	public static UnityScript.Lang.Array DeckArray = new UnityScript.Lang.Array();
	[System.NonSerialized]
	public static UnityScript.Lang.Array HelperArray = new UnityScript.Lang.Array();
	[System.NonSerialized]
	public static System.Collections.Generic.List<GameObject> BasesArray = new System.Collections.Generic.List<GameObject>();
	[System.NonSerialized]
	public static bool checkgame = false;
	[System.NonSerialized]
	public static int movescounter = 0;

	public AudioClip intro;
	public AudioClip finish;
	public AudioClip koin;

	[System.NonSerialized]
	public static bool savepositions = false;
	/// <summary>
	/// Request flag. Update starts DealThree and clears it in the same frame.
	/// </summary>
	[System.NonSerialized]
	public static bool deal3 = false;
	/// <summary>
	/// True from the frame DealThree is started until it finishes. Undo is blocked during that
	/// time.
	/// </summary>
	[System.NonSerialized]
	public static bool dealing = false;
	[System.NonSerialized]
	public static int dealnum = 0;
	/// <summary>
	/// card1, card2 and card3 are the face-up drawn cards. When three are dealt, card3 is parented
	/// to card2 and card2 to card1. Update drops any slot whose card is no longer on layer 11.
	/// </summary>
	[System.NonSerialized]
	public static CardClass card1 = null;
	[System.NonSerialized]
	public static CardClass card2 = null;
	[System.NonSerialized]
	public static CardClass card3 = null;
	/// <summary>
	/// Each popped entry is converted to a bool. True undoes a stock draw; false only restores the
	/// previous slot references.
	/// </summary>
	[System.NonSerialized]
	public static UnityScript.Lang.Array MovesArray = new UnityScript.Lang.Array();
	/// <summary>
	/// Card1Array, Card2Array and Card3Array hold earlier values of card1 to card3 and may hold
	/// nulls.
	/// </summary>
	[System.NonSerialized]
	public static UnityScript.Lang.Array Card1Array = new UnityScript.Lang.Array();
	[System.NonSerialized]
	public static UnityScript.Lang.Array Card2Array = new UnityScript.Lang.Array();
	[System.NonSerialized]
	public static UnityScript.Lang.Array Card3Array = new UnityScript.Lang.Array();
	/// <summary>
	/// base1 to base4 are compared in Update and AutoPlay by counting Rigidbody components from
	/// GetComponentsInChildren. That count includes the object's own components as well as all of
	/// its descendants.
	/// </summary>
	[System.NonSerialized]
	public static GameObject base1;
	[System.NonSerialized]
	public static GameObject base2;
	[System.NonSerialized]
	public static GameObject base3;
	[System.NonSerialized]
	public static GameObject base4;
	/// <summary>
	/// Horizontal step between stock and slots. With 2.2 the stock x is 20.45 - 6.6 = 13.85, and
	/// card1, card2 and card3 sit at 16.05, 17.15 and 18.25.
	/// </summary>
	[System.NonSerialized]
	public static float spacing = 2.2f;
	/// <summary>
	/// Subtracted from z = 20, so the stock row lies at z = 19.
	/// </summary>
	[System.NonSerialized]
	public static int offy = 1;
	[System.NonSerialized]
	public static bool finished = false;
	/// <summary>
	/// Request flag. Update calls SaveGame and clears it.
	/// </summary>
	[System.NonSerialized]
	public static bool saveGame = false;

	/// <summary>
	/// Scene name from the previous frame. Comparing it lets the hide and show blocks in Update run
	/// once per scene change, not every frame.
	/// </summary>
	string prevlevel;
	bool loaded = false;

	public AudioClip undosound;

	/// <summary>
	/// Keeps this object across scene loads. It then destroys every root object whose name contains
	/// "Card Klondike" in the scene this object belongs to at that point.
	/// </summary>
	public virtual void Awake() {
		UnityEngine.Object.DontDestroyOnLoad(this);
		DeleteOutcast();
	}

	public virtual void OnApplicationQuit() {
		// No save is made while a card is dragged or animating, because positions would be
		// mid-move, nor once the lock or a win has cleared the save for a new game (startNewGame
		// with an empty savedGame), so a cleared game stays cleared.
		if ((!ControlCardKlondike.grabbing && !GameController.animating && !(GUISettingss.startNewGame && GUISettingss.savedGame == string.Empty))) {
			SaveGame();
			PlayerPrefs.Save();
		}
	}
		
	/// <summary>
	/// Builds the save string. Each of the 52 cards gets 15 comma-separated fields and a parent
	/// token, then "|". Next come the three slot indices (-1 for an empty slot), the stock indices
	/// in DeckArray order, "H" plus the index for each helper, and finally "Klondike". After a win
	/// it stores an empty string instead, so no game resumes.
	/// </summary>
	public virtual void SaveGame() {
		ControlCardKlondike cardscript = null;
		GUISettingss.savedGame = string.Empty;
		if (finished) {
			PlayerPrefs.SetString("SavedGame", GUISettingss.savedGame);
			PlayerPrefs.Save();
		}
		else {
			int x = 0;
			int xx = 0;
			for (x = 0;x < 52; x++) {
				// The fields are mynumber, mysuite, mycolor, five T/F flags, layer, position x/y/z
				// and euler angles x/y/z, all rounded to two decimals.
				cardscript = (ControlCardKlondike)CardsArray[x].card.GetComponent(typeof(ControlCardKlondike));
				GUISettingss.savedGame = GUISettingss.savedGame + cardscript.mynumber + ",";
				GUISettingss.savedGame = GUISettingss.savedGame + cardscript.mysuite + ",";
				GUISettingss.savedGame = GUISettingss.savedGame + cardscript.mycolor + ",";
				GUISettingss.savedGame = GUISettingss.savedGame + BoolChar(cardscript.thelast) + ",";
				GUISettingss.savedGame = GUISettingss.savedGame + BoolChar(cardscript.flipable) + ",";
				GUISettingss.savedGame = GUISettingss.savedGame + BoolChar(cardscript.thebase) + ",";
				GUISettingss.savedGame = GUISettingss.savedGame + BoolChar(cardscript.playing) + ",";
				GUISettingss.savedGame = GUISettingss.savedGame + BoolChar(cardscript.helper) + ",";
				GUISettingss.savedGame = GUISettingss.savedGame + CardsArray[x].card.layer + ",";
				GUISettingss.savedGame = GUISettingss.savedGame + RoundTwo(CardsArray[x].card.transform.position.x) + ",";
				GUISettingss.savedGame = GUISettingss.savedGame + RoundTwo(CardsArray[x].card.transform.position.y) + ",";
				GUISettingss.savedGame = GUISettingss.savedGame + RoundTwo(CardsArray[x].card.transform.position.z) + ",";
				GUISettingss.savedGame = GUISettingss.savedGame + RoundTwo(CardsArray[x].card.transform.eulerAngles.x) + ",";
				GUISettingss.savedGame = GUISettingss.savedGame + RoundTwo(CardsArray[x].card.transform.eulerAngles.y) + ",";
				GUISettingss.savedGame = GUISettingss.savedGame + RoundTwo(CardsArray[x].card.transform.eulerAngles.z) + ",";
				// "N" remains when the parent is neither a base nor a card, for example a card
				// reparented to this object by DealThree.
				string tempparent = "N";
				for (xx = 0;xx < 12; xx++) {
					if (CardsArray[x].card.transform.parent == BasesArray[xx].transform) tempparent = "B" + xx;
				}
				// Card parents are searched only when no base matched, so a card under a base is
				// always written as "B".
				if (tempparent == "N") {
					for (xx = 0;xx < 52; xx++) {
						if (CardsArray[x].card.transform.parent == CardsArray[xx].card.transform) tempparent = "C" + xx;
					}
				}
				GUISettingss.savedGame = GUISettingss.savedGame + tempparent;
				GUISettingss.savedGame = GUISettingss.savedGame + "|";
			}
			// Linear search for card1's index. It stays -1 when the slot is null.
			int wasteindex = -1;
			for (xx = 0;xx < 52; xx++) {
				if (card1 != null) {
					if (card1.card == CardsArray[xx].card) wasteindex = xx;
				}
			}
			GUISettingss.savedGame = GUISettingss.savedGame + wasteindex + "|";
			wasteindex = -1;
			for (xx = 0;xx < 52; xx++) {
				if (card2 != null) {
					if (card2.card == CardsArray[xx].card) wasteindex = xx;
				}
			}
			GUISettingss.savedGame = GUISettingss.savedGame + wasteindex + "|";
			wasteindex = -1;
			for (xx = 0;xx < 52; xx++) {
				if (card3 != null) {
					if (card3.card == CardsArray[xx].card) wasteindex = xx;
				}
			}
			GUISettingss.savedGame = GUISettingss.savedGame + wasteindex + "|";
			// A stock entry whose card is not found in CardsArray writes nothing, which would
			// shorten the list.
			for (x = 0;x < DeckArray.length; x++) {
				for (xx = 0;xx < 52; xx++) {
					if (((CardClass)DeckArray[x]).card == CardsArray[xx].card) {
						GUISettingss.savedGame = GUISettingss.savedGame + xx + "|";
						break;
					}
				}
			}
			// IndexOf returns -1 for a card absent from CardsArray, giving "H-1".
			for (x = 0;x < HelperArray.length; x++) GUISettingss.savedGame = GUISettingss.savedGame + "H" + CardsArray.IndexOf((CardClass)HelperArray[x]) + "|";
			GUISettingss.savedGame = GUISettingss.savedGame + "Klondike";
			PlayerPrefs.SetString("SavedGame", GUISettingss.savedGame);
		}

	}
		
	/// <summary>
	/// Inverse of BoolChar: any string other than "T" reads as false.
	/// </summary>
	public virtual bool ParseBool(string str) {
		return str == "T";
	}

	public virtual string BoolChar(bool bol) {
		return (!bol ? "F" : "T");
	}

	/// <summary>
	/// Example: 3.14159 becomes 314.159, rounds to 314, then divides back to 3.14.
	/// </summary>
	public virtual float RoundTwo(float num) {
		return Mathf.Round(num * 100) / 100;
	}
		
	/// <summary>
	/// Runs in order: pending save, scene change handling, win check, slot cleanup, undo and
	/// pending deal. A flag set during this frame's undo is still seen before the frame ends.
	/// </summary>
	public virtual void Update() {
		if (saveGame) {
			saveGame = false;
			SaveGame();
		}
		// Leaving "Game" only deactivates objects. The truth checks skip cards or bases that were
		// destroyed.
		if ((prevlevel != Application.loadedLevelName && Application.loadedLevelName != "Game")) {
			for (int x = 0;x < 52; x++) {
				if (CardsArray[x].card) CardsArray[x].card.SetActive(false);
			}
			for (int y = 0;y < 12; y++) {
				if (BasesArray[y]) BasesArray[y].SetActive(false);
			}
		}
		if ((prevlevel != Application.loadedLevelName && Application.loadedLevelName == "Game")) {
			for (int xx = 0;xx < 52; xx++) {
				CardsArray[xx].card.SetActive(true);
			}
			for (int yy = 0;yy < 12; yy++) {
				BasesArray[yy].SetActive(true);
			}
			// Start runs again on every return to the "Game" scene so the table is set up anew.
			Start();
		}
		prevlevel = Application.loadedLevelName;
		if ((checkgame && !finished)) {
			int base1count = base1.GetComponentsInChildren(typeof(Rigidbody)).Length;
			int base2count = base2.GetComponentsInChildren(typeof(Rigidbody)).Length;
			int base3count = base3.GetComponentsInChildren(typeof(Rigidbody)).Length;
			int base4count = base4.GetComponentsInChildren(typeof(Rigidbody)).Length;
			// All four bases must exceed 13 counted Rigidbodies. Any base at 13 or fewer sends
			// control to the auto-play branch instead.
			if ((base1count > 13 && base2count > 13 && base3count > 13 && base4count > 13)) {
				finished = true;
				GetComponent<AudioSource>().clip = finish;
				GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.9f,1.2f);
				GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
				GetComponent<AudioSource>().Play();
				GameOver.showGameOver = true;
				GUISettingss.startNewGame = true;
				// finished is already true here, so SaveGame stores an empty save and a finished
				// game is not resumed.
				SaveGame();
				// Every card is reparented to this object first, so each one moves on its own once
				// physics is enabled.
				for (int i = 0;i < 52; i++) {
					CardsArray[i].card.transform.parent = transform;
				}
				for (int i = 0;i < 52; i++) {
					CardsArray[i].card.GetComponent<Rigidbody>().useGravity = true;
					CardsArray[i].card.GetComponent<Rigidbody>().isKinematic = false;
					CardsArray[i].card.GetComponent<Rigidbody>().freezeRotation = false;
					CardsArray[i].card.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
					// Force 500 from (25, -8, 25) with radius 50 and upward modifier 3 throws the
					// cards up and outward as a win effect.
					CardsArray[i].card.GetComponent<Rigidbody>().AddExplosionForce(500,new Vector3(25,-8f,25),50,3f);
				}
			}
			else {
				if (GUISettingss.autoplay) {
					AutoPlay();
				}
			}
			checkgame = false;
			// Without unlock and without coins, play stops at the About scene. With coins, a
			// charge is attempted once, at exactly 20 moves, if none was charged yet.
			if (movescounter > 19) {
				if ((GUIAbout.unlocked || GUIAbout.koins > 0)) {
					if ((!GUIAbout.coincharged && GUIAbout.koins > 0 && movescounter == 20)) {
						StartCoroutine(checkPPPRegister());
					}
				}
				else {
					StartCoroutine(GoToAbout());
				}
			}
		}
		// A slot card that was played elsewhere has left layer 11, so it is dropped from its slot
		// here.
		if (card1 != null && card1.card.layer != 11) card1 = null;
		if (card2 != null && card2.card.layer != 11) card2 = null;
		if (card3 != null && card3.card.layer != 11) card3 = null;
		// Any of the four modifier keys counts, so both Ctrl+Z and Cmd+Z trigger undo, as do "u"
		// and a double tap.
		bool ctrl = false;
		if (ctrl == false) ctrl = Input.GetKey (KeyCode.LeftControl);
		if (ctrl == false) ctrl = Input.GetKey (KeyCode.RightControl);
		if (ctrl == false) ctrl = Input.GetKey (KeyCode.LeftCommand);
		if (ctrl == false) ctrl = Input.GetKey (KeyCode.RightCommand);
		// Undo is ignored while a deal, drag or animation is running, after a win, and outside the
		// "Game" scene.
		if ((!finished && !dealing && Application.loadedLevelName == "Game" && !ControlCardKlondike.grabbing && !GameController.animating && (CameraControl.doubletap || Input.GetKeyDown("u") || (Input.GetKeyDown("z") && ctrl == true)))) {
			if (MovesArray.length > 0) {
				object thelay = MovesArray.Pop();
				if (Boo.Lang.Runtime.RuntimeServices.ToBool(thelay)) {
					// Empty slots and an empty helper mean the last draw refilled the stock.
					// Popping the stock back into HelperArray reverses the earlier reversal and
					// restores the old order.
					if ((HelperArray.length == 0 && card1 == null && card2 == null && card3 == null)) {
						int decklength = DeckArray.length;
						for (int x = 0;x < decklength; x++) {
							HelperArray.Push(DeckArray.Pop());
						}
					}
					else {
						// Slot cards go back in the order card3, card2, card1, which leaves card1
						// on top of DeckArray. DealThree pops card1 first, so a redraw repeats the
						// same cards.
						if (card3 != null) {
							DeckArray.Push(card3);
							card3.card.SendMessage("MakeHelper",false);
							card3.card.SendMessage("MakePlaying",false);
							card3.card.SendMessage("MakeLast",false);
							card3 = null;
						}
						if (card2 != null) {
							DeckArray.Push(card2);
							card2.card.SendMessage("MakeHelper",false);
							card2.card.SendMessage("MakePlaying",false);
							card2 = null;
						}
						if (card1 != null) {
							DeckArray.Push(card1);
							card1.card.SendMessage("MakeHelper",false);
							card1.card.SendMessage("MakePlaying",false);
							card1 = null;
						}
					}
					// Restores the slots that existed before the draw. Each non-null restored card
					// is popped from HelperArray, because DealThree pushed it there when covering
					// it.
					object theobj1 = Card1Array.Pop();
					if (!(theobj1 is CardClass)) theobj1 = Boo.Lang.Runtime.RuntimeServices.Coerce(theobj1, typeof(CardClass));
					card1 = (CardClass)theobj1;
					object theobj2 = Card2Array.Pop();
					if (!(theobj2 is CardClass)) theobj2 = Boo.Lang.Runtime.RuntimeServices.Coerce(theobj2, typeof(CardClass));
					card2 = (CardClass)theobj2;
					object theobj3 = Card3Array.Pop();
					if (!(theobj3 is CardClass)) theobj3 = Boo.Lang.Runtime.RuntimeServices.Coerce(theobj3, typeof(CardClass));
					card3 = (CardClass)theobj3;
					if (card3 != null) HelperArray.Pop();
					if (card2 != null) HelperArray.Pop();
					if (card1 != null) HelperArray.Pop();
				}
				else {
					// Restores the slot references only. Layer 11 is put back so the cleanup above
					// keeps them on the next frame.
					object theobj1x = Card1Array.Pop();
					if (!(theobj1x is CardClass)) theobj1x = Boo.Lang.Runtime.RuntimeServices.Coerce(theobj1x, typeof(CardClass));
					card1 = (CardClass)theobj1x;
					object theobj2x = Card2Array.Pop();
					if (!(theobj2x is CardClass)) theobj2x = Boo.Lang.Runtime.RuntimeServices.Coerce(theobj2x, typeof(CardClass));
					card2 = (CardClass)theobj2x;
					object theobj3x = Card3Array.Pop();
					if (!(theobj3x is CardClass)) theobj3x = Boo.Lang.Runtime.RuntimeServices.Coerce(theobj3x, typeof(CardClass));
					card3 = (CardClass)theobj3x;
					if (card1 != null) card1.card.layer = 11;
					if (card2 != null) card2.card.layer = 11;
					if (card3 != null) card3.card.layer = 11;
				}
				GetComponent<AudioSource>().clip = undosound;
				// Pitch rises with remaining history, for example 10 entries left gives 1.10.
				GetComponent<AudioSource>().pitch = 1 + MovesArray.length * 0.01f;
				GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
				GetComponent<AudioSource>().Play();
			}
		}
		if (deal3) {
			dealing = true;
			StartCoroutine(DealThree());
			deal3 = false;
		}
	}

	/// <summary>
	/// Only logs "FOUND" for each root object whose name contains "Card Klondike"; nothing is
	/// changed.
	/// </summary>
	public virtual void FindOutcast() {
		foreach (GameObject root in gameObject.scene.GetRootGameObjects()) {
			if (root.name.Contains("Card Klondike")) {
				UnityEngine.Debug.Log("FOUND");
			}
		}
	}

	public virtual void DeleteOutcast() {
		foreach (GameObject root in gameObject.scene.GetRootGameObjects()) {
			if (root.name.Contains("Card Klondike")) {
				UnityEngine.Object.Destroy(root);
			}
		}
	}

	/// <summary>
	/// Waits one frame and then runs three steps. It moves the current slot cards into HelperArray,
	/// refills the stock from HelperArray when the stock is empty, and otherwise draws one or three
	/// cards. dealing is cleared at the very end.
	/// </summary>
	public virtual IEnumerator DealThree() {
		yield return null;
		// Slot cards still on layer 11 are reparented to this object and dropped 4 units lower, so
		// fresh draws lie above them. Detaching children breaks the card1, card2, card3 chain.
		if ((card1 != null && card1.card.layer == 11)) {
			HelperArray.Push(card1);
			card1.card.transform.parent = transform;
			card1.card.transform.DetachChildren();
			Vector3 lowered = card1.card.transform.position;
			lowered.y = card1.card.transform.position.y - 4;
			card1.card.transform.position = lowered;
			card1 = null;
		}
		if ((card2 != null && card2.card.layer == 11)) {
			HelperArray.Push(card2);
			card2.card.transform.parent = transform;
			card2.card.transform.DetachChildren();
			Vector3 lowered = card2.card.transform.position;
			lowered.y = card2.card.transform.position.y - 4;
			card2.card.transform.position = lowered;
			card2 = null;
		}
		if ((card3 != null && card3.card.layer == 11)) {
			HelperArray.Push(card3);
			card3.card.transform.parent = transform;
			Vector3 lowered = card3.card.transform.position;
			lowered.y = card3.card.transform.position.y - 4;
			card3.card.transform.position = lowered;
			card3 = null;
		}
		// Checked after the slots are emptied. An empty stock means this call only recycles the
		// drawn cards and draws nothing.
		if (DeckArray.length < 1) {
			int templen = HelperArray.length;
			int x = 0;
			for (x = 0;x < templen; x++) {
				DeckArray.Push(HelperArray.Pop());
			}
			GetComponent<AudioSource>().clip = intro;
			GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.9f,1.2f);
			GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
			GetComponent<AudioSource>().Play();
			x = 0;
			while (x < DeckArray.length)
			{
				((CardClass)DeckArray[x]).card.transform.parent = transform;
				((CardClass)DeckArray[x]).card.transform.DetachChildren();
				((CardClass)DeckArray[x]).card.transform.position = new Vector3(20.45f - 3 * spacing, x * 0.025f + 0.025f, 20 - offy);
				Quaternion turned = ((CardClass)DeckArray[x]).card.transform.rotation;
				Vector3 angles = turned.eulerAngles;
				// Sets x to 90 and y to 0 in two separate passes, giving every stock card the same
				// orientation, and its flags are then cleared.
				angles.x = 90;
				turned.eulerAngles = angles;
				((CardClass)DeckArray[x]).card.transform.rotation = turned;
				Quaternion levelled = ((CardClass)DeckArray[x]).card.transform.rotation;
				Vector3 levelledangles = levelled.eulerAngles;
				levelledangles.y = 0;
				levelled.eulerAngles = levelledangles;
				((CardClass)DeckArray[x]).card.transform.rotation = levelled;
				((CardClass)DeckArray[x]).card.SendMessage("MakeHelper",false);
				((CardClass)DeckArray[x]).card.SendMessage("MakePlaying",false);
				((CardClass)DeckArray[x]).card.SendMessage("MakeLast",false);
				x++;
			}
		}
		else {
			if (DeckArray.length > 0) {
				object theobj1 = DeckArray.Pop();
				if (!(theobj1 is CardClass)) theobj1 = Boo.Lang.Runtime.RuntimeServices.Coerce(theobj1, typeof(CardClass));
				card1 = (CardClass)theobj1;
				// The card is lifted, moved to its slot at the lifted height and flipped. After
				// GameController.animating goes false it is lowered to 0.2. card2 and card3 settle
				// at 0.25 and 0.3, so later cards lie on top.
				Vector3 lifted = card1.card.transform.position;
				lifted.y = 1.5f;
				card1.card.transform.position = lifted;
				card1.card.SendMessage("MoveCard",new Vector3(20.45f - 3 * spacing + spacing * 1, 1.5f, 20 - offy));
				card1.card.SendMessage("FlipCard");
				card1.card.SendMessage("MakeHelper",true);
				card1.card.SendMessage("MakePlaying",true);
				while (GameController.animating) {
					yield return null;
				}
				card1.card.SendMessage("MoveCard",new Vector3(20.45f - 3 * spacing + spacing * 1, 0.2f, 20 - offy));
			}
			// In single-card mode only card1 is drawn, and no card is marked last here.
			if (!GUISettingss.singlecard) {
				if (DeckArray.length > 0) {
					object theobj1x = DeckArray.Pop();
					if (!(theobj1x is CardClass)) theobj1x = Boo.Lang.Runtime.RuntimeServices.Coerce(theobj1x, typeof(CardClass));
					card2 = (CardClass)theobj1x;
					Vector3 lifted = card2.card.transform.position;
					lifted.y = 2;
					card2.card.transform.position = lifted;
					card2.card.SendMessage("MoveCard",new Vector3(20.45f - 3 * spacing + spacing * 1.5f, 2, 20 - offy));
					card2.card.SendMessage("FlipCard");
					card2.card.SendMessage("MakeHelper",true);
					card2.card.SendMessage("MakePlaying",true);
					// card1 is set at this point, because card2 is taken only when the stock still
					// had a card after card1 was drawn.
					card2.card.transform.parent = card1.card.transform;
					while (GameController.animating) {
						yield return null;
					}
					card2.card.SendMessage("MoveCard",new Vector3(20.45f - 3 * spacing + spacing * 1.5f, 0.25f, 20 - offy));
				}
				if (DeckArray.length > 0) {
					object theobj1x = DeckArray.Pop();
					if (!(theobj1x is CardClass)) theobj1x = Boo.Lang.Runtime.RuntimeServices.Coerce(theobj1x, typeof(CardClass));
					card3 = (CardClass)theobj1x;
					Vector3 lifted = card3.card.transform.position;
					lifted.y = 2.5f;
					card3.card.transform.position = lifted;
					card3.card.SendMessage("MoveCard",new Vector3(20.45f - 3 * spacing + spacing * 2, 2.5f, 20 - offy));
					card3.card.SendMessage("FlipCard");
					card3.card.SendMessage("MakeHelper",true);
					card3.card.SendMessage("MakePlaying",true);
					// Only the top card of a three-card draw is marked last.
					card3.card.SendMessage("MakeLast",true);
					card3.card.transform.parent = card2.card.transform;
					while (GameController.animating) {
						yield return null;
					}
					card3.card.SendMessage("MoveCard",new Vector3(20.45f - 3 * spacing + spacing * 2, 0.3f, 20 - offy));
				}
			}
		}
		// Auto-play starts two seconds after the deal rather than in the same frame.
		if (GUISettingss.autoplay) {
			StartCoroutine(StartAutoPlay());
		}
		dealing = false;
	}
		
	/// <summary>
	/// Zeroes linear and angular velocity on the 12 bases and 52 cards. It is static, so it is
	/// callable without an instance.
	/// </summary>
	public static void StopCards() {
		for (int x = 0;x < 12; x++) {
			BasesArray[x].GetComponent<Rigidbody>().velocity = Vector3.zero;
			BasesArray[x].GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		}
		for (int x = 0;x < 52; x++) {
			CardsArray[x].card.GetComponent<Rigidbody>().velocity = Vector3.zero;
			CardsArray[x].card.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		}
	}

	/// <summary>
	/// Counts each base's Rigidbodies, then looks for a card whose number equals its base's count
	/// and whose suite is 1 to 4, matched to base1 to base4. The card must be last and have no
	/// children. Example: if base2 counts 5, only the suite-2 card numbered 5 qualifies. Helper
	/// cards qualify only while one of the three slots holds a card with the same number and suite.
	/// </summary>
	public virtual void AutoPlay() {
		int base1count = base1.GetComponentsInChildren(typeof(Rigidbody)).Length;
		int base2count = base2.GetComponentsInChildren(typeof(Rigidbody)).Length;
		int base3count = base3.GetComponentsInChildren(typeof(Rigidbody)).Length;
		int base4count = base4.GetComponentsInChildren(typeof(Rigidbody)).Length;
		for (int x = 0;x < 52; x++) {
			ControlCardKlondike tempcard = (ControlCardKlondike)CardsArray[x].card.GetComponent(typeof(ControlCardKlondike));
			if ((CardsArray[x].number == base1count && CardsArray[x].suite == 1 && tempcard.thelast && CardsArray[x].card.transform.childCount == 0)) {
				if ((!tempcard.helper || (tempcard.helper && ((card1 != null && CardsArray[x].number == card1.number && CardsArray[x].suite == card1.suite) || (card2 != null && CardsArray[x].number == card2.number && CardsArray[x].suite == card2.suite) || (card3 != null && CardsArray[x].number == card3.number && CardsArray[x].suite == card3.suite))))) {
					if (Application.loadedLevelName == "Game") {
						CardsArray[x].card.SendMessage("TryAutoPlay");
					}
					// After the first candidate it schedules another pass next frame and stops
					// scanning. Passes keep chaining one card at a time until a pass finds no
					// candidate.
					StartCoroutine(DelayedAutoPlay());
					break;
				}
			}
			if ((CardsArray[x].number == base2count && CardsArray[x].suite == 2 && tempcard.thelast && CardsArray[x].card.transform.childCount == 0)) {
				if ((!tempcard.helper || (tempcard.helper && ((card1 != null && CardsArray[x].number == card1.number && CardsArray[x].suite == card1.suite) || (card2 != null && CardsArray[x].number == card2.number && CardsArray[x].suite == card2.suite) || (card3 != null && CardsArray[x].number == card3.number && CardsArray[x].suite == card3.suite))))) {
					if (Application.loadedLevelName == "Game") {
						CardsArray[x].card.SendMessage("TryAutoPlay");
					}
					StartCoroutine(DelayedAutoPlay());
					break;
				}
			}
			if ((CardsArray[x].number == base3count && CardsArray[x].suite == 3 && tempcard.thelast && CardsArray[x].card.transform.childCount == 0)) {
				if ((!tempcard.helper || (tempcard.helper && ((card1 != null && CardsArray[x].number == card1.number && CardsArray[x].suite == card1.suite) || (card2 != null && CardsArray[x].number == card2.number && CardsArray[x].suite == card2.suite) || (card3 != null && CardsArray[x].number == card3.number && CardsArray[x].suite == card3.suite))))) {
					if (Application.loadedLevelName == "Game") {
						CardsArray[x].card.SendMessage("TryAutoPlay");
					}
					StartCoroutine(DelayedAutoPlay());
					break;
				}
			}
			if ((CardsArray[x].number == base4count && CardsArray[x].suite == 4 && tempcard.thelast && CardsArray[x].card.transform.childCount == 0)) {
				if ((!tempcard.helper || (tempcard.helper && ((card1 != null && CardsArray[x].number == card1.number && CardsArray[x].suite == card1.suite) || (card2 != null && CardsArray[x].number == card2.number && CardsArray[x].suite == card2.suite) || (card3 != null && CardsArray[x].number == card3.number && CardsArray[x].suite == card3.suite))))) {
					if (Application.loadedLevelName == "Game") {
						CardsArray[x].card.SendMessage("TryAutoPlay");
					}
					StartCoroutine(DelayedAutoPlay());
					break;
				}
			}
		}
	}

	/// <summary>
	/// One-frame delay between chained auto-play passes.
	/// </summary>
	public virtual IEnumerator DelayedAutoPlay() {
		yield return null;
		AutoPlay();
	}

	public virtual IEnumerator StartAutoPlay() {
		yield return new WaitForSeconds(2);
		AutoPlay();
	}

	/// <summary>
	/// Clears the saved game and sets startNewGame, so OnApplicationQuit will not save again. It
	/// waits for animation to end before loading "About".
	/// </summary>
	public virtual IEnumerator GoToAbout() {
		GUISettingss.startNewGame = true;
		GUISettingss.savedGame = string.Empty;
		PlayerPrefs.SetString("SavedGame", GUISettingss.savedGame);
		PlayerPrefs.Save();
		while (GameController.animating) {
			yield return null;
		}
		Application.LoadLevel("About");
	}
		
	/// <summary>
	/// Posts the stored KeyCode to GUIAbout.thepaddress. It then compares the returned identifier
	/// with this machine's MAC addresses or device identifier. On a match with at least one coin,
	/// it posts PlayIntroSound.thecode to theppaddress, and if that succeeds it stores one coin
	/// less and marks the coin as charged.
	/// </summary>
	public virtual IEnumerator checkPPPRegister() {
		int tempkoins = 0;
		string theresult = string.Empty;
		WWWForm myform = new WWWForm();
		myform.AddField("id","null");
		myform.AddField("Key",PlayerPrefs.GetString("KeyCode",string.Empty));
		WWW macaddress_post = new WWW(GUIAbout.thepaddress,myform);
		yield return macaddress_post;
		if (!string.IsNullOrEmpty(macaddress_post.error)) theresult = "Error";
		else {
			theresult = macaddress_post.text;
			if ((theresult != null && theresult != string.Empty)) {
				// After removing "<br" the reply is split on '>'. Element 1 is the identifier and
				// element 2 the coin count. Example: "a<br>ID<br>7" becomes "a>ID>7", giving
				// identifier "ID" and 7 coins.
				theresult = theresult.Replace("<br",string.Empty);
				string[] lines = theresult.Split(">"[0]);
				if (lines.Length > 2) {
					theresult = lines[1];
					tempkoins = UnityScript.Lang.UnityBuiltins.parseInt(lines[2]);
				}
				else theresult = "Error";
			}
		}
		// The second attempt, two seconds later, runs only when theresult is still null after the
		// first.
		if ((theresult == null)) {
			yield return new WaitForSeconds(2);
			macaddress_post = new WWW(GUIAbout.thepaddress,myform);
			yield return macaddress_post;
			if (!string.IsNullOrEmpty(macaddress_post.error)) theresult = "Error";
			else {
				theresult = macaddress_post.text;
				if ((theresult != null && theresult != string.Empty)) {
					theresult = theresult.Replace("<br",string.Empty);
					string[] lines = theresult.Split(">"[0]);
					if (lines.Length > 2) {
						theresult = lines[1];
						tempkoins = UnityScript.Lang.UnityBuiltins.parseInt(lines[2]);
					}
					else theresult = "Error";
				}
			}
		}

		// Any failed request or malformed reply resets the coin count to zero.
		if (theresult == "Error") GUIAbout.koins = 0;
		string[] themacaddress;
		if (PlayIntroSound.mobile) {
			// On mobile the array holds a single null entry, so only the device identifier can
			// match.
			themacaddress = new string[1];
		}
		else {
			themacaddress = MacFinder.GetMacAddress();
		}
		// The identifier is upper-cased before the MAC comparison but compared unchanged with the
		// device identifier.
		if ((Containss(themacaddress, theresult.ToUpper()) || theresult == SystemInfo.deviceUniqueIdentifier)) {
			if (tempkoins < 1) {
				GUIAbout.koins = 0;
			}
			else {
				myform = new WWWForm();
				myform.AddField("id","null");
				myform.AddField("Key",PlayIntroSound.thecode);
				macaddress_post = new WWW(GUIAbout.theppaddress,myform);
				yield return macaddress_post;
				if (string.IsNullOrEmpty(macaddress_post.error)) {
					GUIAbout.koins = tempkoins - 1;
					GUIAbout.coincharged = true;
					GetComponent<AudioSource>().clip = koin;
					GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
					GetComponent<AudioSource>().Play();
				}
			}
		}
	}
		
	/// <summary>
	/// Exact, case-sensitive comparison over every element without stopping early. It returns false
	/// for an empty array.
	/// </summary>
	public virtual bool Containss(string[] arreglo, string palabra) {
		bool bol = false;
		for (int x = 0;x < arreglo.Length; x++) {
			if (arreglo[x] == palabra) {
				bol = true;
			}
		}
		return bol;
	}

	public virtual void Main() {
	}
}
