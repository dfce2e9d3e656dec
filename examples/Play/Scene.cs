/*
 * Builds the objects that the game scripts look up by name and drives them in fixed 1/60 s frames.
 * Load resets the engine, seeds the random generator, and creates the camera, the player, Game
 * with its visuals, the labels and one full-screen panel per screen, then runs a frame. Play,
 * Resume, Press and Wait act on that scene, so Load must run first.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public static class Scene
{
	public static void Load(int seed){
		Engine.Reset();
		UnityEngine.Random.InitState(seed);
		new GameObject("Main Camera", typeof(Camera)).transform.position = new Vector3(0, 0, -10);
		// Gravity starts off so the player stays still; Player sets it back to 1 when it jumps.
		new GameObject("_Major_Tom", typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(Player)).GetComponent<Rigidbody2D>().gravityScale = 0;
		new GameObject("Game", typeof(AudioSource), typeof(Game)).GetComponent<Game>().visuals = new VisualSettings{
			planetSprites = new[]{new Sprite(), new Sprite(), new Sprite()},
			atoms = new[]{new Sprite(), new Sprite()},
			atomSounds = new[]{new AudioClip{name = "Atom_1"}, new AudioClip{name = "Atom_2"}, new AudioClip{name = "Atom_3"}},
			AtomsText = Label("Atoms_Text"),
			MetersText = Label("Meters_Text"),
			ShootingStar = new GameObject("Shooting_Star")
		};
		Panel("Atoms_Counter_Img", 60, 680, 0, 0);
		Label("_Achievement_Data_Text").transform.SetParent(Panel("Achievement_Image", 640, 770, 400, 100, typeof(CanvasGroup)));
		foreach(string name in new[]{"Goal_Description_1", "Goal_Description_2", "Goal_Description_3", "Final_Meters_Text", "Final_Atoms_Text", "Best_Meters_Text", "Best_Atoms_Text", "Bank_Text"}){
			Label(name);
		}
		// There is one tween group per ActiveScreen name, each moving a panel named after it,
		// because InterfaceManager finds groups by that name.
		new GameObject("Interface", typeof(InterfaceManager)).GetComponent<InterfaceManager>().groups = Enum.GetNames(typeof(ActiveScreen)).Select(name => new TweenGroup{
			name = name,
			tweens = new[]{new TweenItem{transform = Panel(name + "_Panel", 640, 360, 1280, 720), speed = 0.3f, ease = Ease.OutQuint}}
		}).ToArray();
		// Wait(0) still runs one frame, and that frame is when the new behaviours get Awake and
		// Start.
		Wait(0);
	}

	static Text Label(string name){
		return new GameObject(name, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
	}

	static RectTransform Panel(string name, float x, float y, float width, float height, params Type[] components){
		RectTransform panel = new GameObject(name, components.Prepend(typeof(RectTransform)).ToArray()).GetComponent<RectTransform>();
		panel.position = new Vector3(x, y, 0);
		panel.rect = new Rect(0, 0, width, height);
		return panel;
	}

	public static void Play(){
		Game.instance.StartGame();
		InterfaceManager.instance.SwitchScreen(ActiveScreen.Game);
	}

	public static void Resume(){
		Game.instance.ResumeGame();
		InterfaceManager.instance.SwitchScreen(ActiveScreen.Game);
	}

	public static void Press(KeyCode key){
		Input.Press(key);
		// The key counts as down only during the next frame, so one frame is run to deliver it.
		Wait(0);
	}

	public static void Wait(float seconds){
		// For example, 1.5 s gives 90 frames, and anything up to 1/120 s rounds to 0 but still
		// runs one frame.
		int frames = Math.Max(1, (int)Math.Round(seconds * 60));
		for(int i = 0; i < frames; i++){
			Engine.Step(1f / 60);
		}
	}
}
