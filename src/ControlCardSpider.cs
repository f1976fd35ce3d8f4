using UnityEngine;
using UnityScript.Lang;
using System.Collections;   //it is necessary

// Animated to Move Card from one point to another
[System.Serializable]
public class ControlCardSpider : MonoBehaviour {

	public AudioClip flip;
	public AudioClip fly;
	public AudioClip[] drops;
	public Color gris;									//color texture when a card can be placed
	private Vector3 screenSpace;						//Store object position for lock to mouse position
	private Vector3 offset; 							//store the mouse position.
	private Vector3 originalyposition;					//store the original position.
	private Quaternion originalrotation;				//store the original rotation.
	private bool grabbed=false;							//object is grabbed
	[System.NonSerialized]public static bool grabbing;	//global flag for grabbing
	public int mynumber;								//this card number
	public int mysuite;									//this card suite
	public int mycolor;									//this card color	
	public bool thelast=false;							//i know if i am the last one
	public bool flipable=false;							//i know if i am flipable
	public bool thebase=false;							//i know if i am one of the 4 common bases
	public bool playing=false;							//store if i am playing or i am in the deck
	public bool helper= false;							//flag for losing the extra two columns of bases (only for drops restrictions)
	public Transform cardsRoot;
	
	//these are for placing the card
	[System.NonSerialized]public static int thenumber=0;
	[System.NonSerialized]public static int thesuite=0;
	[System.NonSerialized]public static int thecolor=0;
	[System.NonSerialized]public static Transform thecard;
	[System.NonSerialized]public static bool placeable=false;
	[System.NonSerialized]public static Transform theplace;
	[System.NonSerialized]public static int placeoffset=1;
	private bool checksons=true;
	private bool checkparents=false;
	[System.NonSerialized]public static bool mainbaseplace=false;
	
	/// <summary>
	/// A second press within this many seconds of the last release counts as a double click.
	/// </summary>
	private float doubleclickTime=.5f;//how many seconds will lag for checking if double click
	private float clickTime=-999;
	private bool doubleclicked=false;
	[System.NonSerialized]public static float placerange=2;
	
	//these are for the piles
	private Array positions;	//Stack
	private Array rotations;	//Stack
	private Array parents;		//Stack
	private Array flipables;	//Stack
	private Array thelasts;		//Stack
	private Array thebases;		//Stack
	private Array helpers;		//Stack
	private Array players;		//Stack
	private Array layers;		//Stack
	private Array kinematics;	//Stack
	private bool donotsave=false;	//flag for not saving but neutral

	//these are for undo things, not used for saving states of cards
	[System.NonSerialized]public static Transform lastclicked;
	private bool bypasslast=false;
	private bool droping=false;

	[System.NonSerialized]public static bool checklenght=false;	
	[System.NonSerialized]public static int dragcount=0;
	
	private Texture2D temptext;
	[System.NonSerialized]public static bool undoing=false;

	//------------------------------------------------------------------NEW SCRIPT-------------------------------------------------------------------
	
	public void Start (){
		undoing=false;
		
		thenumber=0;
		thesuite=0;
		thecolor=0;
		placeoffset=1;
		checksons=true;
		checkparents=false;
		mainbaseplace=false;
		
		placerange=2;
		
		positions=new Array();
		rotations=new Array();
		parents=new Array();
		flipables=new Array();
		thelasts=new Array();
		thebases=new Array();
		helpers=new Array();
		players=new Array();
		layers=new Array();
		kinematics=new Array();
		donotsave=false;
		
		bypasslast=false;
		droping=false;
		checklenght=false;
		dragcount=0;
		
		if(GetComponent<Renderer>().material.GetTexture("_BumpMap")) temptext=(Texture2D)GetComponent<Renderer>().material.GetTexture("_BumpMap");
	}


