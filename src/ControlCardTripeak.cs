/*
 * Runs one card of a tri-peaks solitaire table: picking it up, dragging it, dropping it on a
 * matching base card, flipping it, dealing from the stock and undoing moves. Cards coordinate
 * through static fields. While a card is held, thenumber and thecard publish it, and each card's
 * Update checks whether it is a base-and-last card one rank away within placerange; if so, it
 * claims itself as theplace. Before a move, OnMouseDown has every card push a snapshot through
 * SavePosition. On release, OnMouseUp either parents the card to theplace or discards those
 * snapshots with PopAllPiles. UndoMove pops the snapshots back over two frames, and
 * GameController.animating, set by FlipCard and MoveCard, blocks input while a tween runs.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using Array = UnityScript.Lang.Array;
[Serializable]
public class ControlCardTripeak : MonoBehaviour
{
	public AudioClip flip;
	public AudioClip fly;
	public AudioClip[] drops;
	/// <summary>
	/// Tint applied to both materials of a base card that would accept the held card.
	/// </summary>
	public Color gris;
	/// <summary>
	/// Screen position of the card at grab time; the drag measures the pointer's vertical travel
	/// from its y.
	/// </summary>
	private Vector3 screenSpace;
	/// <summary>
	/// World offset between the card and the pointer's projected point at grab, added back while
	/// dragging so the card does not jump under the pointer.
	/// </summary>
	private Vector3 offset;
	/// <summary>
	/// Position at grab time, used to return the card when the drop finds no place.
	/// </summary>
	private Vector3 originalyposition;
	private Quaternion originalrotation;
	/// <summary>
	/// True only on the card this component is holding; the static grabbing says whether any card
	/// is held.
	/// </summary>
	private bool grabbed;
	[NonSerialized]
	public static bool grabbing;
	public int mynumber;
	public int mysuite;
	public int mycolor;
	public bool thelast;
	public bool flipable;
	public bool thebase;
	public bool playing;
	public bool helper;
	public Transform cardsRoot;
	[NonSerialized]
	public static int thenumber;
	[NonSerialized]
	public static int thesuite;
	[NonSerialized]
	public static int thecolor;
	[NonSerialized]
	public static Transform thecard;
	[NonSerialized]
	public static bool placeable;
	[NonSerialized]
	public static Transform theplace;
	[NonSerialized]
	public static int placeoffset;
	private bool checksons;
	private bool checkparents;
	[NonSerialized]
	public static bool mainbaseplace;
	/// <summary>
	/// A press within this many seconds after the last release counts as a double click.
	/// </summary>
	private float doubleclickTime;
	private float clickTime;
	private bool doubleclicked;
	[NonSerialized]
	public static float placerange;
	/// <summary>
	/// Parallel undo stacks with one entry per saved move. SavePosition pushes to all of them, and
	/// UndoMove or PopAllPiles pops them together, so they must stay the same length or values from
	/// different moves get paired.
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
	/// <summary>
	/// True only while SavePosition is pushing; a call made during that time pushes nothing.
	/// </summary>
	private bool donotsave;
	[NonSerialized]
	public static Transform lastclicked;
	/// <summary>
	/// While true, Update neither recomputes thelast nor pins a base card; UndoMove holds it across
	/// the frame between its two halves.
	/// </summary>
	private bool bypasslast;
	/// <summary>
	/// Arms the one-shot drop sound in OnCollisionEnter; set after each tween or drop.
	/// </summary>
	private bool droping;
	[NonSerialized]
	public static bool checklenght;
	[NonSerialized]
	public static int dragcount;
	private Texture2D temptext;
	/// <summary>
	/// Linked cards: a face-down card flips only when both are null, and Update clears each one
	/// once that card has become a base.
	/// </summary>
	public GameObject leftson;
	public GameObject rightson;
	private Array leftsons;
	private Array rightsons;

	public ControlCardTripeak()
	{
		this.doubleclickTime = 0.5f;
		// Starts far in the past so the very first press can never fall inside the double-click
		// window.
		this.clickTime = -999;
	}

	public virtual void Start()
	{
		// Each card writes the same values, so the static drag state is reset for the scene
		// regardless of which card starts first.
		ControlCardTripeak.grabbing = false;
		ControlCardTripeak.thenumber = 0;
		ControlCardTripeak.thesuite = 0;
		ControlCardTripeak.thecolor = 0;
		ControlCardTripeak.placeoffset = 1;
		this.checksons = true;
		this.checkparents = false;
		ControlCardTripeak.mainbaseplace = false;
		ControlCardTripeak.placerange = 2f;
		this.positions = new Array();
		this.rotations = new Array();
		this.parents = new Array();
		this.flipables = new Array();
		this.thelasts = new Array();
		this.thebases = new Array();
		this.helpers = new Array();
		this.players = new Array();
		this.layers = new Array();
		this.leftsons = new Array();
		this.rightsons = new Array();
		this.donotsave = false;
		this.bypasslast = false;
		this.droping = false;
		ControlCardTripeak.checklenght = false;
		ControlCardTripeak.dragcount = 0;
		// Caches the bump texture so it can be put back after the highlight removes it.
		if (this.GetComponent<Renderer>().material.GetTexture("_BumpMap"))
		{
			this.temptext = (Texture2D)this.GetComponent<Renderer>().material.GetTexture("_BumpMap");
		}
	}

	public virtual void Update()
	{
		float distance = 0f;
		int selection;
		if (!GameController.animating)
		{
			// The distance is measured only while a card is held; otherwise it stays 0, and the
			// match below also requires a held card.
			if (ControlCardTripeak.thenumber != 0)
			{
				distance = (ControlCardTripeak.thecard.position - this.transform.position).magnitude;
				ControlCardTripeak.dragcount = ControlCardTripeak.thecard.GetComponentsInChildren(typeof(Rigidbody)).Length;
			}
			// Sets 3 and 5 also swap the bump map while a card is highlighted.
			selection = GUISettingss.selectionSet + 1;
			if (this.thebase)
			{
				if (this.thelast)
				{
					// Matches ranks one above or one below, with a wrap between 13 and 1: a base 7
					// accepts a 6 or an 8, and a base 1 accepts a 13. When several bases match,
					// the one whose Update runs last in the frame ends up as theplace.
					if (ControlCardTripeak.thenumber != 0 && !(distance >= ControlCardTripeak.placerange) && (ControlCardTripeak.thenumber == this.mynumber - 1 || ControlCardTripeak.thenumber == this.mynumber + 1 || (ControlCardTripeak.thenumber == 13 && this.mynumber == 1 || ControlCardTripeak.thenumber == 1 && this.mynumber == 13)))
					{
						if (selection == 3 || selection == 5)
						{
							if (this.GetComponent<Renderer>().material.GetTexture("_BumpMap"))
							{
								this.temptext = (Texture2D)this.GetComponent<Renderer>().material.GetTexture("_BumpMap");
							}
							// The bump map is removed while the card is highlighted; temptext
							// holds it for the restore below.
							this.GetComponent<Renderer>().material.SetTexture("_BumpMap", null);
						}
						this.GetComponent<Renderer>().materials[0].color = this.gris;
						this.GetComponent<Renderer>().materials[1].color = this.gris;
						ControlCardTripeak.placeable = true;
						ControlCardTripeak.theplace = this.transform;
						ControlCardTripeak.placeoffset = 0;
						ControlCardTripeak.mainbaseplace = true;
					}
					else
					{
						// Runs every frame for a non-matching base, clearing the tint and, in the
						// Game scene, restoring the bump map and the set's grey color.
						this.GetComponent<Renderer>().materials[0].color = Color.white;
						this.GetComponent<Renderer>().materials[1].color = Color.white;
						if (selection == 3 || selection == 5)
						{
							if (Application.loadedLevelName == "Game")
							{
								this.GetComponent<Renderer>().material.SetTexture("_BumpMap", this.temptext);
								if (selection == 3)
								{
									this.GetComponent<Renderer>().material.color = new Color(0.672f, 0.672f, 0.672f, 1f);
								}
								if (selection == 5)
								{
									this.GetComponent<Renderer>().material.color = new Color(0.709f, 0.709f, 0.709f, 1f);
								}
							}
						}
					}
				}
			}
			if (this.playing)
			{
				if (!this.bypasslast)
				{
					// A card with no child transforms is the top of its stack; UndoMove detaches
					// children, which is why bypasslast freezes this check.
					if (this.transform.childCount == 0)
					{
						this.thelast = true;
					}
					else
					{
						this.thelast = false;
					}
				}
			}
			if (!CreateCardsTripeak.finished)
			{
				if (Application.loadedLevelName == "Game")
				{
					if (!ControlCardTripeak.grabbing)
					{
						if (!CreateCardsTripeak.dealing)
						{
							// Every card runs this same check on the same input, so each card
							// starts its own UndoMove and the whole table reverts together.
							if (CameraControl.doubletap || Input.GetKeyDown("u") || Input.GetKeyDown("z") && (Input.GetKey("left cmd") || Input.GetKey("right cmd") || Input.GetKey("left ctrl") || Input.GetKey("right ctrl")))
							{
								this.StartCoroutine(this.UndoMove());
							}
						}
					}
				}
			}
		}
		// While idle, a playing card stacked on another card is snapped in x and z onto its parent
		// when it drifts by more than 0.002, which keeps stacks aligned after physics; y is left
		// to physics.
		if (ControlCardTripeak.thenumber == 0)
		{
			if (!GameController.animating)
			{
				if (!this.droping)
				{
					if (!CreateCardsTripeak.finished)
					{
						if (this.playing)
						{
							if (this.transform.parent)
							{
								// The check applies only under instantiated card objects, whose
								// names carry Unity's "(Clone)" suffix.
								if (this.transform.parent.name == "Card Tripeak(Clone)")
								{
									if (!this.grabbed)
									{
										if (this.transform.position.x - this.transform.parent.position.x > 0.002f || !(this.transform.position.x - this.transform.parent.position.x >= -0.002f))
										{
											Vector3 snappedX;
											snappedX = this.transform.position;
											snappedX.x = this.transform.parent.position.x;
											this.transform.position = snappedX;
										}
									}
									if (!this.grabbed)
									{
										if (this.transform.position.z - this.transform.parent.position.z > 0.002f || !(this.transform.position.z - this.transform.parent.position.z >= -0.002f))
										{
											Vector3 snappedZ;
											snappedZ = this.transform.position;
											snappedZ.z = this.transform.parent.position.z;
											this.transform.position = snappedZ;
										}
									}
								}
							}
						}
					}
				}
			}
		}
		if (this.leftson)
		{
			ControlCardTripeak leftCard;
			leftCard = this.leftson.GetComponent<ControlCardTripeak>();
			if (leftCard.thebase)
			{
				this.leftson = null;
			}
		}
		if (this.rightson)
		{
			ControlCardTripeak rightCard;
			rightCard = this.rightson.GetComponent<ControlCardTripeak>();
			if (rightCard.thebase)
			{
				this.rightson = null;
			}
		}
		if (!this.bypasslast)
		{
			if (this.thebase)
			{
				if (this.transform.parent)
				{
					if (!CreateCardsTripeak.finished)
					{
						// A base card that has settled to less than 0.025 above its parent is
						// pinned at 0.0238 above it and frozen. Example: with the parent at y 1.0,
						// a card at 1.01 moves to 1.0238 and turns kinematic, while a card at 1.03
						// keeps falling.
						if (!(this.transform.position.y - this.transform.parent.position.y >= 0.025f) && !this.GetComponent<Rigidbody>().isKinematic)
						{
							Vector3 restPosition;
							restPosition = this.transform.position;
							restPosition.y = this.transform.parent.position.y + 0.0238f;
							this.transform.position = restPosition;
							this.GetComponent<Rigidbody>().velocity = Vector3.zero;
							this.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
							this.GetComponent<Rigidbody>().useGravity = false;
							this.GetComponent<Rigidbody>().isKinematic = true;
						}
					}
				}
			}
		}
	}

	public virtual IEnumerator UndoMove()
	{
		if (this.positions.length > 0)
		{
			if (this.rotations.length > 0)
			{
				// Phase one restores position and rotation without a parent and detaches the
				// children so they stay put; each child's own coroutine restores it.
				this.transform.parent = null;
				this.transform.DetachChildren();
				this.transform.position = (Vector3)this.positions.Pop();
				this.transform.rotation = (Quaternion)this.rotations.Pop();
				this.bypasslast = true;
			}
		}
		// Coroutines started in the same frame all run phase one before any of them resumes, so no
		// card is re-parented before every card is back in place.
		yield return null;
		if (this.parents.length > 0)
		{
			if (this.flipables.length > 0)
			{
				// Phase two restores the parent, the flags, the links and the layer, then hands
				// the card back to physics. Only the parents and flipables stacks are checked, so
				// the other stacks are expected to have the same length.
				this.transform.parent = (Transform)RuntimeServices.Coerce(this.parents.Pop(), typeof(Transform));
				this.flipable = RuntimeServices.UnboxBoolean(this.flipables.Pop());
				this.thelast = RuntimeServices.UnboxBoolean(this.thelasts.Pop());
				this.thebase = RuntimeServices.UnboxBoolean(this.thebases.Pop());
				this.helper = RuntimeServices.UnboxBoolean(this.helpers.Pop());
				this.playing = RuntimeServices.UnboxBoolean(this.players.Pop());
				this.leftson = (GameObject)RuntimeServices.Coerce(this.leftsons.Pop(), typeof(GameObject));
				this.rightson = (GameObject)RuntimeServices.Coerce(this.rightsons.Pop(), typeof(GameObject));
				this.gameObject.layer = RuntimeServices.UnboxInt32(this.layers.Pop());
				this.GetComponent<Rigidbody>().isKinematic = false;
				this.GetComponent<Rigidbody>().useGravity = true;
				this.GetComponent<Rigidbody>().velocity = Vector3.zero;
				this.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
				this.bypasslast = false;
			}
		}
	}

	/// <summary>
	/// Discards the newest snapshot without applying it; a cancelled drop uses this to undo the
	/// push made in OnMouseDown.
	/// </summary>
	public virtual void PopAllPiles()
	{
		this.positions.Pop();
		this.rotations.Pop();
		this.parents.Pop();
		this.flipables.Pop();
		this.thelasts.Pop();
		this.thebases.Pop();
		this.helpers.Pop();
		this.players.Pop();
		this.layers.Pop();
		this.leftsons.Pop();
		this.rightsons.Pop();
	}

	public virtual void OnMouseDown()
	{
		if (!GameController.animating)
		{
			// Only cards whose mycolor is 1 or 2 react to the pointer.
			if (this.mycolor < 3)
			{
				if (this.mycolor > 0)
				{
					if (this.thelast)
					{
						if (this.playing)
						{
							if (!this.grabbed)
							{
								int cardIndex;
								// Before a move, all 52 cards record their state, and false goes
								// onto MovesArray; a stock click pushes true instead.
								for (cardIndex = 0; cardIndex < 52; cardIndex++)
								{
									CreateCardsTripeak.CardsArray[cardIndex].card.SendMessage("SavePosition");
								}
								CreateCardsTripeak.saveGame = true;
								CreateCardsTripeak.MovesArray.Push(false);
								ControlCardTripeak.lastclicked = this.transform;
							}
						}
					}
					// Grabbing needs a face-up, top, playing card. The card and its children stay
					// non-kinematic but without gravity and at rest, so the drag can move them
					// through the transform.
					if (this.thelast)
					{
						if (!this.flipable)
						{
							if (this.playing)
							{
								if (!this.grabbed)
								{
									ControlCardTripeak.placeable = false;
									this.originalyposition = this.transform.position;
									this.originalrotation = this.transform.rotation;
									Component[] bodies;
									bodies = this.GetComponentsInChildren(typeof(Rigidbody));
									int bodyIndex;
									bodyIndex = 0;
									int bodyCount;
									bodyCount = bodies.Length;
									for (; bodyIndex < bodyCount; bodyIndex++)
									{
										Rigidbody body;
										body = (Rigidbody)bodies[bodyIndex];
										body.isKinematic = false;
										body.useGravity = false;
										body.velocity = Vector3.zero;
										body.angularVelocity = Vector3.zero;
									}
									Vector3 liftedPosition;
									liftedPosition = this.transform.position;
									liftedPosition.y = 1f;
									this.transform.position = liftedPosition;
									if (this.gameObject.layer == 9)
									{
										this.gameObject.layer = 10;
									}
									this.screenSpace = Camera.main.WorldToScreenPoint(this.transform.position);
									float depth;
									// Moves the drag plane in depth as the pointer moves
									// vertically, scaled by cos/sin of the camera pitch (degrees
									// times Mathf.Deg2Rad gives radians), so the card tracks the
									// pointer on a tilted board. Example: at 45 degrees the ratio
									// is 1, so 100 pixels up adds 3 units of depth.
									depth = this.screenSpace.z + (Input.mousePosition.y - this.screenSpace.y) * 0.03f * Mathf.Cos(CameraControl.y * Mathf.Deg2Rad) / Mathf.Sin(CameraControl.y * Mathf.Deg2Rad);
									this.offset = this.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, depth));
									// Publishing the held card starts the matching in every card's
									// Update.
									ControlCardTripeak.thenumber = this.mynumber;
									ControlCardTripeak.thesuite = this.mysuite;
									ControlCardTripeak.thecolor = this.mycolor;
									ControlCardTripeak.thecard = this.transform;
									this.grabbed = true;
									ControlCardTripeak.grabbing = true;
								}
							}
						}
					}
				}
			}
		}
		// A press before clickTime + 0.5 s counts as a double click and widens placerange to 200.
		// Example: with a release at 3.0 s and a press at 3.3 s, 3.3 < 3.5, so the press is a
		// double click. A third quick press resets the flag.
		if (!(Time.time >= this.clickTime + this.doubleclickTime) && !this.doubleclicked)
		{
			this.doubleclicked = true;
			ControlCardTripeak.placerange = 200f;
		}
		else
		{
			this.doubleclicked = false;
		}
	}

	public virtual void OnMouseDrag()
	{
		if (this.grabbed && !GameController.animating)
		{
			float depth;
			// Uses the same depth formula as OnMouseDown, so the stored offset stays consistent
			// during the drag.
			depth = this.screenSpace.z + (Input.mousePosition.y - this.screenSpace.y) * 0.03f * Mathf.Cos(CameraControl.y * Mathf.Deg2Rad) / Mathf.Sin(CameraControl.y * Mathf.Deg2Rad);
			Vector3 mousePoint;
			mousePoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, depth);
			Vector3 target;
			target = Camera.main.ScreenToWorldPoint(mousePoint) + this.offset;
			Vector3 newPosition;
			newPosition = this.transform.position;
			// The card is held at y 1.2 while only x and z follow the pointer.
			newPosition.y = 1.2f;
			this.transform.position = newPosition;
			newPosition = this.transform.position;
			newPosition.x = target.x;
			this.transform.position = newPosition;
			newPosition = this.transform.position;
			newPosition.z = target.z;
			this.transform.position = newPosition;
		}
	}

	public virtual IEnumerator OnMouseUp()
	{
		// The release time is the reference for the next double-click test.
		this.clickTime = Time.time;
		if (this.doubleclicked)
		{
			this.doubleclicked = false;
		}
		if (!GameController.animating && this.mycolor < 3 && this.mycolor > 0)
		{
			if (this.grabbed)
			{
				if (ControlCardTripeak.placeable)
				{
					this.transform.parent = ControlCardTripeak.theplace;
					this.gameObject.layer = 9;
					// The target is 1 unit above the place and placeoffset back in z; a base sets
					// the offset to 0, so the card lands directly on it.
					Vector3 destpos = ControlCardTripeak.theplace.position;
					destpos.z = destpos.z - ControlCardTripeak.placeoffset;
					destpos.y = destpos.y + 1f;
					this.StartCoroutine(this.MoveCard(destpos));
					if (ControlCardTripeak.mainbaseplace)
					{
						this.thebase = true;
						this.GetComponent<Rigidbody>().freezeRotation = true;
						ControlCardTripeak.mainbaseplace = false;
					}
					else
					{
						this.thebase = false;
					}
					this.checkparents = true;
					this.helper = false;
				}
				else
				{
					// A cancelled drop tweens back to 0.2 above the start when the card moved more
					// than 2.5 units, and teleports otherwise. Example: a card dragged 3 units
					// away animates back.
					if (!((this.originalyposition - this.transform.position).magnitude <= 2.5f))
					{
						this.StartCoroutine(this.MoveCard(this.originalyposition + new Vector3(0, 0.2f, 0)));
					}
					else
					{
						this.transform.position = this.originalyposition;
					}
					// Cancelling also drops the snapshot from every card and the MovesArray entry
					// pushed in OnMouseDown.
					int cardIndex;
					cardIndex = 0;
					for (; cardIndex < 52; cardIndex++)
					{
						CreateCardsTripeak.CardsArray[cardIndex].card.SendMessage("PopAllPiles");
					}
					CreateCardsTripeak.MovesArray.Pop();
				}
				Vector3 droppedPosition;
				droppedPosition = this.transform.position;
				droppedPosition.y = 1f;
				this.transform.position = droppedPosition;
				ControlCardTripeak.placerange = 2f;
				ControlCardTripeak.placeable = false;
				this.transform.rotation = this.originalrotation;
				// Physics comes back for the card and its children only after any tween ends, so
				// gravity does not act during MoveCard's interpolation.
				while (GameController.animating)
				{
					yield return null;
				}
				Component[] rigbodies;
				rigbodies = this.GetComponentsInChildren(typeof(Rigidbody));
				int bodyIndex;
				bodyIndex = 0;
				int bodyCount;
				bodyCount = rigbodies.Length;
				for (; bodyIndex < bodyCount; bodyIndex++)
				{
					Rigidbody rigbody;
					rigbody = (Rigidbody)rigbodies[bodyIndex];
					rigbody.isKinematic = false;
					rigbody.useGravity = true;
					rigbody.velocity = Vector3.zero;
					rigbody.angularVelocity = Vector3.zero;
				}
				this.droping = true;
				this.grabbed = false;
				ControlCardTripeak.grabbing = false;
				this.StartCoroutine(this.DelayedCheck());
			}
			else
			{
				// A plain click with no drag flips a face-down top card once both linked sons are
				// cleared.
				if (this.flipable)
				{
					if (this.thelast)
					{
						if (!this.leftson)
						{
							if (!this.rightson)
							{
								Vector3 flipPosition;
								flipPosition = this.transform.position;
								flipPosition.y = 1f;
								this.transform.position = flipPosition;
								this.StartCoroutine(this.FlipCard());
								this.flipable = false;
							}
						}
					}
				}
				// A click on a card not in play requests a deal, with every card saved first so
				// the deal can be undone.
				if (!this.playing)
				{
					if (this.thebase && this.mycolor == 4 || !this.thebase)
					{
						CreateCardsTripeak.deal1 = true;
						int cardIndex;
						cardIndex = 0;
						for (; cardIndex < 52; cardIndex++)
						{
							CreateCardsTripeak.CardsArray[cardIndex].card.SendMessage("SavePosition");
						}
						CreateCardsTripeak.saveGame = true;
						CreateCardsTripeak.MovesArray.Push(true);
						ControlCardTripeak.lastclicked = this.transform;
					}
				}
			}
			// Clearing the held rank stops the matching in every card's Update.
			ControlCardTripeak.thenumber = 0;
			ControlCardTripeak.thesuite = 0;
			ControlCardTripeak.thecolor = 0;
		}
	}

	public virtual IEnumerator FlipCard()
	{
		float initTime;
		initTime = Time.time;
		Quaternion initrotation;
		initrotation = this.transform.rotation;
		GameController.animating = true;
		this.GetComponent<Rigidbody>().isKinematic = true;
		this.GetComponent<AudioSource>().clip = this.flip;
		this.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.75f, 1.5f);
		this.GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
		this.GetComponent<AudioSource>().Play();
		float timeAnim;
		timeAnim = CameraControl.timeAnim;
		// Each frame the rotation is recomputed from the start rotation, so errors do not
		// accumulate. Example: with timeAnim 0.5, at 0.25 s the card is turned -90 degrees; the
		// last step then sets exactly -180.
		while (Time.time < initTime + timeAnim)
		{
			yield return null;
			float timeLapse;
			timeLapse = Time.time - initTime;
			this.transform.rotation = initrotation;
			this.transform.Rotate(Vector3.up, -180 * timeLapse / timeAnim);
		}
		this.transform.rotation = initrotation;
		this.transform.Rotate(Vector3.up, -180f);
		this.droping = true;
		this.GetComponent<Rigidbody>().isKinematic = false;
		this.GetComponent<Rigidbody>().WakeUp();
		GameController.animating = false;
	}

	public virtual IEnumerator MoveCard(Vector3 destino)
	{
		float initTime;
		initTime = Time.time;
		Vector3 origen;
		origen = this.transform.position;
		GameController.animating = true;
		this.GetComponent<Rigidbody>().isKinematic = true;
		this.GetComponent<AudioSource>().clip = this.fly;
		this.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.75f, 1.5f);
		this.GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
		// The fly sound plays only for moves longer than 4 units.
		if (!((this.transform.position - destino).magnitude <= 4))
		{
			this.GetComponent<AudioSource>().Play();
		}
		float timeAnim;
		timeAnim = CameraControl.timeAnim;
		while (Time.time < initTime + timeAnim)
		{
			yield return null;
			// Progress is elapsed time over timeAnim; the line after the loop places the card
			// exactly on the destination, because the last frame can stop short.
			this.transform.position = Vector3.Lerp(origen, destino, (Time.time - initTime) / timeAnim);
		}
		this.transform.position = destino;
		this.droping = true;
		this.GetComponent<Rigidbody>().isKinematic = false;
		this.GetComponent<Rigidbody>().velocity = Vector3.zero;
		this.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		this.GetComponent<Rigidbody>().WakeUp();
		GameController.animating = false;
	}

	public virtual IEnumerator DelayedCheck()
	{
		ControlCardTripeak.checklenght = true;
		// Counts the move, requests a game check after one second and keeps checklenght set for
		// three seconds in total.
		CreateCardsTripeak.movescounter++;
		yield return new WaitForSeconds(1f);
		CreateCardsTripeak.checkgame = true;
		yield return new WaitForSeconds(2f);
		ControlCardTripeak.checklenght = false;
	}

	public virtual void OnCollisionEnter()
	{
		if (this.droping)
		{
			// Plays one sound per drop, because droping is cleared right after; drops needs an
			// entry for every selectionSet value.
			this.GetComponent<AudioSource>().clip = this.drops[GUISettingss.selectionSet];
			this.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.75f, 1.5f);
			this.GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
			this.GetComponent<AudioSource>().Play();
			this.droping = false;
		}
	}

	/// <summary>
	/// These setters take object so they can be called through SendMessage with a boxed value.
	/// </summary>
	public virtual void ApplyNumber(object tnumber)
	{
		this.mynumber = RuntimeServices.UnboxInt32(tnumber);
	}

	public virtual void ApplySuite(object tsuite)
	{
		this.mysuite = RuntimeServices.UnboxInt32(tsuite);
	}

	public virtual void ApplyColor(object tcolor)
	{
		this.mycolor = RuntimeServices.UnboxInt32(tcolor);
	}

	public virtual void MakeLast(object tlast)
	{
		this.thelast = RuntimeServices.UnboxBoolean(tlast);
	}

	public virtual void MakeFlipable(object tflip)
	{
		this.flipable = RuntimeServices.UnboxBoolean(tflip);
	}

	public virtual void MakeBase(object tbase)
	{
		this.thebase = RuntimeServices.UnboxBoolean(tbase);
	}

	public virtual void MakePlaying(object tplay)
	{
		this.playing = RuntimeServices.UnboxBoolean(tplay);
	}

	public virtual void MakeHelper(object thelp)
	{
		this.helper = RuntimeServices.UnboxBoolean(thelp);
	}

	public virtual void AssignLeft(object tleft)
	{
		this.leftson = (GameObject)RuntimeServices.Coerce(tleft, typeof(GameObject));
	}

	public virtual void AssignRight(object tright)
	{
		this.rightson = (GameObject)RuntimeServices.Coerce(tright, typeof(GameObject));
	}

	/// <summary>
	/// Pushes one entry onto each of the 11 stacks; UndoMove and PopAllPiles pop the same stacks.
	/// </summary>
	public virtual void SavePosition()
	{
		if (!this.donotsave)
		{
			this.donotsave = true;
			this.positions.Push(this.transform.position);
			this.rotations.Push(this.transform.rotation);
			this.parents.Push(this.transform.parent);
			this.flipables.Push(this.flipable);
			this.thelasts.Push(this.thelast);
			this.thebases.Push(this.thebase);
			this.helpers.Push(this.helper);
			this.players.Push(this.playing);
			this.leftsons.Push(this.leftson);
			this.rightsons.Push(this.rightson);
			this.layers.Push(this.gameObject.layer);
			this.donotsave = false;
		}
	}

	/// <summary>
	/// Simulates a double-click drag. The press grabs the card, placerange 200 lets any matching
	/// base qualify, and one frame passes so other cards' Update can claim theplace before the
	/// release. This happens only when no card is held.
	/// </summary>
	public virtual IEnumerator TryAutoPlay()
	{
		if (ControlCardTripeak.thenumber == 0)
		{
			this.OnMouseDown();
			this.doubleclicked = true;
			ControlCardTripeak.placerange = 200f;
			yield return null;
			this.StartCoroutine(this.OnMouseUp());
		}
	}
}
