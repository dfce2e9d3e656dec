/*
 * Plays the game end to end through Scene and checks what it shows. Each test starts from cleared
 * prefs and a scene loaded with seed 7, started and run for one second. It then taps, presses
 * Escape or waits, and checks labels, panel positions, parents and private fields. In Jump a tap
 * timed at 45° reaches the next planet, and in Die an untimed tap ends on the Death screen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class GameTests
{
	Game game{get{return Game.instance;}}
	Transform player{get{return game.GetPlayer().transform;}}

	public GameTests(){
		PlayerPrefs.DeleteAll();
		Play();
	}

	static void Play(){
		Scene.Load(7);
		Scene.Play();
		Scene.Wait(1);
	}

	static string Text(string name){
		return GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text;
	}

	static bool OnScreen(string panel){
		// A panel counts as shown when its x is left of the screen's right edge.
		return GameObject.Find(panel + "_Panel").transform.position.x < Screen.width;
	}

	static object Field(object owner, string name){
		return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
	}

	double Angle(){
		Vector2 d = player.position - game.GetCurrentPlanet().transform.position;
		return Math.Atan2(d.y, d.x) * 180 / Math.PI;
	}

	void Jump(){
		// The planet turns 1° per frame, so this waits until the player is within 0.5° of 45°, the
		// direction NewPlanet plans along; 1.5 s then covers the longest 1.3 s flight.
		while(Math.Abs(Angle() - 45) > 0.5){
			Scene.Wait(0);
		}
		Scene.Press(KeyCode.Mouse0);
		Scene.Wait(1.5f);
	}

	void Die(){
		Scene.Press(KeyCode.Mouse0);
		Scene.Wait(4);
		Assert.Equal(ActiveScreen.Death, InterfaceManager.instance.activeScreen);
	}

	[Fact]
	public void JumpLandsOnTheNextPlanetAndAMistimedTapDies(){
		Planet first = game.GetCurrentPlanet();
		Assert.Same(first.transform, player.parent);
		float cameraX = Camera.main.transform.position.x;
		Assert.True(cameraX > 2);
		Jump();
		Assert.NotSame(first, game.GetCurrentPlanet());
		Assert.Same(game.GetCurrentPlanet().transform, player.parent);
		Assert.True(int.Parse(Text("Meters_Text").Substring(0, 4)) > 5);
		Assert.True(Camera.main.transform.position.x > cameraX + 3);
		Die();
		Assert.Null(GameObject.Find("Planet"));
	}

	[Fact]
	public void JumpCollectsItsAtomsOnce(){
		PlayerPrefs.SetInt("_AtomMultiplier", 2);
		Play();
		// The list is copied because atoms remove themselves from it when their tween ends.
		var atoms = ((List<Atom>)Field(Field(game, "planetManager"), "atoms")).ToList();
		var output = new StringWriter();
		Console.SetOut(output);
		Jump();
		// The expected count is each atom's value times the multiplier of 2 set before this game
		// started.
		string count = (atoms.Sum(a => a.value) * 2).ToString();
		Assert.Equal(count, Text("Atoms_Text"));
		// Five pieces means four sound lines, one per collected atom.
		Assert.Equal(5, output.ToString().Split("[sound]").Length);
		game.ProcessAtom(atoms[0]);
		Assert.Equal(count, Text("Atoms_Text"));
	}

	[Fact]
	public void DeathKeepsBestFiguresBanksAtomsAndUnlocksAGoal(){
		Jump();
		Jump();
		Die();
		Assert.Equal("Play a game ( 10 )", Text("_Achievement_Data_Text"));
		string meters = Text("Final_Meters_Text"), atoms = Text("Final_Atoms_Text");
		// The bank holds this game's atoms plus the 10 reward of "Play a game".
		Assert.Equal("Bank: " + (int.Parse(atoms) + 10), Text("Bank_Text"));
		Scene.Play();
		Scene.Wait(1);
		Jump();
		Die();
		Assert.Equal("Best : " + meters.TrimEnd('M'), Text("Best_Meters_Text"));
		Assert.Equal("Best : " + atoms, Text("Best_Atoms_Text"));
		// The second game adds its own atoms and another goal's reward of 20.
		Assert.Equal("Bank: " + (int.Parse(atoms) + int.Parse(Text("Final_Atoms_Text")) + 10 + 20), Text("Bank_Text"));
		var achievements = new AchievementsManager();
		achievements.LoadAchievements();
		Assert.True(achievements.achievements[0].unlocked);
	}

	[Fact]
	public void EscapePausesOntoTheGoalsAndResumeGoesOn(){
		Scene.Press(KeyCode.Escape);
		Vector3 position = player.position;
		// While the game is paused, this tap must not launch the player, so the position checked
		// below stays the same.
		Scene.Press(KeyCode.Mouse0);
		Scene.Wait(1);
		Assert.True(OnScreen("Goals") && !OnScreen("Game"));
		Assert.Equal(new[]{"Play a game", "Collect 10 atoms", "Die 3 times"}, new[]{1, 2, 3}.Select(i => Text("Goal_Description_" + i)));
		Assert.Equal(position, player.position);
		Scene.Resume();
		Scene.Wait(0.5f);
		Scene.Press(KeyCode.Mouse0);
		Assert.True(OnScreen("Game") && player.parent == null);
		TweenUtils.GetGroup(InterfaceManager.instance.groups, "Death").SetStartingPosition(TweenGroup._StartingPosition.OnScreen);
		Assert.True(OnScreen("Death"));
	}

	[Fact]
	public void CameraShowsTheWholeBoxAtItsAspectAndNeverBelowMinSize(){
		// This is a 32×4 box centred at (15,1), so its width decides the size.
		Rect wide = CameraExtensions.CalculateTargetsBoundingBox(1, 1, 1, 1, new Vector2(0, 0), new Vector2(30, 2));
		Assert.Equal(new Vector3(15, 1, -10), CameraExtensions.CalculateCameraPosition(wide, -10));
		Assert.Equal(16 / Camera.main.aspect * 1.05f, CameraExtensions.CalculateOrthographicSize(wide, Camera.main, 5, 5), 3);
		// A 2×2 box needs only 1 × 1.05, so the minimum of 5 wins.
		Assert.Equal(5, CameraExtensions.CalculateOrthographicSize(Rect.MinMaxRect(0, 0, 2, 2), Camera.main, 5, 5));
	}
}