	//---
	public void Update (){
		float thedistance=0;
		// selectionSet is shifted by one here. Sets 3 and 5 drop the bump map while highlighted
		// and restore it with a set-specific tint afterward.
		var theset=GUISettingss.selectionSet+1;
		
		if(!GameController.animating){
			//i know how many cards are following me
			if(thenumber!=0){
				// dragcount and the distance are measured only while a card is held. thenumber is
				// 0 otherwise.
				thedistance=(thecard.position-transform.position).magnitude;
				dragcount=thecard.GetComponentsInChildren(typeof(Rigidbody)).Length;
			}
			
			//if is last of a playing pile 
			if(thelast==true && thebase==false && helper==false && flipable==false){

				// Highlight this pile top only when the held card is exactly one rank below it,
				// its pivot is within 2 units, and nothing is already stacked on this card.
				// Example: holding a 7 lights up an uncovered 8 of any suit.
				if(thenumber!=0 && thenumber==mynumber-1 && thedistance<2 && transform.childCount==0){
					if(theset==3 || theset==5){
						// The current bump map is cached before it is cleared, so the else branch
						// can put it back.
						if(GetComponent<Renderer>().material.GetTexture("_BumpMap")) temptext=(Texture2D)GetComponent<Renderer>().material.GetTexture("_BumpMap");
						GetComponent<Renderer>().material.SetTexture("_BumpMap",null);
					}
					GetComponent<Renderer>().materials[0].color=gris;
					GetComponent<Renderer>().materials[1].color=gris;
					placeable=true;
					theplace=transform;	
					placeoffset=1;
					
					mainbaseplace=false;
					
				}else{
					GetComponent<Renderer>().materials[0].color=Color.white;
					GetComponent<Renderer>().materials[1].color=Color.white;
					
					if(theset==3 || theset==5){
						if(Application.loadedLevelName == "Game") {
							GetComponent<Renderer>().material.SetTexture("_BumpMap",temptext);
							if(theset==3)GetComponent<Renderer>().material.color=new Color(0.672f,0.672f,0.672f,1.0f);
							if(theset==5)GetComponent<Renderer>().material.color=new Color(0.709f,0.709f,0.709f,1.0f);
						}
					}
				}
			}
			
			if(thebase==true){
			//if is base
				//solo a las que estan boca abajo no se le puede dar color y se las cuenta como centrales 
				if(thenumber!=0 && ((mycolor==0 && transform.childCount==0 && thesuite==mysuite && dragcount==13 && thedistance<placerange)||(mycolor==3 && transform.childCount==0 && thedistance<2))){
					if(theset==3 || theset==5){
						if(GetComponent<Renderer>().material.GetTexture("_BumpMap")) temptext=(Texture2D)GetComponent<Renderer>().material.GetTexture("_BumpMap");
						GetComponent<Renderer>().material.SetTexture("_BumpMap",null);
					}
					GetComponent<Renderer>().materials[0].color=gris;
					GetComponent<Renderer>().materials[1].color=gris;
					placeable=true;
					theplace=transform;
					// Bases use a zero z-offset, so the dropped run sits flush on the base instead
					// of being shifted one unit like on a pile.
					placeoffset=0;	//cant be placed over so we do not let it float
					
					//it should be only the middle one, not a helper one
					if(mycolor==0) mainbaseplace=true;
					else mainbaseplace=false;
					
				}else{
					GetComponent<Renderer>().materials[0].color=Color.white;
					GetComponent<Renderer>().materials[1].color=Color.white;
					
					if(theset==3 || theset==5){
						if(Application.loadedLevelName == "Game") {
							GetComponent<Renderer>().material.SetTexture("_BumpMap",temptext);
							if(theset==3)GetComponent<Renderer>().material.color=new Color(0.672f,0.672f,0.672f,1.0f);
							if(theset==5)GetComponent<Renderer>().material.color=new Color(0.709f,0.709f,0.709f,1.0f);
						}
					}
				}
			}
			
			// i know if i am the last one or if any card below me is the last one
			if(playing==true && bypasslast==false && transform.childCount==0)thelast=true;
			// A helper base counts as last only while it has no card on it, so it can take just
			// one card at a time.
			if(thebase==true && mycolor==3)if(transform.childCount==0)thelast=true;else thelast=false;

			if(thelast==true && playing==true && thebase==false && helper==false && transform.parent && transform.parent.name=="Card Spider(Clone)"){
				var theparent=transform.parent.GetComponent<ControlCardSpider>();
				// The parent stays movable together with this card only if it forms a run with it:
				// face up, same suit, and one rank higher.
				if((theparent.flipable==false && theparent.mysuite==mysuite && theparent.mynumber==mynumber+1)) theparent.thelast=true;
				else{
					theparent.thelast=false;
					//you can't select it for movement
					transform.parent.GetComponent<Renderer>().materials[0].color=Color.white;
					transform.parent.GetComponent<Renderer>().materials[1].color=Color.white;
					
					if(theset==3 || theset==5){
						if(Application.loadedLevelName == "Game") {
							transform.parent.GetComponent<Renderer>().material.SetTexture("_BumpMap",temptext);
							if(theset==3)transform.parent.GetComponent<Renderer>().material.color=new Color(0.672f,0.672f,0.672f,1.0f);
							if(theset==5)transform.parent.GetComponent<Renderer>().material.color=new Color(0.709f,0.709f,0.709f,1.0f);
						}
					}
				}
			}
			
			if(thelast==false && playing==true && thebase==false && helper==false && transform.parent && transform.parent.name=="Card Spider(Clone)"){
				var theparent2=transform.parent.GetComponent<ControlCardSpider>();
				theparent2.thelast=false;
			}
			
				//undo undo undo
			if(!CreateCardsSpider.finished && Application.loadedLevelName == "Game" && grabbing==false && CreateCardsSpider.dealing==false){
				// Undo is accepted only in the Game scene, with no card held, no deal running and
				// the game not finished.
				if(CameraControl.doubletap || Input.GetKeyDown("u") || ((Input.GetKeyDown("z")) && (Input.GetKey("left cmd") || Input.GetKey("right cmd") || Input.GetKey("left ctrl") || Input.GetKey("right ctrl")))) StartCoroutine(UndoMove());
			}
		}
		
		//detect the a "potential" move (not more cards) completed
		if(checklenght && thenumber==0 && GameController.animating==false && droping==false && thebase==true && mycolor==3){
			//visual of others cards in bases
			float lastpos=15;
			float highpos=-5;
			var transformes=this.GetComponentsInChildren<Transform>();
			for(var j=0;j<transformes.Length;j++){
				if(transformes[j].parent && transformes[j].parent.name=="Card Spider(Clone)"){
					if(transformes[j].position.z<lastpos) lastpos=transformes[j].position.z;
				}
				if(transformes[j].parent && transformes[j].parent.name=="Card Spider(Clone)"){
					if(transformes[j].localPosition.y>highpos) highpos=transformes[j].localPosition.y;
				}
			}
			
			//cards will be laid out
			if(lastpos<7){
				for(var i=0;i<transformes.Length;i++){
					if(transformes[i].parent && transformes[i].parent.name=="Card Spider(Clone)"){
						transformes[i].localPosition=new Vector3(transformes[i].localPosition.x,highpos,transformes[i].localPosition.z);
						transformes[i].position=new Vector3(transformes[i].position.x,transformes[i].position.y,transformes[i].position.z + 0.01f);
					}
				}
			}
			
			//organize cards if they are too close or out of the base area
			if(lastpos>7.5f){
				for(var k=0;k<transformes.Length;k++){
					if(transformes[k].parent && transformes[k].parent.name=="Card Spider(Clone)"){
						transformes[k].localPosition=new Vector3(transformes[k].localPosition.x,highpos,transformes[k].localPosition.z);
						transformes[k].position=new Vector3(transformes[k].position.x,transformes[k].position.y,transformes[k].position.z - 0.01f);
						// Local y is clamped to -0.833 once it falls below -0.84.
						if(transformes[k].localPosition.y < -0.84f) transformes[k].localPosition=new Vector3(transformes[k].localPosition.x,-0.833f,transformes[k].localPosition.z);
					}
				}
			}
		}
		
		//diferents restrictions for proper falling
		if(checklenght && transform.childCount>0 && thenumber==0 && GameController.animating==false && droping==false && thebase==true && mycolor==0){
			var physics=GetComponentsInChildren<Rigidbody>();
			for(var i=0;i<physics.Length;i++){
				if(physics[i].isKinematic==false) physics[i].isKinematic=true;
			}
		}
	}


