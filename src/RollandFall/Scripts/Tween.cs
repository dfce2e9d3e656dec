/*
 * Slides UI elements off-screen and back with DOTween. Each TweenItem computes a target just past
 * one screen edge and records where it started, so TweenFrom can return it there. A TweenGroup
 * drives many items together and tracks whether they are on screen. TweenUtils finds a group by
 * name.
 */
using UnityEngine;
using System;
using DG.Tweening;

public enum TweenDirection {Left, Right, Up, Down}

[Serializable]
public class TweenItem
{
	public UnityEngine.RectTransform transform;
	public TweenDirection direction = TweenDirection.Right;
	[Space(10)]
	public float padding;
	[Space(10)]
	public Ease ease;
	public float speed;

	/// <summary>
	/// Keeps the other axis and moves half the rect's size plus padding past the edge. For example,
	/// Right with Screen.width 1080, width 200 and padding 10 gives x = 1190.
	/// </summary>
	public Vector2 _to{
		get{
			Vector2 outPos = transform.position;
			switch( direction )
			{
			case TweenDirection.Left:
				outPos = new Vector2(0-transform.rect.width/2-padding, transform.position.y);
				break;
			case TweenDirection.Right:
				outPos = new Vector2(Screen.width + transform.rect.width/2+ padding, transform.position.y);
				break;
			case TweenDirection.Up:
				outPos = new Vector2(transform.position.x, Screen.height + transform.rect.height/2 + padding);
				break;
			case TweenDirection.Down:
				outPos = new Vector2(transform.position.x, 0-transform.rect.height/2 - padding);
				break;
			}
				return outPos;
		}
	}

	/// <summary>
	/// Position to return to. It is recorded by TweenTo, StartFromEnd and StartFromStart.
	/// </summary>
	private Vector2 _from;

	/// <summary>
	/// Calls made while a tween runs are ignored until its OnComplete clears this flag.
	/// </summary>
	private bool isTweening = false;
    
	/// <summary>
	/// Records the current position as _from, then tweens off-screen over speed seconds.
	/// </summary>
	public void TweenTo()
	{
		if(isTweening)return;
		this.isTweening = true;
		this._from = transform.position;
		this.transform.DOMove(this._to, this.speed).SetEase(this.ease).OnComplete(()=>{isTweening = false;});
	}

	public void TweenTo(Action OnComplete)
	{

		if(isTweening)return;
		this.isTweening = true;
		this._from = transform.position;
		this.transform.DOMove(this._to, this.speed).SetEase(this.ease).OnComplete(()=>{isTweening = false; OnComplete();});
	}

	/// <summary>
	/// Does not update _from, so it returns to the spot recorded by the last TweenTo or
	/// StartFromEnd.
	/// </summary>
	public void TweenFrom()
	{
		if(isTweening)return;
		this.isTweening = true;

		this.transform.DOMove(this._from, this.speed).SetEase(this.ease).OnComplete(()=>{isTweening = false;});
	}
	public void TweenFrom(Action OnComplete)
	{
		if(isTweening)return;
		this.isTweening = true;

		this.transform.DOMove(this._from, this.speed).SetEase(this.ease).OnComplete(()=>{isTweening = false; OnComplete();});
	}

	/// <summary>
	/// Remembers the current spot, then jumps off-screen without tweening.
	/// </summary>
	public void StartFromEnd(){
		this._from = transform.position;
		this.transform.position = this._to;
	}
	public void StartFromStart(){
		// The current spot is recorded only when the item is not already off-screen. An item
		// sitting at _to is sent back to its stored _from.
		if((Vector2)transform.position != this._to)this._from = transform.position;
		this.transform.position = this._from;
	}

	public void DebugDraw()
	{
		UnityEngine.Debug.DrawLine(this.transform.position, this._to);
	}

}
[Serializable]
public class TweenGroup
{
	public string name = "Tween Group";
	public bool _OnScreen;
	[Space(2)]
	public TweenItem[] tweens;

	public void DebugDraw()
	{
		for (int i = 0; i < this.tweens.Length;i++)
			this.tweens[i].DebugDraw();
	}

	/// <summary>
	/// _OnScreen changes as soon as the tweens start, not when they finish.
	/// </summary>
	public void PlayAllTo(){
		_OnScreen = false;
		for (int i = 0; i < this.tweens.Length;i++)
			this.tweens[i].TweenTo();
	}
	public void PlayAllFrom(){
		_OnScreen = true;
		for (int i = 0; i < this.tweens.Length;i++)
			this.tweens[i].TweenFrom();
	}

	/// <summary>
	/// The flag is set inside the loop, so an empty tweens array leaves _OnScreen unchanged.
	/// </summary>
	public void SetStartingPosition(_StartingPosition startingPosition){
		for (int i = 0; i < this.tweens.Length;i++){
			if(startingPosition == _StartingPosition.OffScreen){
				_OnScreen = false;
				this.tweens[i].StartFromEnd();
			}else{
				_OnScreen = true;
				this.tweens[i].StartFromStart();
			}
		}
	}

	public enum _StartingPosition{OnScreen, OffScreen}
}

public static class TweenUtils{

	/// <summary>
	/// Linear search that returns the first group with an exact name match, or null if none
	/// matches.
	/// </summary>
	public static TweenGroup GetGroup(TweenGroup[] groups, string name){
		for (int i = 0; i < groups.Length; i++) {
			if(groups[i].name == name){
				return groups[i];
			}
		}
		return null;
	}
}
