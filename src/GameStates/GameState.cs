/*
 * Game-play state that reacts to service availability. Losing availability schedules a call to
 * this component's method named Disconnected after one second, and regaining it within that second
 * cancels the call.
 */
using UnityEngine;
using GameSparks.Core;

namespace GameStates {
	public class GameState : GameStateBase {
		private GameStateData m_Data;

		public GameState() {
		}

		internal static GameState CreateState(FFStates.StateStack lStateStack, GameStateData lData) {
			GameState lState = FFStates.State.CreateState<GameState>(lStateStack, lData);
			lState.m_Data = lData;
			return lState;
		}

		public override void OnPush() {
			GS.Instance.GameSparksAvailable += OnGameSparksAvailabilityChanged;
		}

		/// <summary>
		/// Stops crowd audio, unsubscribes, and cancels any pending Disconnected call, so nothing
		/// fires after the state is popped.
		/// </summary>
		public override void OnPop() {
			SingletonMonoBehaviour<CrowdController>.Instance.StopCrowd();
			SingletonMonoBehaviour<CrowdController>.Instance.StopCheer();

			GS.Instance.GameSparksAvailable -= OnGameSparksAvailabilityChanged;

			CancelInvoke("Disconnected");
		}

		public override void UpdateState(bool lIsTopState) {
		}

		public override void OnSuspend(bool lFullSuspend) {
			base.OnSuspend(lFullSuspend);
		}

		private void OnGameSparksAvailabilityChanged(bool lAvailable) {
			if (lAvailable) {
				CancelInvoke("Disconnected");
			} else {
				Invoke("Disconnected", 1f);
			}
		}
	}
}