	//---------------UNDO, UNDO, UNDO , UNDO, UNDO, UNDO----------------
	public IEnumerator UndoMove (){
		//move back one card to original position
		undoing=true;
		// Undo runs in two frames. First the card is detached and moved back, and its children are
		// released. Parenting and flags are restored only on the next frame, after every card has
		// been repositioned.
		if(positions.length>0 && rotations.length>0){
			transform.parent=null;
			transform.DetachChildren();
			transform.position=(Vector3)positions.Pop();
			transform.rotation=(Quaternion)rotations.Pop();
			if(GetComponent<Rigidbody>().isKinematic==false){
				GetComponent<Rigidbody>().velocity=Vector3.zero;
				GetComponent<Rigidbody>().angularVelocity=Vector3.zero;
			}
			// Kinematic state is popped in the first undo frame, together with the position, and
			// pushed last in SavePosition. This order must stay paired with the pops in
			// PopAllPiles.
			GetComponent<Rigidbody>().isKinematic=(bool)kinematics.Pop();
			// This stops Update from marking the card as last while it has no children during the
			// gap between the two undo frames.
			bypasslast=true;
		}
		
		yield return null;
		
		//restore parenting, bases, helpers, playing piles
		if(parents.length>0 && flipables.length>0){
			transform.parent=(Transform)parents.Pop();
			flipable=(bool)flipables.Pop();
			thelast=(bool)thelasts.Pop();
			thebase=(bool)thebases.Pop();
			helper=(bool)helpers.Pop();
			playing=(bool)players.Pop();
			gameObject.layer = (int)layers.Pop();
			bypasslast=false;
		}
		
		undoing=false;
		
	}
	
