/*
 * Drives the game from console commands: it loads the scene with seed 7, turns each input line
 * into a Scene call, and after every recognised command prints the active screen with the texts of
 * that screen's labels.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

// Rows are indexed by the ActiveScreen value, so they must follow the order Menu, Game, Goals,
// Death; the menu row prints no labels.
string[][] texts = {
	new string[0],
	new[]{"Meters_Text", "Atoms_Text"},
	new[]{"Goal_Description_1", "Goal_Description_2", "Goal_Description_3"},
	new[]{"Final_Meters_Text", "Final_Atoms_Text", "Best_Meters_Text", "Best_Atoms_Text", "Bank_Text"}
};
Scene.Load(7);
Console.WriteLine("Commands: play, tap, esc, resume, wait SECONDS");
string line;
while((line = Console.ReadLine()) != null){
	string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	float seconds = 0;
	switch(words.FirstOrDefault()){
		case "play": Scene.Play(); break;
		case "tap": Scene.Press(KeyCode.Mouse0); break;
		case "esc": Scene.Press(KeyCode.Escape); break;
		case "resume": Scene.Resume(); break;
		case "wait" when words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds): Scene.Wait(seconds); break;
		// Unknown commands skip the status line below.
		default: Console.WriteLine("unknown command: " + line); continue;
	}
	ActiveScreen screen = InterfaceManager.instance.activeScreen;
	Console.WriteLine("[" + screen + "] " + string.Join(" | ", texts[(int)screen].Select(name => GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text)));
}
