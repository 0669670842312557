/*
 * Plays the UITweener components on this GameObject in stages. Tweens that share a tweenGroup form
 * one group, and groups run in TweenGroupOrder. Each group starts when every tween of the previous
 * group has raised onFinished, and Tweening stays true while a sequence runs.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BrilaRia {
	public class PlayTweenGroups : MonoBehaviour {
		public int[] TweenGroupOrder;
		private int _CurrentTweenGroupIndex;
		private Dictionary<int, List<UITweener>> _Tweens;
		private Dictionary<UITweener, bool> _TweenFinished;
		public bool Tweening { get; private set;}

		void Start () {
			_CurrentTweenGroupIndex = 0;
			_Tweens = new Dictionary<int, List<UITweener>>();
			_TweenFinished = new Dictionary<UITweener, bool>();
			var tweens = gameObject.GetComponents<UITweener>();
			foreach(var tween in tweens) {
				// A local copy, so each callback captures its own tween.
				var lTween = tween;
				if(!_Tweens.ContainsKey(lTween.tweenGroup)) {
					_Tweens[lTween.tweenGroup] = new List<UITweener>();
				}
				_Tweens[lTween.tweenGroup].Add(lTween);
				_TweenFinished[lTween] = false;
				lTween.onFinished.Add(new EventDelegate(()=>{
					_TweenFinished[lTween] = true;
					TweenFinished(lTween.tweenGroup);
				}));
			}
		}

		private void TweenFinished(int tweenGroup) {
			bool finished = true;
			foreach(var tween in _Tweens[tweenGroup]) {
				if(!_TweenFinished[tween]) {
					finished = false;
				}
			}
			if(finished) {
				// With order {2, 0}, group 2 plays first. Once all its tweens finish, group 0
				// plays, and when that group finishes, Tweening is cleared.
				if(_CurrentTweenGroupIndex < TweenGroupOrder.Length - 1) {
					PlayForward(TweenGroupOrder[++_CurrentTweenGroupIndex]);
				}
				else {
					Tweening = false;
				}
			}
		}

		public void ResetTweens() {
			_CurrentTweenGroupIndex = 0;
			foreach(var groupId in TweenGroupOrder) {
				if(_Tweens.ContainsKey(groupId)) {
					foreach(var tween in _Tweens[groupId]) {
						tween.ResetToBeginning();
					}
				}
			}
		}

		private void PlayForward(int tweenGroup) {
			Tweening = true;
			if(_Tweens.ContainsKey(tweenGroup)) {
				foreach(var tween in _Tweens[tweenGroup]) {
					// All flags are reset before any tween starts, so a finish callback sees the
					// whole group's state.
					_TweenFinished[tween] = false;
				}
				foreach(var tween in _Tweens[tweenGroup]) {
					tween.PlayForward();
				}
			}
		}

		public void PlayForward() {
			_CurrentTweenGroupIndex = 0;
			// TweenGroupOrder must hold at least one entry.
			PlayForward(TweenGroupOrder[0]);
		}
	}
}