	public void PopAllPiles(){
		//pop out all piles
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
		return;
	}
	
	//------------------------------------------------------------------------------------------------------------
	
	//---
	public void OnMouseDown() {
		// Input is ignored while an undo is in progress, because the card's stacks are being
		// popped at that moment.
		if(undoing) return;
		// Only mycolor 1 and 2 react to the mouse. Values 0 and 3 are bases.
		if(!GameController.animating && mycolor<3 && mycolor>0){
			//get what was the last clicked card
			
			if(thelast==true && playing==true && grabbed==false){
				// Every one of the 104 cards records its state before a move, so a single undo can
				// restore the whole table. MovesArray records false for a drag and true for a
				// ten-card deal.
				for(var m=0;m<104;m++){CreateCardsSpider.CardsArray[m].card.SendMessage("SavePosition");}
				CreateCardsSpider.saveGame=true;
				CreateCardsSpider.MovesArray.Push(false);
				lastclicked=transform;
			}
			
			//if is the last card of the pile and is face up
			if(thelast==true && flipable==false && playing==true && grabbed==false){
				placeable=false;
				originalyposition=transform.position;
				originalrotation=transform.rotation;
				
				//dejo caer la carta para que no se interfiera con el resto de las cartas
				var temppos=transform.position;
				// The held card is lifted to y=1 so it clears the other cards while dragged.
				temppos.y=1;
				transform.position=temppos;
				
					// Layer 9 is switched to 10 while the card is held. It is restored to 9 when
					// the card is placed.
					if(gameObject.layer == 9) gameObject.layer = 10;
					//'Ignore Raycast' with objects when they are not floating or touched
				
				
				//mouse control
				screenSpace = Camera.main.WorldToScreenPoint(transform.position);
				// This corrects the drag depth for the camera pitch. The factor cos/sin is the
				// cotangent of CameraControl.y. At 90 degrees (looking straight down) it is 0 and
				// no correction is applied. At 45 degrees each screen pixel above the card adds
				// 0.03 to the depth. A pitch of 0 divides by zero.
				var initialz=screenSpace.z + (Input.mousePosition.y - screenSpace.y) * 0.03f * Mathf.Cos(CameraControl.y*Mathf.Deg2Rad) / Mathf.Sin(CameraControl.y*Mathf.Deg2Rad);
				offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, initialz));
				
				//update information
				thenumber=mynumber;
				thesuite=mysuite;
				thecolor=mycolor;
				thecard=transform;
				
				grabbed=true;
				grabbing=true;
			}
		}
		
		//check doubleclick
		if(Time.time<clickTime+doubleclickTime && doubleclicked==false){
				doubleclicked=true;
				// A second click within doubleclickTime widens the base capture range to 200, so a
				// full run can be dropped on a base from anywhere. The range is set back to 2 on
				// release.
				placerange=200;
		}else{
			doubleclicked=false;
		}
	}


	//---
	public void OnMouseDrag() { 
		if(undoing) return;
		if(grabbed==true && GameController.animating==false){
			//mouse control
			var initialz=screenSpace.z + (Input.mousePosition.y - screenSpace.y) * 0.03f * Mathf.Cos(CameraControl.y*Mathf.Deg2Rad) / Mathf.Sin(CameraControl.y*Mathf.Deg2Rad);
			var screenPosition= new Vector3(Input.mousePosition.x, Input.mousePosition.y, initialz);
			var movetomouse = Camera.main.ScreenToWorldPoint(screenPosition) + offset;
			
			movetomouse.y=1;
			transform.position=movetomouse;
			
			var calc= transform.position;
			calc.x=movetomouse.x;
			transform.position=calc;
		}
	}

	//--- Move back to original position if not placed correctly
	public IEnumerator OnMouseUp() {
		if(undoing) yield break;
		
		//check double click
		clickTime=Time.time;

		if(doubleclicked==true) doubleclicked=false;
		if(!GameController.animating && mycolor<3 && mycolor>0){
			//if (you can be placed)
			if(grabbed==true){
				if(placeable==true){
					
					transform.parent=theplace;
					//'Run Raycast' with objects when they are not floating or touched
					gameObject.layer=9;
					
					var destpos=theplace.position;
					destpos.y+=0.05f;
					destpos.z-=placeoffset;	//menos uno para que los demas cards se vean arriba
					StartCoroutine(MoveCard(destpos));

					if(mainbaseplace){
						var transformes=this.GetComponentsInChildren<Transform>();
						for(var j=0;j<transformes.Length;j++){
							if(transformes[j]!=transform){
								// On a main base, the completed run is nudged 0.022 along local z,
								// and every card in it, this one included, is marked as not
								// playing. This removes them from further drags.
								transformes[j].SendMessage("MoveCardLocal",new Vector3(0.0f,0.0f,0.022f));
							}
							transformes[j].SendMessage("MakePlaying",false);
						}
						mainbaseplace=false;

					}else thebase=false;
					
					checkparents=true;
					helper=false;
					
				}else{
					//for bad placing
					
						//if it does not travel very far it remanins in place
						if((originalyposition-transform.position).magnitude>2.5f){
							StartCoroutine(MoveCard(originalyposition));
						}else{
							transform.position=originalyposition;
							transform.rotation=originalrotation;
							var temppos3=transform.position;
							temppos3.y=1;
							transform.position=temppos3;
							GetComponent<Rigidbody>().isKinematic=false;
							GetComponent<Rigidbody>().useGravity=true;
							GetComponent<Rigidbody>().velocity = Vector3.zero;
							GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
							GetComponent<Rigidbody>().WakeUp();
						}
					
					//limpio el lastmove
					for(var l=0;l<104;l++){
						// A failed drop removes the entries pushed at mouse-down, keeping every
						// card's stacks the same depth as MovesArray.
						CreateCardsSpider.CardsArray[l].card.SendMessage("PopAllPiles");
					}
					CreateCardsSpider.MovesArray.Pop();
				}
				
				placerange=2;
				
				placeable=false;
				
				//wait while everything moves
				while(GameController.animating){
					yield return null;
				}
				
				droping=true;
				
				grabbed=false;
				grabbing=false;
				
				StartCoroutine(DelayedCheck());
				
			}else{
				//FLY IN, FLY IN, FLY IN, METHODS HERE
				if(flipable==true && thelast==true){
					//gives a mini-elevation if it does not work out
					var temppos2=transform.position;
					temppos2.y=1;
					transform.position=temppos2;
					StartCoroutine(FlipCard());
					flipable=false;
				}
				
				//click the base for deal 10 stuff
				if(playing==false && thebase==false && flipable==false && thelast==false){
					CreateCardsSpider.deal10=true;
					for(var m=0;m<104;m++){CreateCardsSpider.CardsArray[m].card.SendMessage("SavePosition");}
					CreateCardsSpider.saveGame=true;
					CreateCardsSpider.MovesArray.Push(true);
					lastclicked=transform;
				}
			}
			//last position
			thenumber=0;
			thesuite=0;
			thecolor=0;
		}
	}
	
	
	//----------------------------------------------------------------------------FUNCTIONS----------------------------------------------------------------
	//flip 180 the card in tan seconds
	//---
	public IEnumerator FlipCard () {
			//for time counting
			var initTime=Time.time;
			var initrotation=transform.rotation;
			
			GameController.animating=true;
			GetComponent<Rigidbody>().isKinematic=true;
			
			//play sound
			GetComponent<AudioSource>().clip=flip;
			GetComponent<AudioSource>().pitch=Random.Range(0.75f,1.5f);
			GetComponent<AudioSource>().volume=GUISettingss.volumeFX;
			GetComponent<AudioSource>().Play();
			
			var timeAnim=CameraControl.timeAnim;
			while(Time.time < initTime+timeAnim){
				yield return null;
				var timeLapse= Time.time-initTime;
				transform.rotation=initrotation;
				transform.Rotate (Vector3.up, (-180)*timeLapse/timeAnim);
			}
			transform.rotation=initrotation;
			transform.Rotate (Vector3.up, -180);
			
			droping=true;
			GetComponent<Rigidbody>().isKinematic=false;
			GetComponent<Rigidbody>().WakeUp();
			GameController.animating=false;
		
	}

	//---
	public IEnumerator MoveCard(Vector3 destino) {
			//for time counting
			var initTime=Time.time;
			var origen=transform.position;
			
			GameController.animating=true;
			GetComponent<Rigidbody>().isKinematic=true;
			
			//play sound
			GetComponent<AudioSource>().clip=fly;
			GetComponent<AudioSource>().pitch=Random.Range(0.75f,1.5f);
			GetComponent<AudioSource>().volume=GUISettingss.volumeFX;
			// The fly sound plays only for moves longer than 4 units, so short corrections stay
			// silent.
			if((transform.position-destino).magnitude > 4) GetComponent<AudioSource>().Play();
			
			var timeAnim=CameraControl.timeAnim;
			while(Time.time < initTime+timeAnim){
				yield return null;
				var timeLapse= Time.time-initTime;
				transform.position=Vector3.Lerp(origen, destino, timeLapse/timeAnim);
			}
			transform.position=destino;
			
			droping=true;
			GetComponent<Rigidbody>().isKinematic=false;
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
			GetComponent<Rigidbody>().WakeUp();
			
			GameController.animating=false;
		
	}
	
	public IEnumerator MoveCardLocal(Vector3 destino) {
			//for time counting
			var initTime=Time.time;
			var origen=transform.localPosition;
			
			GameController.animating=true;
			GetComponent<Rigidbody>().isKinematic=true;
			
			var timeAnim=CameraControl.timeAnim;
			while(Time.time < initTime+timeAnim){
				yield return null;
				var timeLapse= Time.time-initTime;
				transform.localPosition=Vector3.Lerp(origen, destino, timeLapse/timeAnim);
			}
			transform.localPosition=destino;
			
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
			GetComponent<Rigidbody>().WakeUp();
			
			GameController.animating=false;
	}
	
	//---
	public IEnumerator DelayedCheck() {
		// checklenght keeps the base layout logic in Update active for 3 seconds after a drop. The
		// game check is requested after 1 second, once the card has settled.
		checklenght=true;
		CreateCardsSpider.movescounter++;
		yield return new WaitForSeconds(1);
		CreateCardsSpider.checkgame=true;
		yield return new WaitForSeconds(2);
		checklenght=false;
	}
	
	//---
	public void OnCollisionEnter(Collision collisionInfo) {
		// droping is set at the end of each animation so the drop sound plays once. Contact with
		// the card's own stacked children is ignored.
		if(droping==true){
			var physics=GetComponentsInChildren<Rigidbody>();
			for(var i=0;i<physics.Length;i++){
				//it is the same you're colliding with
				if(physics[i]==collisionInfo.rigidbody)return;
			}
			GetComponent<AudioSource>().clip=drops[GUISettingss.selectionSet];
			GetComponent<AudioSource>().pitch=Random.Range(0.75f,1.5f);
			GetComponent<AudioSource>().volume=GUISettingss.volumeFX;
			GetComponent<AudioSource>().Play();
			
			droping=false;
			// The card turns kinematic after landing so the pile stops simulating physics.
			GetComponent<Rigidbody>().isKinematic=true;
		}
	}

	//----------------------------------------------------------------------------MESSAGE SYSTEM ----------------------------------------------------------------


	//---
	public void ApplyNumber(object tnumber) {
		mynumber=System.Convert.ToInt32(tnumber);

	}

	//---
	public void ApplySuite(object tsuite) {
		mysuite=System.Convert.ToInt32(tsuite);
	}

	//---
	public void ApplyColor(object tcolor) {
		mycolor=System.Convert.ToInt32(tcolor);
	}

	//---
	public void MakeLast(object tlast) {
		thelast=System.Convert.ToBoolean(tlast);
	}

	//---
	public void MakeFlipable(object tflip) {
		flipable=System.Convert.ToBoolean(tflip);
	}

	//---
	public void MakeBase(object tbase) {
		thebase=System.Convert.ToBoolean(tbase);
	}

	//---
	public void MakePlaying(object tplay) {
		playing=System.Convert.ToBoolean(tplay);
	}

	//---
	public void MakeHelper(object thelp) {
		helper=System.Convert.ToBoolean(thelp);
	}

	//---
	public void MakeDnsave(object dnsave) {
		donotsave=System.Convert.ToBoolean(dnsave);
	}

	//---
	public void SavePosition() {
		//store the current values in arrays for future undos
		if(!donotsave){
			// donotsave stays true during the pushes, so a nested save cannot interleave. If it
			// was already set through MakeDnsave, nothing is pushed and this card's stacks fall
			// out of step with the others.
			donotsave=true;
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
			donotsave=false;
		}
	}

	//---
	public IEnumerator TryAutoPlay() {
		// Only a king (13) with no other card held tries auto-play. It simulates a press, forces
		// the double-click range, waits one frame, then releases.
		if(thenumber==0 && mynumber==13){
			OnMouseDown();
			doubleclicked=true;
			placerange=200;
			yield return null;
			StartCoroutine(OnMouseUp());
		}
	}
}
