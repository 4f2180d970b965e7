/*
 * Shows touch feedback effects. Start hooks three handlers into TouchCtrl. Each touch start shows
 * one of five pooled start effects at the touch point for DurationStartEffect seconds, rotating
 * through the pool. Moves drag a single move effect along, and a touch end moves it off screen and
 * hides it after DurationMoveEffect seconds unless another touch has begun.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TouchEffectCtrl : MonoBehaviour
{
		/// <summary>TouchCtrlを渡す</summary>
		[SerializeField]
		private TouchCtrl touchCtrl ;
		[SerializeField]
		private Camera camera ;
		/// <summary>TouchStart時に表示されるエフェクト ９時の方向から時計回り5枚設定してください</summary>
		[SerializeField]
		private GameObject[] touchStartEffects;
		/// <summary>TouchMove時に表示されるエフェクト</summary>
		[SerializeField]
		private GameObject touchMoveEffect ;
		[Header("TouchStart時のエフェクトが消えるまでの時間")]
		public float DurationStartEffect = 0.5f;
		[Header("TouchEnd時からTouchMoveエフェクトが消えるまでの時間")]
		public float DurationMoveEffect = 1.0f;
		
		
		/// <summary>
		/// Wraps touchCount, so touchStartEffects needs at least five entries.
		/// </summary>
		private int MAX_TOUCH_COUNT = 5;
		private IEnumerator _touchEndImpl ;
		private int touchCount ;
		private bool isTouching ;
		
		
		void Start ()
		{
				touchCtrl.OnTouchStart = this.OnTouchStart;
				touchCtrl.OnTouchMove = this.OnTouchMove;
				touchCtrl.OnTouchEnd = this.OnTouchEnd;
		}

		/// <summary>TouchStartのイベント</summary>
		void OnTouchStart (Vector2 position)
		{
				// The coroutine reads touchCount before its first yield, so it uses the slot
				// before the increment: at 4 it shows effect 4, then the count wraps to 0.
				StartCoroutine (this.touchStartImpl (position));
				touchCount++;
				if (touchCount >= MAX_TOUCH_COUNT) {
						touchCount = 0;
				}
				// Read by touchEndImpl to keep the move effect visible if a new touch starts
				// during the end delay.
				isTouching = true;

		}

		IEnumerator touchStartImpl(Vector2 position)
		{
			GameObject effect = touchStartEffects [touchCount];
			// z = 10 places the effect ten units in front of the camera.
			effect.gameObject.transform.position = camera.ScreenToWorldPoint (new Vector3 (position.x,position.y,10));
			effect.SetActive(true);
			yield return new WaitForSeconds(DurationStartEffect);
			effect.SetActive (false);
		}

		/// <summary>TouchMoveのイベント</summary>
		void OnTouchMove (Vector2 position)
		{
				if (touchMoveEffect.activeSelf == false) {
						touchMoveEffect.SetActive (true);						
				}
				touchMoveEffect.gameObject.transform.position = camera.ScreenToWorldPoint (new Vector3 (position.x, position.y, 10));
		}

		/// <summary>TouchEndのイベント</summary>
		void OnTouchEnd (Vector2 position)
		{
			isTouching = false;

			if(_touchEndImpl != null)
			{
				// Only the latest end timer may run, so a pending one is stopped before a new one
				// starts.
				StopCoroutine(_touchEndImpl);
				_touchEndImpl = null;
			}
			_touchEndImpl = touchEndImpl();
			StartCoroutine(_touchEndImpl);
		}

		IEnumerator touchEndImpl()
		{
			// The effect is parked away from view at once, then deactivated after the delay.
			touchMoveEffect.gameObject.transform.localPosition = new Vector3(1000,1000,0);
			yield return new WaitForSeconds(DurationMoveEffect);
			if (isTouching == false) {
				touchMoveEffect.SetActive (false);
			}
		}

}
