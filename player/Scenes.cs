// Builds each scene in code, as its scene file would have: the objects, their components and the values an
// Inspector would set. The art is blank: named placeholder materials, textures and silent clips with a length.
using System;
using System.Reflection;
using StandIn;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// A name's index matches the selectionLevel that its CreateCards Start checks: Freecell 1,
	/// Cruel 3, Canfield 4.
	/// </summary>
	public static readonly string[] Variants = { "Klondike", "Freecell", "Spider", "Cruel", "Canfield", "Tripeak" };
	/// <summary>
	/// Built on the first load of Game and reused on every later load.
	/// </summary>
	static GameObject[] games;

	public static void Build(string scene)
	{
		// Any other scene name builds nothing.
		switch (scene)
		{
			case "Intro": Intro(); break;
			case "Game": Game(); break;
			case "Settings": Settings(); break;
		}
		// "About" holds nothing of this code.
	}

	/// <summary>
	/// Sets a public or private instance field by name. An unknown field name is skipped silently.
	/// </summary>
	static void Set(object target, string field, object value) =>
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.SetValue(target, value);

	/// <summary>
	/// Mono audio at 44100 Hz: 0.3 s gives 13230 samples.
	/// </summary>
	static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
	static GUISkin Skin(string name) => new GUISkin { name = name };

	static void Intro()
	{
		var intro = new GameObject("Intro");
		intro.AddComponent<AudioSource>().clip = Clip("intro", 2);
		var play = intro.AddComponent<PlayIntroSound>();
		play.skinrest = Skin("rest");
		play.CustomText = new GUIStyle();
	}

	static void Game()
	{
		var light = new GameObject("Directional Light").AddComponent<Light>();
		var center = new GameObject("Table Center");
		center.transform.position = new Vector3(20.45f, 0, 13);
		// The MainCamera tag is what lets Camera.main find this camera, which Program uses for
		// drags and screen positions.
		var cam = new GameObject("Main Camera") { tag = "MainCamera" };
		cam.AddComponent<Camera>();
		cam.transform.eulerAngles = new Vector3(70, 0, 0);
		var control = cam.AddComponent<CameraControl>();
		control.target = center.transform;
		control.sceneLight = light;
		new GameObject("GameController").AddComponent<GameController>().games = games ??= Array.ConvertAll(Variants, Variant);
		new GameObject("Analytiks").AddComponent<Analytiks>();
		// The object Analytiks reads the win history from.
		new GameObject("KlondikeAction").AddComponent<ControlCardKlondike>().enabled = false;
	}

	/// <summary>A variant's CreateCards object (a template GameController instantiates) with its card and base templates.</summary>
	static GameObject Variant(string variant)
	{
		var game = new GameObject(variant);
		game.AddComponent<AudioSource>();
		var cards = game.AddComponent<Cards>();
		// Six card sets, each with 52 face materials and three base materials in the order
		// foundation, column, stock. These are indices 0, 1 and 2 of BaseMaterials.
		for (int set = 1; set <= 6; set++)
		{
			var faces = new Material[52];
			for (int i = 0; i < 52; i++)
			{
				faces[i] = new Material("set" + set + " face " + i);
				// Sets 3 and 5 have a bump map, which the cards take off while highlighted.
				if (set == 3 || set == 5) faces[i].SetTexture("_BumpMap", new Texture2D(1, 1) { name = "bump" });
			}
			Set(cards, "Materials" + set, faces);
			Set(cards, "Bases" + set, new[] { new Material("set" + set + " foundation"), new Material("set" + set + " column"), new Material("set" + set + " stock") });
		}
		cards.Backs = Array.ConvertAll(new int[6], i => new Material("back"));
		// Finds the type by name in the Game assembly, e.g. "CreateCardsFreecell, Game".
		Component create = game.AddComponent(Type.GetType("CreateCards" + variant + ", Game"));
		// The card and base templates each carry this variant's ControlCard script.
		Set(create, "CardSample", Piece("Card " + variant, variant));
		Set(create, "BaseSample", Piece("Base " + variant, variant));
		foreach (string clip in new[] { "intro", "finish", "koin", "undosound" }) Set(create, clip, Clip(clip, 1));
		Set(create, "skinrest", Skin("rest"));
		Engine.MakeAsset(game);
		return game;
	}

	static GameObject Piece(string name, string variant)
	{
		var piece = new GameObject(name);
		piece.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
		piece.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material("face"), new Material("back") };
		piece.AddComponent<BoxCollider>().size = new Vector3(1.5f, 2.1f, 0.02f);
		piece.AddComponent<Rigidbody>().isKinematic = true;
		piece.AddComponent<AudioSource>();
		// Program.Script recognises pieces by this "ControlCard" prefix.
		Component card = piece.AddComponent(Type.GetType("ControlCard" + variant + ", Game"));
		Set(card, "flip", Clip("flip", 0.3f));
		Set(card, "fly", Clip("fly", 0.3f));
		// Six drop clips, named drop0 to drop5.
		Set(card, "drops", Array.ConvertAll(new int[6], i => Clip("drop" + i, 0.2f)));
		Set(card, "gris", new Color(0.6f, 0.6f, 0.6f, 1));
		Engine.MakeAsset(piece);
		return piece;
	}

	static void Settings()
	{
		var light = new GameObject("Directional Light").AddComponent<Light>();
		var cam = new GameObject("Preview Camera") { tag = "MainCamera" };
		cam.AddComponent<Camera>();
		var settings = new GameObject("Settings").AddComponent<GUISettingss>();
		settings.skintop = Skin("top");
		settings.skinmiddle = Skin("middle");
		settings.skinbottom = Skin("bottom");
		settings.skinrest = Skin("rest");
		settings.rendTexture = new RenderTexture(400, 400, 16) { name = "preview" };
		// One flag skin for each language name.
		settings.skinFlags = Array.ConvertAll(LanguageManager.langNames, n => Skin(n));
		var selector = new GameObject("CardSetSelector").AddComponent<CardSetSelector>();
		selector.rotSpeed = 20;
		selector.sceneLight = light;
		selector.cards = new GameObject[6];
		selector.tables = new GameObject[6];
		// Six preview card and table objects, all children of the selector.
		for (int i = 0; i < 6; i++)
		{
			selector.cards[i] = new GameObject("Preview Cards " + (i + 1));
			selector.tables[i] = new GameObject("Preview Table " + (i + 1));
			selector.cards[i].transform.parent = selector.transform;
			selector.tables[i].transform.parent = selector.transform;
		}
	}
}
