/*
 * Draws the settings screen with Unity's immediate-mode GUI and keeps the chosen options in public
 * static fields, so other scripts can read and set them without a reference to this component.
 * Start detects a mobile platform and records the current language. OnGUI then redraws every
 * frame, writes each control's result straight back into the statics, and raises startNewGame when
 * the game or the Spider mode changes. Picking a different language flag starts a LanguageManager
 * load coroutine. OnDestroy writes the options to PlayerPrefs and flushes them.
 */
using System;

[System.Serializable]
public class GUISettingss : UnityEngine.MonoBehaviour
{
	
[System.NonSerialized]
public static  int selectionLevel;

[System.NonSerialized]
public static  int selectionSet;

[System.NonSerialized]
public static  bool fasterRender;

[System.NonSerialized]
public static  bool camlocked;

[System.NonSerialized]
public static  bool autoplay;

[System.NonSerialized]
public static  bool doublesuit;

[System.NonSerialized]
public static  bool expertmode;

[System.NonSerialized]
public static  bool singlecard;

/// <summary>
/// The field initializer copies the static selectionLevel when the component is created, so the
/// first OnGUI frame raises startNewGame only if the level changed after that point.
/// </summary>
private  int prevgame = selectionLevel;

public UnityEngine.GUISkin skintop;

public UnityEngine.GUISkin skinmiddle;

public UnityEngine.GUISkin skinbottom;

public UnityEngine.GUISkin skinrest;

public UnityEngine.RenderTexture rendTexture;

/// <summary>
/// Layout width and height are recomputed in every OnGUI call; they hold either real screen pixels
/// or a virtual canvas widthLimit wide.
/// </summary>
private  int maxwidth;

private  int maxheight;

[System.NonSerialized]
public static  float volumeFX = 1.0F;

[System.NonSerialized]
public static  float volumeBG = 0.5F;

[System.NonSerialized]
public static  bool showTable = true;

/// <summary>
/// An index into this array is a selectionLevel value, and each name is also a
/// LanguageManager.GetText key; the grids in OnGUI expect exactly six entries, split 1, 4 and 1.
/// </summary>
[System.NonSerialized]
public static  string[] GameLevel = new string[] {
	"Klondike",
	"Freecell",
	"Spider",
	"Cruel",
	"Canfield",
	"Tripeak"};

[System.NonSerialized]
public static  bool startNewGame = true;

/// <summary>
/// Screens narrower than this, and all mobile screens, get a scaled GUI so the layout behaves as if
/// the screen were this many pixels wide.
/// </summary>
[System.NonSerialized]
public static  int widthLimit = 1280;

[System.NonSerialized]
public static  int defaultLanguage;

[System.NonSerialized]
public static  string langsVersions;

[System.NonSerialized]
public static  string username = string.Empty;

public UnityEngine.GUISkin[] skinFlags;

private  int prevLang;

private  bool isMobile;

[System.NonSerialized]
public static  bool gamePad;

[System.NonSerialized]
public static  string savedGame;

public void Start (){
	// Android and iPhone always use the scaled layout in OnGUI, whatever their width.
	if(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android || UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer){
		isMobile = true;
	}
	// Seeding prevLang here stops OnGUI from reloading the language on its first frame.
	prevLang = defaultLanguage;
}

public void OnDestroy (){
	// Leaving the screen, or quitting, keeps its values; PlayIntroSound reads them at the next start.
	UnityEngine.PlayerPrefs.SetFloat("VolumeFX", volumeFX);
	UnityEngine.PlayerPrefs.SetFloat("VolumeBG", volumeBG);
	// Booleans are stored as 1 or 0 because PlayerPrefs has no bool type.
	UnityEngine.PlayerPrefs.SetInt("FasterRender", fasterRender ? 1 : 0);
	UnityEngine.PlayerPrefs.SetInt("Level", selectionLevel);
	UnityEngine.PlayerPrefs.SetInt("TileSet", selectionSet);
	UnityEngine.PlayerPrefs.SetInt("ShowTable", showTable ? 1 : 0);
	UnityEngine.PlayerPrefs.SetInt("CamLocked", camlocked ? 1 : 0);
	UnityEngine.PlayerPrefs.SetInt("AutoPlay", autoplay ? 1 : 0);
	UnityEngine.PlayerPrefs.SetInt("TwoSuits", doublesuit ? 1 : 0);
	UnityEngine.PlayerPrefs.SetInt("ExpertMode", expertmode ? 1 : 0);
	UnityEngine.PlayerPrefs.SetInt("SingleCard", singlecard ? 1 : 0);
	UnityEngine.PlayerPrefs.SetInt("Language", defaultLanguage);
	// Save writes the prefs to disk now instead of waiting for a normal quit.
	UnityEngine.PlayerPrefs.Save();
}

public void OnGUI (){
	// Shifts every control above the language flags 20 units up.
	float coorde = - 20;
	maxwidth = UnityEngine.Screen.width;
	maxheight = UnityEngine.Screen.height;
	if(UnityEngine.Screen.width < widthLimit || isMobile){
	// The matrix scales x and y by width/widthLimit. For a 960x540 screen the factor is 0.75,
	// maxwidth becomes 1280 and maxheight is 1280*540/960 = 720 (integer division), so the fixed
	// offsets below fit that virtual canvas.
	UnityEngine.GUI.matrix = UnityEngine.Matrix4x4.TRS (UnityEngine.Vector3.zero, UnityEngine.Quaternion.AngleAxis (0, new UnityEngine.Vector3 (0, 1, 0)), new UnityEngine.Vector3 (1f*UnityEngine.Screen.width/widthLimit, 1f*UnityEngine.Screen.width/widthLimit, 1));
		maxwidth = widthLimit;
		maxheight = widthLimit * UnityEngine.Screen.height / UnityEngine.Screen.width;
	}
	// Shows rendTexture as a 400x400 preview behind the controls, stretched to fill its rect.
	UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (maxwidth * 0.5f - 300, maxheight * 0.5f - 150 + coorde, 400, 400), rendTexture, UnityEngine.ScaleMode.StretchToFill, false, 0);
	
