/*
 * Drives one Klondike card: dragging it with the mouse, finding a legal drop target, animating
 * moves and flips, playing sounds and keeping per-card undo stacks. Instances coordinate through
 * static fields. The pressed card publishes its number, suite and color, and each other card's
 * Update tests itself against them. A matching card highlights itself and writes placeable,
 * theplace, placeoffset and mainbaseplace, which OnMouseUp then reads. Before a grab, OnMouseDown
 * asks the 52 entries of CreateCardsKlondike.CardsArray to SavePosition; a failed drop discards
 * that snapshot through PopAllPiles, and UndoMove pops it back into each card. While MoveCard or
 * FlipCard holds GameController.animating, most input and per-frame checks are skipped.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class ControlCardKlondike : MonoBehaviour
{
	public AudioClip flip;
	public AudioClip fly;
	public AudioClip[] drops;
	/// <summary>
	/// Tint applied to both material slots while this card or base is a legal target for the held
	/// card.
	/// </summary>
	public Color gris;
	
	private Vector3 screenSpace;
	private Vector3 offset;
	private Vector3 originalyposition;
	private Quaternion originalrotation;
	/// <summary>
	/// Per instance, while grabbing is static and stays true while any card is held, which blocks
	/// undo.
	/// </summary>
	private bool  grabbed;
	[NonSerialized]
	public static bool  grabbing = false;
	public int  mynumber;
	public int  mysuite;
	public int  mycolor;
	public bool  thelast;
	public bool  flipable;
	public bool  thebase;
	public bool  playing;
	public bool  helper;
	public Transform cardsRoot;	
	public string winHistory = string.Empty;
	
	[NonSerialized]
	public static int  thenumber;
	[NonSerialized]
	public static int  thesuite;
	[NonSerialized]
	public static int  thecolor;
	[NonSerialized]
	public static Transform  thecard;
	[NonSerialized]
	public static bool  placeable;
	[NonSerialized]
	public static Transform  theplace;
	[NonSerialized]
	public static int  placeoffset;
	
	private bool  checksons;
	private bool  checkparents = false;
	[NonSerialized]
	public static bool  mainbaseplace = false;
	
	private float  doubleclickTime = 0.5f;
	/// <summary>
	/// Starts far in the past so the first click can never count as a double click.
	/// </summary>
	private float  clickTime = -999;
	private bool  doubleclicked;
	
	[NonSerialized]
	public static float  placerange;
	
	/// <summary>
	/// Ten parallel undo stacks. SavePosition pushes them together and UndoMove or PopAllPiles pops
	/// them together, so they must keep equal lengths.
	/// </summary>
	private Array positions;
	private Array rotations;
	private Array parents;
	private Array flipables;
	private Array thelasts;
	private Array thebases;
	private Array helpers;
	private Array players;
	private Array layers;
	private Array kinematics;
	private  bool donotsave = false  ;
	[NonSerialized]
	public static  Transform lastclicked  ;
	/// <summary>
	/// Keeps Update from re-marking the card as last in the frame between UndoMove's two phases.
	/// </summary>
	private  bool bypasslast = false  ;
	/// <summary>
	/// True from the end of a move, flip or release until the first collision with a body outside
	/// this card's own stack.
	/// </summary>
	private  bool droping = false  ;
	[NonSerialized]
	public static bool  checklenght = false;
	private Texture2D temptext;
	
	
		public void  Start (){  
	grabbing = false;
	thenumber = 0;
	thesuite = 0;
	thecolor = 0;
	placeoffset = 1;
	checksons = true;
	checkparents = false;
	mainbaseplace = false;

	placerange = 2f;

	positions = new Array();
	rotations = new Array();
	parents = new Array();
	flipables = new Array();
	thelasts = new Array();
	thebases = new Array();
	helpers = new Array();
	players = new Array();
	layers = new Array();
	kinematics = new Array();
	donotsave = false;
	bypasslast = false;
	droping = false;
	checklenght = false;

	// Caches the bump map so Update can remove it while highlighting and restore it afterwards.
	if(GetComponent<Renderer>().material.GetTexture("_BumpMap"))
		temptext = (Texture2D)GetComponent<Renderer>().material.GetTexture("_BumpMap");
}

public void  Update (){  
	if(!GameController.animating){
		float thedistance = 0f;
		bool thedestination = true;
		// The distance and the children test only matter while a card is held; a held card with
		// children carries a run, which the base rule refuses.
		if(thenumber != 0) {
			thedistance = (thecard.position-transform.position).magnitude;
			thedestination = true;
			if(thecard.childCount > 0)
				thedestination = false;
		}
		
		int thechosenset = GUISettingss.selectionSet + 1;
	
		// Tableau target rule: this card is last and is not a base, helper or flipable card. The
		// held card must be one lower, differ in color and be under 2 units away, and nothing may
		// sit on this card. Example: a held 6 of color 1 at 1.5 units from this 7 of color 0
		// matches; at 2 units it does not.
		if(thelast && !thebase && !helper && !flipable)
			if(thenumber != 0 && thenumber == mynumber-1 && thecolor != mycolor && !(thedistance >= 2) && transform.childCount==0){
			if(thechosenset == 3 || thechosenset == 5){
				if(GetComponent<Renderer>().material.GetTexture("_BumpMap"))
					temptext = (Texture2D)GetComponent<Renderer>().material.GetTexture("_BumpMap");
				GetComponent<Renderer>().material.SetTexture("_BumpMap", null);
			}
			
			GetComponent<Renderer>().materials[0].color = gris;
			GetComponent<Renderer>().materials[1].color = gris;
			placeable = true;
			theplace = transform;
			placeoffset = 1;
			mainbaseplace = false;
		} 
		else {
			GetComponent<Renderer>().materials[0].color = Color.white;
			GetComponent<Renderer>().materials[1].color = Color.white;
		
			if(thechosenset == 3 || thechosenset == 5)
				if(Application.loadedLevelName == "Game"){
					GetComponent<Renderer>().material.SetTexture("_BumpMap", temptext);
					if(thechosenset == 3)
						GetComponent<Renderer>().material.color = new Color(0.672f,0.672f,0.672f,1.0f);
					if(thechosenset == 5)
						GetComponent<Renderer>().material.color = new Color(0.709f,0.709f,0.709f,1.0f);
				}
		}
		
		if(thebase){
			// Because && binds tighter than ||, there are two ways to match. The first is a base
			// of the same suite one below the held card, within placerange, with the held card
			// carrying nothing. The second is a mycolor 3 base marked last when the held card is a
			// 13 under 2 units away.
			if(thenumber != 0 && thesuite==mysuite && thenumber == mynumber+1 && !(thedistance >= placerange) && thedestination != false || mycolor == 3 && thenumber == 13 && thelast && !(thedistance >= 2)){
					if(thechosenset == 3 || thechosenset == 5){
					if(GetComponent<Renderer>().material.GetTexture("_BumpMap"))
						temptext = (Texture2D)GetComponent<Renderer>().material.GetTexture("_BumpMap");
					GetComponent<Renderer>().material.SetTexture("_BumpMap", null);
				}

				GetComponent<Renderer>().materials[0].color = gris;
				GetComponent<Renderer>().materials[1].color = gris;
				placeable = true;
				theplace = transform;
				// Cards sit directly on a base. Only bases other than mycolor 3 set mainbaseplace,
				// so a 13 dropped on a mycolor 3 base keeps thebase false and lands 0.05 rather
				// than 0.005 above it.
				placeoffset = 0;
				if(mycolor != 3)
					mainbaseplace = true;
				else
					mainbaseplace = false;
			}
			else {
				GetComponent<Renderer>().materials[0].color = Color.white;
				GetComponent<Renderer>().materials[1].color = Color.white;
				
				if(thechosenset == 3 || thechosenset == 5)
					if(Application.loadedLevelName == "Game"){
						GetComponent<Renderer>().material.SetTexture("_BumpMap", temptext);
						if(thechosenset == 3)
							GetComponent<Renderer>().material.color = new Color(0.672f,0.672f,0.672f,1.0f);
						if(thechosenset == 5)
							GetComponent<Renderer>().material.color = new Color(0.709f,0.709f,0.709f,1.0f);
					}
			}
		}
		
		// This only ever sets the flag; nothing here clears it for a playing card.
		if(playing && !bypasslast && transform.childCount == 0)
			thelast = true;

		// A mycolor 3 base counts as last only while empty, which the 13 rule above reads on the
		// next frame.
		if(thebase && mycolor == 3)
			if(transform.childCount == 0)
				thelast = true;
			else
				thelast = false;
			
		// Extends a run upward: if the card underneath is face-available, one higher and of
		// another color, it also becomes last, so it can be dragged together with this card as its
		// child.
		if(thelast && playing && !thebase && !helper && transform.parent && transform.parent.name == "Card Klondike(Clone)"){
			ControlCardKlondike parentscript = (ControlCardKlondike)transform.parent.GetComponent(typeof(ControlCardKlondike));
			if(parentscript.mycolor != mycolor && parentscript.mynumber == mynumber+1 && !parentscript.flipable)
				parentscript.thelast = true;
		}

		// The inputs are global, so every instance reaching this check in that frame starts its
		// own UndoMove and pops its own stacks.
		if(!CreateCardsKlondike.finished &&
	    Application.loadedLevelName == "Game"  && 
		!grabbing && !CreateCardsKlondike.dealing &&
		(CameraControl.doubletap == true || Input.GetKeyDown("u") || (Input.GetKeyDown("z") && (Input.GetKey("left cmd") || Input.GetKey ("right cmd") || Input.GetKey("left ctrl") || Input.GetKey("right ctrl"))) )){
			StartCoroutine(UndoMove());
		}
	}
	
	// Check lenghts

	if(checklenght && thenumber == 0 && !GameController.animating && !droping && thebase && mycolor == 3){
		// The result includes this base's own transform. Only cards whose parent is a card are
		// measured, so the card lying directly on the base is ignored.
		Component[] thechilds = GetComponentsInChildren(typeof(Transform));
		float minimum = 15f;
		float maximum = -5f;
		foreach(Component kid in thechilds ){
			if(((Transform)kid).parent && ((Transform)kid).parent.name == "Card Klondike(Clone)")
			if(((Transform)kid).position.z < minimum)
				minimum = ((Transform)kid).position.z;
			if(((Transform)kid).parent && ((Transform)kid).parent.name == "Card Klondike(Clone)")
			if(((Transform)kid).localPosition.y > maximum)
				maximum = ((Transform)kid).localPosition.y;
		}

		// This runs every frame while the flag is up, stepping the stack 0.01 in z until its
		// lowest z falls between 9 and 9.5. For example, a minimum of 8.95 takes about five
		// frames. Local y is levelled to the highest value found.
		if(minimum < 9){
			foreach(Component kid in thechilds )
				if(((Transform)kid).parent && ((Transform)kid).parent.name == "Card Klondike(Clone)"){
					Vector3 kidlocal = ((Transform)kid).localPosition;
					kidlocal.y = maximum;
					((Transform)kid).localPosition = kidlocal;
					Vector3 kidpos = ((Transform)kid).position;
					kidpos.z += 0.01f;
					((Transform)kid).position = kidpos;
				}
		}

		if(minimum > 9.5f){
			foreach(Component kid in thechilds )
				if(((Transform)kid).parent && ((Transform)kid).parent.name == "Card Klondike(Clone)"){
					Vector3 kidlocal = ((Transform)kid).localPosition;
					kidlocal.y = maximum;
					((Transform)kid).localPosition = kidlocal;
					Vector3 kidpos = ((Transform)kid).position;
					kidpos.z -= 0.01f;
					((Transform)kid).position = kidpos;
				// Pulling the stack back also stops local y from dropping below -0.833.
				if(((Transform)kid).localPosition.y < -0.833f){
					Vector3 kidclamp = ((Transform)kid).localPosition;
					kidclamp.y = -0.833f;
					((Transform)kid).localPosition = kidclamp;
				}
			}
		}

		// Freezes every card in a non-empty column except those marked last, so only draggable
		// cards stay under physics.
		if(thechilds.Length > 1){
			Component[] thebodies = GetComponentsInChildren(typeof(Rigidbody));
			foreach(Component rigs in thebodies ){
				ControlCardKlondike cardscript = (ControlCardKlondike)((Rigidbody)rigs).gameObject.GetComponent("ControlCardKlondike");
				if(!cardscript.thelast)
					((Rigidbody)rigs).isKinematic = true;
			}
		}
	}

	// Bases with mycolor 0 freeze every body they hold.
	if(checklenght && transform.childCount>0 && thenumber == 0 && !GameController.animating && !droping && thebase && mycolor == 0){
			Component[] thebodies = GetComponentsInChildren(typeof(Rigidbody));
			foreach(Component rig in thebodies )
				((Rigidbody)rig).isKinematic = true;
	}
	
	// Reset position if drop nowhere

		if(!grabbed && thenumber == 0 && playing && GetComponent<Rigidbody>().isKinematic && !GameController.animating && !droping && 
		!CreateCardsKlondike.finished && transform.parent ){
		// This lifts a resting card that has sunk into its parent card or base. Example: with the
		// parent at y 0.1 and the card at 0.101, the gap is under 0.0015, so the card is set to
		// 0.12.
		if(!((transform.position.y - transform.parent.position.y) >= 0.0015f))
			if(transform.parent.name == "Card Klondike(Clone)" || transform.parent.name == "Base Klondike(Clone)"){
				Vector3 resetpos = transform.position;
				resetpos.y = transform.parent.position.y + 0.02f;
				transform.position = resetpos;
		}
	}
}

/// <summary>
/// Undo runs in two phases. The first frame unparents the card, detaches its children and restores
/// its pose and kinematic state. After one frame it restores parent, flags and layer. Each phase
/// runs only if its stacks are non-empty.
/// </summary>
public IEnumerator UndoMove (){
	if( positions.length > 0 && rotations.length > 0){
		transform.parent = null;
		transform.DetachChildren();
		transform.position = (Vector3)positions.Pop();
		transform.rotation = (Quaternion)rotations.Pop();
		if(!GetComponent<Rigidbody>().isKinematic){
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		}
		GetComponent<Rigidbody>().isKinematic = (bool)kinematics.Pop();

		bypasslast = true;
		}
	
	// Every card detaches during the same frame before any card reparents, so another card's
	// DetachChildren cannot strip a parent that was just restored.
	yield return null;
	if(parents.length > 0 && flipables.length > 0){
		transform.parent = (Transform)parents.Pop();
		flipable = (bool)flipables.Pop();
		thelast = (bool)thelasts.Pop();
		thebase = (bool)thebases.Pop();
		helper = (bool)helpers.Pop();
		playing = (bool)players.Pop();
		gameObject.layer = (int)layers.Pop();
		bypasslast = false;
	}
	
}

/// <summary>
/// Drops the newest snapshot without applying it; used when a grab ends with no move. It assumes
/// each stack holds an entry.
/// </summary>
public void  PopAllPiles (){
	positions.Pop();
	rotations.Pop();
	kinematics.Pop();
	parents.Pop();
	flipables.Pop();
	thelasts.Pop();
	thebases.Pop();
	helpers.Pop();
	players.Pop();
	layers.Pop();
}

public void  OnMouseDown (){

    if (!GameController.animating){

	// The snapshot is also taken for a flipable last card, which is not grabbed; OnMouseUp then
	// flips it and keeps the snapshot, so the flip can be undone.
	if(thelast  && playing && !grabbed) {
		for(int i = 0; i < 52; i++)
				CreateCardsKlondike.CardsArray[i].card.SendMessage("SavePosition");
			CreateCardsKlondike.saveGame = true;
			CreateCardsKlondike.MovesArray.Push(false);
			CreateCardsKlondike.Card1Array.Push(CreateCardsKlondike.card1);
			CreateCardsKlondike.Card2Array.Push(CreateCardsKlondike.card2);
			CreateCardsKlondike.Card3Array.Push(CreateCardsKlondike.card3);
			lastclicked = transform;
	}
		
	if(thelast && !flipable && playing && !grabbed)
		{
		placeable = false;
		
		// The card is lifted to y 1 for dragging; the original pose is kept for a failed drop.
		originalyposition = transform.position;
		originalrotation = transform.rotation;
		Vector3 liftpos = transform.position;
		liftpos.y = 1;
		transform.position = liftpos;
		if(gameObject.layer == 9)
			gameObject.layer = 10;

		screenSpace = Camera.main.WorldToScreenPoint(transform.position);

		// Adjusts drag depth by the vertical mouse offset times the cotangent of CameraControl.y
		// in degrees. At 90 the cotangent is 0, so depth is unchanged; at 45, a 100-pixel rise
		// adds 3.
		float tempz = screenSpace.z +(Input.mousePosition.y - screenSpace.y)*0.03f*Mathf.Cos(CameraControl.y * Mathf.Deg2Rad)/Mathf.Sin(CameraControl.y * Mathf.Deg2Rad);
		offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, tempz));

		thenumber = mynumber;
		thesuite = mysuite;
		thecolor = mycolor;	
		thecard = transform;	
		grabbed = true;
		grabbing = true;
      	}	
    }

    // Double Click to get a place
		
		if(Time.time < clickTime + doubleclickTime && !doubleclicked){ //If double click, then
			// A second press within 0.5 s of the last release widens placerange to 200, so a
			// matching base anywhere is accepted; the tableau rule keeps its fixed 2.
			doubleclicked = true;
			placerange = 200f;
		} 
	 	else
			doubleclicked = false;
}

public void  OnMouseDrag (){
		
	// Height is pinned at 1 while x and z follow the pointer plus the grab offset.
	if( grabbed && !GameController.animating ){	
		float tempz = screenSpace.z +(Input.mousePosition.y - screenSpace.y)*0.03f*Mathf.Cos(CameraControl.y * Mathf.Deg2Rad)/Mathf.Sin(CameraControl.y * Mathf.Deg2Rad);
		Vector3 curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, tempz);
		Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint) + offset;
		Vector3 dragpos = transform.position;
		dragpos.y = 1;
		transform.position = dragpos;
		dragpos = transform.position;
		dragpos.x = curPosition.x;
		transform.position = dragpos;
		dragpos = transform.position;
		dragpos.z = curPosition.z;
		transform.position = dragpos;
		}
}

/// <summary>
/// Runs as a coroutine so it can wait out animations before releasing the grab.
/// </summary>
public IEnumerator OnMouseUp (){

	clickTime = Time.time;
	if(doubleclicked)
			doubleclicked = false;
	
	if(!GameController.animating){
		if(grabbed){
			
			if(placeable){
				transform.parent = theplace;
				gameObject.layer = 9;
				// Example: a tableau target at (2, 0.1, 10) gives (2, 0.15, 9); a main base at the
				// same spot gives (2, 0.105, 10).
				Vector3 destpos = theplace.position;
				if(mainbaseplace)
					destpos.y += 0.005f;
				else
					destpos.y += 0.05f;	
				destpos.z = destpos.z - placeoffset;
				StartCoroutine(MoveCard(destpos));
				if(mainbaseplace){
					thebase = true;
					mainbaseplace = false;
				} else
					thebase = false;
				checkparents = true;
				helper = false;
				} 
			
			else {
			
			// A card moved more than 2.5 units flies back; a nearer one snaps back and falls from
			// y 1 under physics.
			if((originalyposition-transform.position).magnitude > 2.5f  )
				StartCoroutine(MoveCard(originalyposition));
			else {
			
				transform.position = originalyposition;
				transform.rotation = originalrotation;
				
				Vector3 backpos = transform.position;
				backpos.y = 1;
				transform.position = backpos;
				
				GetComponent<Rigidbody>().isKinematic = false;
				GetComponent<Rigidbody>().useGravity = true;
				GetComponent<Rigidbody>().velocity = Vector3.zero;
				GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
				GetComponent<Rigidbody>().WakeUp();
				}
				
				// No move happened, so the snapshot and move records pushed in OnMouseDown are
				// discarded.
				for(int i = 0; i < 52; i++){
					CreateCardsKlondike.CardsArray[i].card.SendMessage("PopAllPiles");
				}
				
				CreateCardsKlondike.MovesArray.Pop();
				CreateCardsKlondike.Card1Array.Pop();
				CreateCardsKlondike.Card2Array.Pop();
				CreateCardsKlondike.Card3Array.Pop();
				
			}
			
			placerange = 2f;

			placeable = false;
			// Releasing only after animations end keeps other cards from seeing thenumber change
			// mid-move.
			while (GameController.animating)	
					yield return null;
			droping = true;
			grabbed = false;
			grabbing = false;
			StartCoroutine(DelayedCheck());
			
		} else {
			
			// A click without a grab flips a flipable last card.
			if(flipable && thelast){
				Vector3 flippos = transform.position;
				flippos.y = 1;
				transform.position = flippos;
				StartCoroutine(FlipCard());
				flipable = false;
			}
			
			if(!playing)
			if(thebase && mycolor == 4 || !thebase){
			CreateCardsKlondike.deal3 = true;
			for(int i = 0; i < 52; i++)
				CreateCardsKlondike.CardsArray[i].card.SendMessage("SavePosition");
			CreateCardsKlondike.saveGame = true;
			CreateCardsKlondike.MovesArray.Push(true);
			CreateCardsKlondike.Card1Array.Push(CreateCardsKlondike.card1);
			CreateCardsKlondike.Card2Array.Push(CreateCardsKlondike.card2);
			CreateCardsKlondike.Card3Array.Push(CreateCardsKlondike.card3);
			lastclicked = transform;
			}
		}	
		
		// Runs after every release, grabbed or not, so no card keeps seeing a held card.
		thenumber = 0;
		thesuite = 0;
		thecolor = 0;
	}
}

public IEnumerator FlipCard (){
	float initTime = Time.time;
	Quaternion initrotation = transform.rotation;
	
	// Setting animating pauses the target checks and input on every card until the flip ends.
	GameController.animating = true;
    GetComponent<Rigidbody>().isKinematic = true;
	GetComponent<AudioSource>().clip = flip;
	GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.75f,1.5f);
	GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
	GetComponent<AudioSource>().Play();
	float timeAnim = CameraControl.timeAnim;
    while ( Time.time < initTime + timeAnim ){ 
		yield return null;
		float timeLapse = Time.time - initTime;
		// The card is reset to the start rotation each frame before rotating, so the angle never
		// accumulates error and ends at exactly -180.
		transform.rotation = initrotation;
		transform.Rotate(Vector3.up,-180*timeLapse/timeAnim);
	}
	
	transform.rotation = initrotation;
	transform.Rotate(Vector3.up,-180);
	yield return null;
	
		droping = true;
		GetComponent<Rigidbody>().isKinematic = false;
		GetComponent<Rigidbody>().WakeUp();
		GameController.animating = false;
}

public IEnumerator MoveCard (Vector3 destino){
	float initTime = Time.time;
	Vector3 origen = transform.position;
	
	// The Lerp clamps its factor, and the final assignment makes the card land exactly on destino.
	GameController.animating = true;
    GetComponent<Rigidbody>().isKinematic = true;
	GetComponent<AudioSource>().clip = fly;
	GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.75f,1.5f);
	GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
	// The fly sound plays only for moves longer than 4 units.
	if( (transform.position - destino).magnitude > 4)	
		GetComponent<AudioSource>().Play();
	float timeAnim = CameraControl.timeAnim; 
    while ( Time.time < initTime + timeAnim ){ 
		yield return null;
		float timeLapse = Time.time - initTime;
		transform.position = Vector3.Lerp(origen, destino, timeLapse/timeAnim);
	}
	transform.position = destino;

	yield return null;
	
		droping = true;
		GetComponent<Rigidbody>().isKinematic = false;
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		GetComponent<Rigidbody>().WakeUp();
		GameController.animating = false;
}

/// <summary>
/// Counts the move, raises checkgame after 1 s, and keeps column tidying active for 2 s more.
/// </summary>
public IEnumerator DelayedCheck (){
		checklenght = true;
		CreateCardsKlondike.movescounter++;
		yield return new WaitForSeconds(1);
		CreateCardsKlondike.checkgame = true;
		yield return new WaitForSeconds(2);
		checklenght = false;
}

public void OnCollisionEnter ( Collision collisionInfo  ){
	// Hits from bodies in this card's own stack are ignored. The first other hit plays the drop
	// sound and freezes the card.
	if(droping){
			Component[] thebodies = GetComponentsInChildren(typeof(Rigidbody));
			foreach(Component thebody in thebodies) {
			if((Rigidbody)thebody == collisionInfo.rigidbody)
				return;
			}
			// Indexed by selectionSet itself, not the +1 value Update compares.
			GetComponent<AudioSource>().clip = drops[GUISettingss.selectionSet];
			GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.75f,1.5f);
			GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
			GetComponent<AudioSource>().Play();
			droping = false;
			GetComponent<Rigidbody>().isKinematic = true;
		}
}

/// <summary>
/// These receivers take object so they can be called through SendMessage; the casts throw if the
/// boxed type differs.
/// </summary>
public void ApplyNumber ( object tnumber  ){
		mynumber = (int)tnumber;
}

public void ApplySuite ( object tsuite  ){
		mysuite = (int)tsuite;
}

public void ApplyColor ( object tcolor  ){
		mycolor = (int)tcolor;
}

public void MakeLast ( object tlast  ){
		thelast = (bool)tlast;
}

public void MakeFlipable ( object tflip  ){
		flipable = (bool)tflip;
}

public void MakeBase ( object tbase  ){
		thebase = (bool)tbase;
}

public void MakePlaying ( object tplay  ){
		playing = (bool)tplay;
}

public void MakeHelper ( object thelp  ){
		helper = (bool)thelp;
}

/// <summary>
/// While true, SavePosition pushes nothing for this card.
/// </summary>
public void MakeDnsave ( object dnsave  ){
		donotsave = (bool)dnsave;
}

public void SavePosition (){
	if( !donotsave ){
		// The flag is raised during the pushes and lowered afterwards.
		donotsave = true;
		positions.Push(transform.position);
		rotations.Push(transform.rotation);
		parents.Push(transform.parent);
		flipables.Push(flipable);
		thelasts.Push(thelast);
		thebases.Push(thebase);
		helpers.Push(helper);
		players.Push(playing);
		layers.Push(gameObject.layer);
		kinematics.Push(GetComponent<Rigidbody>().isKinematic);
		donotsave = false;
	}
}

/// <summary>
/// Simulates a press, forces the double-click range and waits one frame so every card's Update can
/// find a base target before the release runs. It does nothing while a card is held.
/// </summary>
public IEnumerator TryAutoPlay (){
		if(thenumber == 0){
			OnMouseDown();
			doubleclicked = true;
			placerange = 200f;
			yield return null;
			StartCoroutine(OnMouseUp());
		} 
	}

}
