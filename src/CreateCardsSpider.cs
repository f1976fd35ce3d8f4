/*
 * Holds the shared state of a 104-card table with 18 bases in static fields and runs its
 * frame-by-frame flow: hiding or showing cards when the loaded scene changes, counting empty
 * bases, detecting a win, handling undo input and dealing. Other scripts signal work through
 * static flags (saveGame, checkgame, deal10), which Update acts on and clears. SaveGame flattens
 * each card's state, position, rotation and parent into a pipe-separated string in PlayerPrefs,
 * followed by the deck order. DealTen and the autoplay coroutines move cards by sending messages
 * to them and wait on GameController.animating between steps. After twenty moves, a coroutine
 * either charges one coin through web requests or sends the player to the About scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public partial class CreateCardsSpider : MonoBehaviour {
	public GameObject CardSample;
	public GameObject BaseSample;

	/// <summary>
	/// Indexed 0 to 103 throughout; every loop here assumes exactly 104 entries.
	/// </summary>
	[System.NonSerialized] public static List<CardClass> CardsArray;
	/// <summary>
	/// Undealt cards used as a stack: DealTen pops from the end, and undo pushes cards back.
	/// </summary>
	[System.NonSerialized] public static UnityScript.Lang.Array DeckArray;
	/// <summary>
	/// Cards dealt by DealTen, pushed in deal order, so undo can pop them back onto DeckArray in
	/// reverse.
	/// </summary>
	[System.NonSerialized] public static UnityScript.Lang.Array HelperArray;
	/// <summary>
	/// Eighteen bases; DealTen deals into indices 8 to 17, and the empty-base count covers indices
	/// 4 to 17.
	/// </summary>
	[System.NonSerialized] public static List<GameObject> BasesArray;
	/// <summary>
	/// Raised elsewhere; Update then runs the win test, autoplay and coin logic once and clears it.
	/// </summary>
	[System.NonSerialized] public static bool checkgame = false;
	[System.NonSerialized] public static int movescounter = 0;
	public AudioClip intro;	
	public AudioClip finish;	
	public AudioClip koin;	

	[System.NonSerialized] public static bool savepositions = false;

	/// <summary>
	/// Request flag: Update starts DealTen and clears it in the same frame, so one request gives
	/// one deal.
	/// </summary>
	[System.NonSerialized] public static bool deal10 = false;
	[System.NonSerialized] public static int dealnum = 0;

	//Undo
	[System.NonSerialized] public static UnityScript.Lang.Array MovesArray;

	/// <summary>
	/// The eight bases tested for a win; each must hold more than 13 Rigidbodies in its subtree,
	/// which is the base's own plus thirteen cards.
	/// </summary>
	[System.NonSerialized] public static GameObject base1;
	[System.NonSerialized] public static GameObject base2;
	[System.NonSerialized] public static GameObject base3;
	[System.NonSerialized] public static GameObject base4;
	[System.NonSerialized] public static GameObject base5;
	[System.NonSerialized] public static GameObject base6;
	[System.NonSerialized] public static GameObject base7;
	[System.NonSerialized] public static GameObject base8;
	[System.NonSerialized]  public static float spacing = 2.2f; 
	[System.NonSerialized] public static float offy = -0.4f;
	/// <summary>
	/// Scene name seen on the previous frame, compared in Update to detect a scene change.
	/// </summary>
	private string prevlevel="";
	public bool loaded = false;
	[System.NonSerialized] public static bool finished = false;
	[System.NonSerialized] public static int emptybases = 0 ;
	/// <summary>
	/// True from a deal request until DealTen's last animation ends; undo is blocked meanwhile.
	/// </summary>
	[System.NonSerialized] public static bool dealing;
	[System.NonSerialized] public static bool saveGame = false;
	public AudioClip undosound;
	public virtual void  Awake (){
		// The object survives scene loads, so the static card and base lists stay filled; Update
		// hides or shows them instead of rebuilding them.
		DontDestroyOnLoad (this);
		}

	public virtual void  OnApplicationQuit (){
		// No save while a card is grabbed or animating, so mid-move positions are never written,
		// nor when a new game is pending with nothing saved.
		if( !ControlCardSpider.grabbing && !GameController.animating && !(GUISettingss.startNewGame && GUISettingss.savedGame == string.Empty) ) {
		SaveGame ();
		PlayerPrefs.Save ();
		}
		}
		
	public virtual void  SaveGame (){
		ControlCardSpider cardScript = null;
		// The string is rebuilt from empty; for a finished game the empty string is stored,
		// clearing any saved game.
		GUISettingss.savedGame = string.Empty;
		if (finished){
			PlayerPrefs.SetString ("SavedGame", GUISettingss.savedGame);
			PlayerPrefs.Save ();
		}
		else {
			// Each card record holds fifteen comma-separated fields followed by a parent code, and
			// ends with '|'.
			for (int cardsc = 0; cardsc < 104; cardsc++) {
				cardScript = CardsArray[cardsc].card.GetComponent (typeof(ControlCardSpider)) as ControlCardSpider;				
				GUISettingss.savedGame +=  cardScript.mynumber + ",";
				GUISettingss.savedGame +=  cardScript.mysuite + ",";
				GUISettingss.savedGame +=  cardScript.mycolor + ",";
				GUISettingss.savedGame +=  BoolChar(cardScript.thelast) + ",";
				GUISettingss.savedGame +=  BoolChar(cardScript.flipable) + ",";
				GUISettingss.savedGame +=  BoolChar(cardScript.thebase) + ",";
				GUISettingss.savedGame +=  BoolChar(cardScript.playing) + ",";
				GUISettingss.savedGame +=  BoolChar(cardScript.helper) + ",";
				GUISettingss.savedGame +=  CardsArray[cardsc].card.layer + ",";
				GUISettingss.savedGame +=  RoundTwo(CardsArray[cardsc].card.transform.position.x) + ",";
				GUISettingss.savedGame +=  RoundTwo(CardsArray[cardsc].card.transform.position.y) + ",";
				GUISettingss.savedGame +=  RoundTwo(CardsArray[cardsc].card.transform.position.z) + ",";
				GUISettingss.savedGame +=  RoundTwo(CardsArray[cardsc].card.transform.eulerAngles.x) + ",";
				GUISettingss.savedGame +=  RoundTwo(CardsArray[cardsc].card.transform.eulerAngles.y) + ",";
				GUISettingss.savedGame +=  RoundTwo(CardsArray[cardsc].card.transform.eulerAngles.z) + ",";
				string myparentname = "N" ;
				// Parent code is "B" plus the base index, else "C" plus the card index, else "N";
				// for example a card lying on card 37 is written "C37".
				for (int bases = 0; bases < 18; bases++) {
					if (CardsArray[cardsc].card.transform.parent == BasesArray[bases].transform) myparentname = "B" + bases;
				}
				if (myparentname == "N" ) {
					for (int cardscn = 0; cardscn < 104; cardscn++) {
						if (CardsArray[cardsc].card.transform.parent == CardsArray[cardscn].card.transform) myparentname = "C" + cardscn;
					}
				}
				GUISettingss.savedGame +=  myparentname;
				GUISettingss.savedGame += "|";
			}
				
			// After the 104 records the deck is written as card indices, the next card to be dealt
			// last, each followed by '|', then the closing "Spider" tag.
			for (int numdeck = 0; numdeck < DeckArray.length ; numdeck++) {
				for (int cardsc = 0; cardsc < 104; cardsc++) {
					if ((DeckArray[numdeck] as CardClass).card == CardsArray[cardsc].card) {
						GUISettingss.savedGame += cardsc + "|";
						break;
					}
				}
			}
			GUISettingss.savedGame +=  "Spider";
			PlayerPrefs.SetString( "SavedGame", GUISettingss.savedGame );
		}}
		
	/// <summary>
	/// Inverse of BoolChar; any text other than "T" reads as false.
	/// </summary>
	public virtual bool  ParseBool (string str){
	return str == "T";
	}
	
	public virtual string  BoolChar (bool bol){
	return bol ? "T" : "F";
	}
	/// <summary>
	/// Keeps two decimals: 1.236 becomes 123.6, rounds to 124, and gives 1.24.
	/// </summary>
	public virtual float  RoundTwo (float num){
	return Mathf.Round (num * 100) / 100;
	}
	public virtual void  Update (){

		if (saveGame) {saveGame =  false; SaveGame ();}
		
		
		// Leaving for any scene other than "Game" deactivates cards and bases; the checks skip
		// destroyed objects.
		if ((prevlevel != Application.loadedLevelName) && (Application.loadedLevelName != "Game")) {
			for (int cardsc = 0; cardsc < 104; cardsc++) { if (CardsArray[cardsc].card) CardsArray[cardsc].card.SetActive (false); }
			for (int bases = 0; bases < 18; bases++) { if (BasesArray[bases]) BasesArray[bases].SetActive (false); }
			}
			
		// Entering "Game" reactivates everything and reruns Start.
		if ((prevlevel != Application.loadedLevelName) && (Application.loadedLevelName == "Game")) {
			for (int cardsc = 0; cardsc < 104; cardsc++) { CardsArray[cardsc].card.SetActive (true); }
			for (int bases = 0; bases < 18; bases++) { BasesArray[bases].SetActive (true); }
			Start ();
			}
		
		prevlevel = Application.loadedLevelName;

		// A base whose subtree holds only its own Rigidbody carries no cards.
		emptybases = 0;
		for (int baseIndex = 4; baseIndex < 18; baseIndex++) {
			if (BasesArray [baseIndex].GetComponentsInChildren (typeof(Rigidbody)) .Length == 1) emptybases++;
		}
		if (checkgame && !finished) {
			if( (base1.GetComponentsInChildren (typeof(Rigidbody)) .Length > 13) && 
				(base2.GetComponentsInChildren (typeof(Rigidbody)) .Length > 13) && 
				(base3.GetComponentsInChildren (typeof(Rigidbody)) .Length > 13) && 
				(base4.GetComponentsInChildren (typeof(Rigidbody)) .Length > 13) && 
				(base5.GetComponentsInChildren (typeof(Rigidbody)) .Length > 13) && 
				(base6.GetComponentsInChildren (typeof(Rigidbody)) .Length > 13) && 
				(base7.GetComponentsInChildren (typeof(Rigidbody)) .Length > 13) && 
				(base8.GetComponentsInChildren (typeof(Rigidbody)) .Length > 13) ) {
					finished =  true;

					GetComponent<AudioSource>().clip = finish;
					GetComponent<AudioSource>().pitch = Random.Range(0.9f, 1.2f);
					GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
					GetComponent<AudioSource>().Play();

					GameOver.showGameOver = true;
					GUISettingss.startNewGame = true;
					SaveGame();
					// On a win, every card is detached and handed to physics, then pushed by an
					// explosion centred at (25, -8, 25) with radius 50.
					for (int cardsc = 0; cardsc < 104; cardsc++) { 
								 CardsArray[cardsc].card.transform.DetachChildren();
								 CardsArray[cardsc].card.GetComponent<Rigidbody>().useGravity = true;
								 CardsArray[cardsc].card.GetComponent<Rigidbody>().isKinematic = false;
								 CardsArray[cardsc].card.GetComponent<Rigidbody>().freezeRotation = false;
								 CardsArray[cardsc].card.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
								 CardsArray[cardsc].card.GetComponent<Rigidbody>().AddExplosionForce(500f, new Vector3(25, -8, 25), 50f, 3.0F);
								 }
					// Reparenting to this object happens in a second pass, once every card has
					// been detached from its stack.
					for (int cardsc = 0; cardsc < 104; cardsc++) { CardsArray[cardsc].card.transform.parent = transform; }
					}

			else {
				if (GUISettingss.autoplay) AutoPlay();
				}
			checkgame = false;
			
			// A coin is charged only at exactly twenty moves and only if none was charged yet;
			// with no coins and no unlock, each checked move past nineteen leads to the About
			// scene.
			if (movescounter > 19) {
				if (GUIAbout.unlocked || GUIAbout.koins > 0) {
					if ((!GUIAbout.coincharged) && (GUIAbout.koins > 0) && movescounter == 20) StartCoroutine(checkPPPRegister());
				}
			  	else StartCoroutine(GoToAbout());
			}
		}
		
		// Control or Command on either side counts, so Ctrl+Z works on both keyboard layouts.
		bool ctrl = Input.GetKey(KeyCode.LeftControl);
		if (!ctrl) { ctrl = Input.GetKey(KeyCode.RightControl); }
		if (!ctrl) { ctrl = Input.GetKey(KeyCode.RightApple); }
		if (!ctrl) { ctrl = Input.GetKey(KeyCode.LeftCommand); }

		//Undo
		if (!finished && !dealing){
			if ((CameraControl.doubletap || Input.GetKeyDown("u") || (Input.GetKeyDown("z") && ctrl == true)) && Application.loadedLevelName == "Game" && !ControlCardSpider.grabbing && !GameController.animating)
			if (MovesArray.length > 0) { object undomove = MovesArray.Pop();
				if (Boo.Lang.Runtime.RuntimeServices.ToBool(undomove) == true)
				for (int deck = 0; deck < 10; deck++) { if (HelperArray.length > 0) DeckArray.Push(HelperArray.Pop()); }

				GetComponent<AudioSource>().clip = undosound;
	    	    // Pitch rises with the remaining undo stack, e.g. 30 entries left gives 1.3.
	    	    GetComponent<AudioSource>().pitch = 1.0f + MovesArray.length * 0.01f;
		    	GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
	   			GetComponent<AudioSource>().Play();}
		
			}
		if (deal10) { dealing = true; StartCoroutine(DealTen()); deal10 = false;	}
	}

	/// <summary>
	/// Waits one frame, then deals one card onto each of the ten columns at indices 8 to 17,
	/// stopping early if the deck runs out.
	/// </summary>
	public virtual System.Collections.IEnumerator DealTen (){
		yield return null;
		for(int dealloop = 8 ; dealloop<18 ; dealloop++){

			if (DeckArray.length > 0) {
				Vector3 targetloc = BasesArray[dealloop].transform.position;
				Transform targetcard = BasesArray[dealloop].transform;

				// The target is the last childless transform found under the base, meaning the top
				// card of the column.
				foreach( Transform tran in BasesArray[dealloop].GetComponentsInChildren(typeof(Transform)) ) {
					if (tran.childCount == 0) {
						targetcard = tran ;
						targetloc = tran.position;
						// On a card, the target steps by the same z gap as the one between that
						// card and its parent: a parent at 5.0 and a card at 4.5 give 4.0;
						// directly on a base it is one unit lower.
						if (tran.parent.name == "Card Spider(Clone)") targetloc.z = targetloc.z + (targetloc.z - tran.parent.position.z) ;
						else if (tran.parent.name == "Base Spider(Clone)") targetloc.z -= 1;
						}
					}

				// Recorded in HelperArray so that undoing the deal can return it.
				CardClass card = DeckArray.Pop() as CardClass;
				HelperArray.Push (card);

				card.card.transform.position = new Vector3(card.card.transform.position.x, 2, card.card.transform.position.z);

				card.card.SendMessage ("MoveCard", new Vector3(targetloc.x, 1.5f, targetloc.z));
				card.card.SendMessage ("FlipCard");
				card.card.SendMessage ("MakePlaying", true);
				
				 while (GameController.animating)  yield return null;
				card.card.SendMessage ("MoveCard", new Vector3(targetloc.x, targetloc.y+0.2f, targetloc.z));
				card.card.transform.parent = targetcard;
				}

			}
		if (GUISettingss.autoplay) StartCoroutine(StartAutoPlay());

		while (GameController.animating)  yield return null;
		dealing = false;
		}
		
	/// <summary>
	/// Zeroes linear and angular velocity on all 18 bases and 104 cards.
	/// </summary>
	public static void StopCards (){
		for (int cardsc = 0; cardsc < 18; cardsc++) {
			BasesArray[cardsc].GetComponent<Rigidbody>().velocity = Vector3.zero ;
			BasesArray[cardsc].GetComponent<Rigidbody>().angularVelocity = Vector3.zero ;
			}
		for (int cardsc = 0; cardsc < 104; cardsc++) {
			CardsArray[cardsc].card.GetComponent<Rigidbody>().velocity = Vector3.zero ;
			CardsArray[cardsc].card.GetComponent<Rigidbody>().angularVelocity = Vector3.zero ;
			}
		}
	/// <summary>
	/// Finds the first king-numbered card (13) that is last and playing, whose subtree has exactly
	/// 13 Rigidbodies, meaning itself plus twelve cards; it asks that card to try autoplay and
	/// checks again next frame.
	/// </summary>
	public virtual void  AutoPlay (){
		for (int cardsc = 0; cardsc < 104; cardsc++) {
			ControlCardSpider cscript = CardsArray[cardsc].card.GetComponent (typeof(ControlCardSpider)) as ControlCardSpider;
		if (CardsArray[cardsc].number == 13 && 
		cscript.thelast && 
		cscript.playing && 
		CardsArray[cardsc].card.GetComponentsInChildren (typeof(Rigidbody)) .Length == 13 ) {
			if(Application.loadedLevelName == "Game") CardsArray[cardsc].card.SendMessage("TryAutoPlay");
				StartCoroutine(DelayedAutoPlay());
				break;
				}
		}
		}
	public virtual System.Collections.IEnumerator  DelayedAutoPlay (){
		yield return null;
		AutoPlay();
		}
	public virtual System.Collections.IEnumerator  StartAutoPlay (){
		yield return new WaitForSeconds(2);
		AutoPlay();
		}
	/// <summary>
	/// Clears the saved game and flags a new one before waiting for animation to end and loading
	/// "About".
	/// </summary>
	public virtual System.Collections.IEnumerator  GoToAbout (){
			GUISettingss.startNewGame = true;
			GUISettingss.savedGame = string.Empty;
			PlayerPrefs.SetString( "SavedGame", GUISettingss.savedGame );
			PlayerPrefs.Save();

			while (GameController.animating) yield return null;
			Application.LoadLevel("About");
			}
	/// <summary>
	/// Posts the stored "KeyCode" preference and reads a reply split on '&gt;' after removing
	/// "&lt;br": for "x&lt;br&gt;ABC&lt;br&gt;5" the pieces are "x", "ABC" and "5", giving the
	/// identifier "ABC" and 5 coins.
	/// </summary>
	public virtual System.Collections.IEnumerator  checkPPPRegister (){
		 int tempkoins = 0;
         string theresult = string.Empty;
         WWWForm myform = new WWWForm();
         myform.AddField("id", "null");
         myform.AddField("Key", PlayerPrefs.GetString("KeyCode", string.Empty));
         
		 WWW macaddress_post = new WWW(GUIAbout.thepaddress,myform);
         yield return macaddress_post;
         
         if (!string.IsNullOrEmpty(macaddress_post.error)) theresult = "Error"; else {
             theresult = macaddress_post.text;
         	if (theresult != null && theresult != string.Empty) {
	             theresult = theresult.Replace("<br", string.Empty);
				string[] lines = theresult.Split(">"[0]);
                 theresult = lines[1];
                 tempkoins = int.Parse(lines[2]);
                  }
             
             }
        // Retries once after two seconds if the first reply had no text.
        if (theresult == null) {
   			yield return new WaitForSeconds(2);
			macaddress_post = new WWW(GUIAbout.thepaddress,myform);
	         yield return macaddress_post;
    	     
        	 if (!string.IsNullOrEmpty(macaddress_post.error)) theresult = "Error"; else {
             theresult = macaddress_post.text;
         	if (theresult != null && theresult != string.Empty) {
	             theresult = theresult.Replace("<br", string.Empty);
				string[] lines = theresult.Split(">"[0]);
                 theresult = lines[1];
                 tempkoins = int.Parse(lines[2]);
                  }
	             }   	        	
	        }

        if (theresult == "Error") GUIAbout.koins = 0;
        //Check if MAC match 
        
		 string[] themacaddress = null;
		 // On mobile the list holds one null entry, so only the device identifier can match.
		 if (PlayIntroSound.mobile)
		 themacaddress = new string[1]; 
		 else themacaddress = MacFinder.GetMacAddress();

		// The reply must match a local MAC address or the device identifier; a second request then
		// deducts one coin, which is applied only if it succeeds.
		if ( Containss(themacaddress, theresult.ToUpper())  || theresult == SystemInfo.deviceUniqueIdentifier) { 
				
				if (tempkoins < 1) GUIAbout.koins = 0;	else 
				
				{
         		myform = new WWWForm();
		         myform.AddField("id", "null");
		         myform.AddField("Key", PlayIntroSound.thecode);         
				 macaddress_post = new WWW(GUIAbout.theppaddress,myform);
		         yield return macaddress_post;
 		
				if (string.IsNullOrEmpty(macaddress_post.error)) {
					GUIAbout.koins = tempkoins - 1;
					GUIAbout.coincharged = true;
			        GetComponent<AudioSource>().clip = koin;
				    GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
   					GetComponent<AudioSource>().Play();
   				   	}
			}}
        
	}

/// <summary>
/// Linear scan that returns true if any element equals the word; a null element never equals a
/// non-null word.
/// </summary>
public virtual bool  Containss (string[] arreglo, string palabra){
		bool varret = false;
		for (int containss = 0; containss < arreglo.Length; containss++) {
			if (arreglo[containss] == palabra) varret = true ;
			}
		return varret;
		}
		
	public virtual void Main (){
	}
}
