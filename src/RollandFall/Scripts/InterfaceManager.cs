/*
 * Holds one tween group per screen and the current screen. Start puts the current screen's group
 * on screen and the others off, and SwitchScreen plays the old group out and the new one in,
 * matching groups by the enum name.
 */
using UnityEngine;

public enum ActiveScreen {Menu, Game, Goals, Death}

public class InterfaceManager : MonoBehaviour {
	private static InterfaceManager _instance;
	public TweenGroup[] groups;
	public ActiveScreen activeScreen = ActiveScreen.Menu;

	public static InterfaceManager instance{
		get{
			if(_instance == null){
				_instance = GameObject.FindObjectOfType<InterfaceManager>();
			}
			return _instance;
		}}

	void Start(){
		foreach(TweenGroup group in this.groups){
			group.SetStartingPosition(group.name == this.activeScreen.ToString() ? TweenGroup._StartingPosition.OnScreen : TweenGroup._StartingPosition.OffScreen);
		}
	}

	public void SwitchScreen(ActiveScreen screen){
		// The old group is looked up before activeScreen changes.
		TweenUtils.GetGroup(this.groups, this.activeScreen.ToString()).PlayAllTo();
		this.activeScreen = screen;
		TweenUtils.GetGroup(this.groups, screen.ToString()).PlayAllFrom();
	}
}