	UnityEngine.GUI.skin = skinrest;
	if (UnityEngine.GUI.Button (new UnityEngine.Rect (maxwidth * 0.5f - 240, maxheight * 0.5f - 140 + coorde, 150, 60), LanguageManager.GetText("Cards & Table"))) {
		// Cycles through six sets: a click at 5 goes to 6 and wraps to 0.
		selectionSet++;
		if(selectionSet > 5){selectionSet = 0;}
	}
	UnityEngine.GUI.skin = skinrest;
	UnityEngine.GUI.Label (new UnityEngine.Rect (maxwidth * 0.5f - 500, maxheight * 0.5f - 180 + coorde, 300, 40), LanguageManager.GetText("Game") );
	UnityEngine.GUI.skin = skintop;
	// The game choice is split across three grids so the top, middle and bottom buttons can use
	// different skins; all three share selectionLevel.
	selectionLevel = UnityEngine.GUI.SelectionGrid (new UnityEngine.Rect (maxwidth * 0.5f - 500, maxheight * 0.5f - 140 + coorde, 150, 60), selectionLevel, new string[] { LanguageManager.GetText(GameLevel[0])}, 1);
	UnityEngine.GUI.skin = skinmiddle;
	// Each grid gets selectionLevel minus its first index. A SelectionGrid returns the index it
	// was given unless one of its own buttons is clicked, so adding the offset back passes other
	// values through unchanged. With selectionLevel 3, the first grid returns 3, this one gets 2
	// and gives 3, and the last gets -2 and gives 3. Clicking Tripeak makes the last grid return 0
	// + 5 = 5.
	selectionLevel = 1 + UnityEngine.GUI.SelectionGrid (new UnityEngine.Rect (maxwidth * 0.5f - 500, maxheight * 0.5f - 80 + coorde, 150, 240), selectionLevel - 1, new string[] { LanguageManager.GetText(GameLevel[1]), LanguageManager.GetText(GameLevel[2]), LanguageManager.GetText(GameLevel[3]), LanguageManager.GetText(GameLevel[4])}, 1);
	UnityEngine.GUI.skin = skinbottom;
	selectionLevel = 5 + UnityEngine.GUI.SelectionGrid (new UnityEngine.Rect (maxwidth * 0.5f - 500, maxheight * 0.5f + 160 + coorde, 150, 60), selectionLevel - 5, new string[] { LanguageManager.GetText(GameLevel[5])}, 1);
	UnityEngine.GUI.skin = skinrest;
	UnityEngine.GUI.Label (new UnityEngine.Rect (maxwidth * 0.5f + 40, maxheight * 0.5f - 180 + coorde, 300, 40), LanguageManager.GetText("Sounds Volume") );
	// Both volume sliders keep their values in the range 0 to 1.
	volumeFX = UnityEngine.GUI.HorizontalSlider(new UnityEngine.Rect (maxwidth * 0.5f + 40, maxheight * 0.5f - 140 + coorde, 200, 40), volumeFX, 0, 1);
	UnityEngine.GUI.Label (new UnityEngine.Rect (maxwidth * 0.5f + 40, maxheight * 0.5f - 90 + coorde, 300, 40), LanguageManager.GetText("Music Volume") );
	volumeBG = UnityEngine.GUI.HorizontalSlider(new UnityEngine.Rect (maxwidth * 0.5f + 40, maxheight * 0.5f - 50 + coorde, 200, 40), volumeBG, 0, 1);
	UnityEngine.GUI.skin = skinrest;
	fasterRender = UnityEngine.GUI.Toggle (new UnityEngine.Rect (maxwidth * 0.5f + 320, maxheight * 0.5f -160 + coorde, 340, 60), fasterRender, LanguageManager.GetText("Faster Render"));
	camlocked = UnityEngine.GUI.Toggle (new UnityEngine.Rect (maxwidth * 0.5f + 320, maxheight * 0.5f - 80 + coorde, 340, 60), camlocked, LanguageManager.GetText("Lock Camera"));
	autoplay = UnityEngine.GUI.Toggle (new UnityEngine.Rect (maxwidth * 0.5f + 320, maxheight * 0.5f - 0 + coorde, 340, 60), autoplay, LanguageManager.GetText("Auto Play"));
	showTable = UnityEngine.GUI.Toggle (new UnityEngine.Rect (maxwidth * 0.5f + 320, maxheight * 0.5f + 80 + coorde, 340, 60), showTable, LanguageManager.GetText("Show Table"));
	// Single Card appears only for indices 0 and 4 of GameLevel; the value stays stored while the
	// toggle is hidden.
	if(selectionLevel == 0 || selectionLevel == 4){
		singlecard = UnityEngine.GUI.Toggle (new UnityEngine.Rect (maxwidth * 0.5f + 320, maxheight * 0.5f +160 + coorde, 240, 60), singlecard, LanguageManager.GetText("Single Card"));
	}
	if(selectionLevel == 2){
		// Packs the two Spider options into one number from 0 to 3, so one comparison after the
		// toggles spots a change in either.
		int prevMode = System.Convert.ToInt32(doublesuit)+System.Convert.ToInt32(expertmode) * 2;
		doublesuit = UnityEngine.GUI.Toggle (new UnityEngine.Rect (maxwidth * 0.5f + 320, maxheight * 0.5f +160 + coorde, 340, 60), doublesuit, LanguageManager.GetText("Two Suits"));
		// While Two Suits is on, the Expert Mode toggle is drawn disabled and cannot change;
		// GUI.enabled is turned back on afterwards so later controls stay active.
		if(doublesuit) UnityEngine.GUI.enabled = false;
		expertmode = UnityEngine.GUI.Toggle (new UnityEngine.Rect (maxwidth * 0.5f + 320, maxheight * 0.5f +240 + coorde, 340, 60), expertmode, LanguageManager.GetText("Expert Mode"));
		if((System.Convert.ToInt32(doublesuit)+System.Convert.ToInt32(expertmode) * 2) != prevMode){startNewGame = true;}
		if(doublesuit) UnityEngine.GUI.enabled = true;
	}
	// A game change from any of the three grids asks for a new deal; prevgame then tracks this
	// frame's pick.
	if(selectionLevel != prevgame){startNewGame = true;}
	prevgame = selectionLevel;
	UnityEngine.GUI.skin = skinrest;
	// The download button shows only when PlayIntroSound's two version fields differ,
	// GUIAbout.unibill is false and PlayIntroSound.mobile is false. The braces closing on the last
	// download line end this block, so the flag row below is drawn every frame.
	if(PlayIntroSound.publmayorversion != PlayIntroSound.mayorversion && GUIAbout.unibill == false){
	if(PlayIntroSound.mobile == false){
		if (UnityEngine.GUI.Button (new UnityEngine.Rect (maxwidth * 0.5f - 130, maxheight - 140 + coorde, 260, 60), LanguageManager.GetText("Download New Version"))) {
		// macOS and Windows open the archive in the browser through OpenURL, while Linux runs
		// xdg-open through Boo's shell helper; on other platforms the click does nothing.
		if(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.OSXPlayer){
		UnityEngine.Application.OpenURL("http://www.cardgames.example/Solitaire/downloads/MacOSX/Solitaire.zip");}
		if(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsPlayer){
		UnityEngine.Application.OpenURL("http://www.cardgames.example/Solitaire/downloads/Windows/Solitaire.zip");}
		if(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.LinuxPlayer){
		Boo.Lang.Builtins.shell("xdg-open", "http://www.cardgames.example/Solitaire/downloads/Linux/Solitaire.zip");}}}}
		// The flags use the same offset trick as the game grids, with one blank one-button grid
		// per language from 0 to 11, each with its own skin, so skinFlags needs at least twelve
		// entries. The row sits at the bottom of the screen without the coorde shift.
		UnityEngine.GUI.skin = skinFlags[0];
		defaultLanguage = UnityEngine.GUI.SelectionGrid (new UnityEngine.Rect (maxwidth * 0.5f - 360, maxheight - 60, 60, 60), defaultLanguage, new string[] { string.Empty }, 1);
		UnityEngine.GUI.skin = skinFlags[1];
		defaultLanguage = 1 + UnityEngine.GUI.SelectionGrid (new UnityEngine.Rect (maxwidth * 0.5f - 300, maxheight - 60, 60, 60), defaultLanguage - 1, new string[] { string.Empty }, 1);
		UnityEngine.GUI.skin = skinFlags[2];
		defaultLanguage = 2 + UnityEngine.GUI.SelectionGrid (new UnityEngine.Rect (maxwidth * 0.5f - 240, maxheight - 60, 60, 60), defaultLanguage - 2, new string[] { string.Empty }, 1);
		UnityEngine.GUI.skin = skinFlags[3];
		defaultLanguage = 3 + UnityEngine.GUI.SelectionGrid (new UnityEngine.Rect (maxwidth * 0.5f - 180, maxheight - 60, 60, 60), defaultLanguage - 3, new string[] { string.Empty }, 1);
		UnityEngine.GUI.skin = skinFlags[4];
		defaultLanguage = 4 + UnityEngine.GUI.SelectionGrid (new UnityEngine.Rect (maxwidth * 0.5f - 120, maxheight - 60, 60, 60), defaultLanguage - 4, new string[] { string.Empty }, 1);
		UnityEngine.GUI.skin = skinFlags[5];
		defaultLanguage = 5 + UnityEngine.GUI.SelectionGrid (new UnityEngine.Rect (maxwidth * 0.5f - 60, maxheight - 60, 60, 60), defaultLanguage - 5, new string[] { string.Empty }, 1);
		UnityEngine.GUI.skin = skinFlags[6];
		defaultLanguage = 6 + UnityEngine.GUI.SelectionGrid (new UnityEngine.Rect (maxwidth * 0.5f - 0, maxheight - 60, 60, 60), defaultLanguage - 6, new string[] { string.Empty }, 1);
		UnityEngine.GUI.skin = skinFlags[7];
		defaultLanguage = 7 + UnityEngine.GUI.SelectionGrid (new UnityEngine.Rect (maxwidth * 0.5f + 60, maxheight - 60, 60, 60), defaultLanguage - 7, new string[] { string.Empty }, 1);
		UnityEngine.GUI.skin = skinFlags[8];
		defaultLanguage = 8 + UnityEngine.GUI.SelectionGrid (new UnityEngine.Rect (maxwidth * 0.5f + 120, maxheight - 60, 60, 60), defaultLanguage - 8, new string[] { string.Empty }, 1);
		UnityEngine.GUI.skin = skinFlags[9];
		defaultLanguage = 9 + UnityEngine.GUI.SelectionGrid (new UnityEngine.Rect (maxwidth * 0.5f + 180, maxheight - 60, 60, 60), defaultLanguage - 9, new string[] { string.Empty }, 1);
		UnityEngine.GUI.skin = skinFlags[10];
		defaultLanguage = 10 + UnityEngine.GUI.SelectionGrid (new UnityEngine.Rect (maxwidth * 0.5f + 240, maxheight - 60, 60, 60), defaultLanguage - 10, new string[] { string.Empty }, 1);
		UnityEngine.GUI.skin = skinFlags[11];
		defaultLanguage = 11 + UnityEngine.GUI.SelectionGrid (new UnityEngine.Rect (maxwidth * 0.5f + 300, maxheight - 60, 60, 60), defaultLanguage - 11, new string[] { string.Empty }, 1);
		if(defaultLanguage != prevLang){
		// A changed pick starts LanguageManager.LoadLanguage as a coroutine on this component, so
		// loading runs over later frames. prevLang is updated at once, so each change starts only
		// one load.
		StartCoroutine(LanguageManager.LoadLanguage(defaultLanguage));
		}
		prevLang = defaultLanguage;
}
}
