/*
 * Orbits the camera around a target with static yaw x, pitch y and a distance. Start reads the
 * starting angles from the transform and picks a distance per selectionLevel. LateUpdate changes
 * these from mouse, keys and scroll when the camera is unlocked, and on mobile from one-finger
 * drag and two-finger pinch unless a card is being grabbed. It repositions the camera only when a
 * value changed, keeping distance between 15 and 30. AnimateCenter eases the view back to yaw 0,
 * pitch 90 and the mode's distance.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CameraControl : MonoBehaviour {
	/// <summary>
	/// The orbit centre; Start and LateUpdate read its position, so it must be assigned.
	/// </summary>
	public Transform target;
	/// <summary>
	/// Pitch limits in degrees for mouse and keys; touch dragging uses 45 to 90 instead.
	/// </summary>
	[System.NonSerialized]
	public static int miny = 40;
	[System.NonSerialized]
	public static int maxy = 90;
	public float distance;
	
	[System.NonSerialized]
	public static float x = 0.0f;
	[System.NonSerialized]
	public static float y = 0.0f;
	float prevx;
	float prevy;
	float prevd;
	float prevdistance;
	bool cardgrabbed;
	[System.NonSerialized]
	public static bool doubletap;
	public Light sceneLight;
	
	[System.NonSerialized]
	public static float timeAnim = 0.25f;
	
	public void Start () {
		if (GUISettingss.fasterRender)
			sceneLight.shadows = UnityEngine.LightShadows.None;
		doubletap = false;
		
		// The yaw comes from the Euler y angle and the pitch from the x angle.
		Vector3 angles = this.transform.eulerAngles;
		x = angles.y;
		y = angles.x;
		
		// Modes 2 and 5 start farther out; AnimateCenter returns to the same values.
		distance = 20;
		if (GUISettingss.selectionLevel == 2) distance = 24;
		if (GUISettingss.selectionLevel == 5) distance = 23;
		
		Quaternion rotation = Quaternion.Euler(y, x, 0);
		// Pushes a point distance units back along -z, turns it by the rotation and offsets it by
		// the target. At pitch 90 the camera sits straight above the target, looking down.
		Vector3 position = rotation * new Vector3(0.0f, 0.0f, -distance) + target.position;
		
		transform.rotation = rotation;
		transform.position = position;
		// Lets the first LateUpdate see distance as unchanged.
		prevd = distance;
	}
	
	public void LateUpdate () {
		if (!GUISettingss.camlocked) {
            // Holding the right mouse button or space orbits by mouse movement.
            if (Input.GetMouseButton(1) || Input.GetKey("space")) {
	            x -= Input.GetAxis("Mouse X") * 1;
	            y += Input.GetAxis("Mouse Y") * 1;
				y = ClampAngle(y, miny, maxy);
			}
			if (Input.GetKey("up")) {
	            y += 20 * Time.deltaTime;
				y = ClampAngle(y, miny, maxy);
			}
			if (Input.GetKey("down")) {
	            y -= 20 * Time.deltaTime;
				y = ClampAngle(y, miny, maxy);
			}
			if (Input.GetKey("left")) {
	            x += 20 * Time.deltaTime;
				y = ClampAngle(y, miny, maxy);
			}
			if (Input.GetKey("right")) {
	            x -= 20 * Time.deltaTime;
				y = ClampAngle(y, miny, maxy);
			}
			if (Input.GetKey("a")) {
	            distance += 20 * Time.deltaTime;
			}
			// Z is ignored while Cmd is held, so Cmd+Z does not zoom.
			if (Input.GetKey("z") && !Input.GetKey("left cmd") && !Input.GetKey("right cmd")) {
	            distance -= 20 * Time.deltaTime;
			}
			
			// Stopping first leaves a single centring animation running.
			if (Input.GetKey("c")) { StopAllCoroutines(); StartCoroutine(AnimateCenter()); }
			
			// The step scales with the current distance: axis 1, deltaTime 0.02 and distance 20
			// move 0.4 closer.
			distance += -(Input.GetAxis("Mouse ScrollWheel") * Time.deltaTime) * Mathf.Abs(distance);
		}
		if (PlayIntroSound.mobile) {
			cardgrabbed = false;
			// Only the controller of the active mode counts, so a grabbed card there blocks touch
			// orbit and pinch.
			if (GUISettingss.selectionLevel == 0 && ControlCardKlondike.grabbing)  cardgrabbed = true;
			if (GUISettingss.selectionLevel == 1 && ControlCardFreecell.grabbing)  cardgrabbed = true;
			if (GUISettingss.selectionLevel == 2 && ControlCardSpider.grabbing)  cardgrabbed = true;
			if (GUISettingss.selectionLevel == 3 && ControlCardCruel.grabbing)  cardgrabbed = true;
			if (GUISettingss.selectionLevel == 4 && ControlCardCanfield.grabbing)  cardgrabbed = true;
			if (GUISettingss.selectionLevel == 5 && ControlCardTripeak.grabbing)  cardgrabbed = true;
			
			// Lifting every finger resets the pinch, so the next pinch starts from its own
			// spacing.
			if (Input.touchCount == 0) prevdistance = 0;
			else {
				if (!cardgrabbed && !GUISettingss.camlocked && Input.touchCount == 1) {
					if (Input.GetTouch(0).phase == UnityEngine.TouchPhase.Moved) {
						Vector2 deltaPosition = Input.GetTouch(0).deltaPosition;
						x+=deltaPosition.x;
						y-=deltaPosition.y;
						y = ClampAngle(y, 45, 90);
					}
				}
				if (!cardgrabbed && Input.touchCount == 2) {
					if (Input.GetTouch(0).phase == UnityEngine.TouchPhase.Moved
					|| Input.GetTouch(1).phase == UnityEngine.TouchPhase.Moved) {
				        // Store both touches.
				        Vector2 touchZero = Input.GetTouch(0).position;
				        Vector2 touchOne = Input.GetTouch(1).position;
						float dis = (touchZero - touchOne).magnitude;
						float length;
						// The first moved frame only records the finger spacing; later frames zoom
						// by its change, so spreading 40 px brings the camera 2 units closer.
						if (prevdistance == 0) length = 0;
						else {
					        length = dis-prevdistance;
				            distance -= length*0.05f;
				        }
				        
						prevdistance = dis;
					}
				}
			}
			
			// Cleared every frame; true only on the frame the first touch ends as a second tap.
			doubletap = false;
			if (!cardgrabbed && Input.touchCount > 0)
			if (Input.GetTouch(0).tapCount == 2)
			if (Input.GetTouch(0).phase == UnityEngine.TouchPhase.Ended
			|| Input.GetTouch(0).phase == UnityEngine.TouchPhase.Canceled)
				doubletap = true;
		}

		// Clamping happens only here, before the camera moves.
		if (!distance.Equals(prevd) || x != prevx || y != prevy) {
			if (distance > 30) distance = 30;
			if (distance < 15) distance = 15;
			Quaternion rotation = Quaternion.Euler(y, x, 0);
			Vector3 position = rotation * new Vector3(0.0f, 0.0f, -distance) + target.position;
			
			transform.rotation = rotation;
			transform.position = position;
		}
		// Saved after the move, so the next frame compares against this frame's values.
		prevx = x;
		prevy = y;
		prevd = distance;
	}
	
	/// <summary>
	/// Each frame closes a deltaTime share of the gap, an easing slowdown. It ends when all three
	/// are within 0.1 of the goal or any key is pressed.
	/// </summary>
	public IEnumerator AnimateCenter () {
		int tempdistance = 20;
		if (GUISettingss.selectionLevel == 2) tempdistance = 24;
		if (GUISettingss.selectionLevel == 5) tempdistance = 23;
		do {
			x = Mathf.Lerp(x, 0, Time.deltaTime*1);
			y = Mathf.Lerp(y, 90, Time.deltaTime*1);
			distance = Mathf.Lerp(distance, tempdistance, Time.deltaTime*1);
			if (Input.anyKeyDown) break;
			if (Mathf.Abs(x-0) < 0.1f
			&&  Mathf.Abs(y-90) < 0.1f
			&&  Mathf.Abs(distance-tempdistance) < 0.1f) break;
			yield return null;
		} while(true);
	}
	
	/// <summary>
	/// Wraps the angle once by 360 if it lies past ±360, then clamps it: 400 becomes 40, and -30
	/// rises to min.
	/// </summary>
	public static float ClampAngle (float angle, float min, float max) {
		if (angle < -360) angle += 360;
		if (angle > 360) angle -= 360;
		return Mathf.Clamp (angle, min, max);
	}
}
