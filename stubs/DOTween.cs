// A small working replacement of the DOTween members that the scripts call, run on the engine stand-in's frames.
using System;
using UnityEngine;

namespace DG.Tweening
{
	public enum LogBehaviour{ErrorsOnly}
	public enum Ease{Linear, OutQuint}

	public static class DOTween
	{
		public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour){}
	}

	public class Tween
	{
		/// <summary>
		/// A tween with no SetEase runs linearly here, while DOTween defaults to OutQuad.
		/// </summary>
		Ease ease;
		Action onComplete;
		bool done;

		internal Tween(Transform target, Vector3 to, float duration)
		{
			Vector3 from = target.position;
			float elapsed = 0;
			Engine.tweens.Add(() => {
				elapsed += Time.deltaTime;
				float t = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1;
				done = target.destroyed;
				if(done)return false;
				target.position = Vector3.Lerp(from, to, ease == Ease.OutQuint ? 1 - (float)Math.Pow(1 - t, 5) : t);
				done = t >= 1;
				if(done && onComplete != null)onComplete();
				return !done;
			});
		}

		public Tween SetEase(Ease ease){this.ease = ease; return this;}
		public Tween OnComplete(Action action){this.onComplete = action; return this;}
		public YieldInstruction WaitForCompletion(){return new YieldInstruction{waiting = () => !done};}
	}

	public static class ShortcutExtensions
	{
		public static Tween DOMove(this Transform target, Vector3 endValue, float duration){return new Tween(target, endValue, duration);}
	}
}
