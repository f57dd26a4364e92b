/*
 * Runs the loading tasks of LoadingStateData one after another while this state is on top,
 * updating the loading screen's message and weighted progress bar. Once every task is done and the
 * bar has finished filling, it calls OnComplete. A failed task hides the screen and shows its
 * error, halting the sequence.
 */
using UnityEngine;

namespace GameStates {
	public class LoadingState : GameStateBase {

		private LoadingScreen m_LoadingScreen;
		private int m_CurrentTask;

		private LoadingStateData m_LoadingData;

		public LoadingState() {
		}

		internal static LoadingState CreateState(FFStates.StateStack lStack, LoadingStateData lData) {
			LoadingState lState = FFStates.State.CreateState<LoadingState>(lStack, lData);
			lState.m_LoadingData = lData;
			return lState;
		}

		public override void OnPush() {
			m_LoadingScreen = SingletonMonoBehaviour<UI>.Instance.GetScreen<LoadingScreen>();
			RestartLoading();
		}

		public override void OnPop() {
		}

		public override void OnGainFocus(bool lWasPushed) {
			// Menu music starts only on the initial push, not when focus returns after another
			// state is popped.
			if(lWasPushed) {
				if (SingletonMonoBehaviour<User>.Instance.MusicOn) {
					SingletonMonoBehaviour<GameController>.Instance.MusicController.Play("Menu", false);
				}
			}
		}

		public override void OnLostFocus(bool lWillBePopped) {
		}

		public override void UpdateState(bool lIsTopState) {

			if (lIsTopState) {
				if (m_CurrentTask >= 0 && m_CurrentTask < m_LoadingData.Tasks.Length) {

					LoadingTask lTask = m_LoadingData.Tasks[m_CurrentTask];
					m_LoadingScreen.SetMessageLabel(lTask.MessageString, null);

					lTask.Update();

					if (lTask.Failed) {
						m_LoadingScreen.HideMenu();
						// -1 matches neither branch, so loading stays halted until OnPush restarts
						// it.
						m_CurrentTask = -1;

						GenericMessage lErrorMessage = SingletonMonoBehaviour<UI>.Instance.GetScreen<GenericMessage>();
						lErrorMessage.DisplaySimpleMessage(lTask.ErrorString, null, null, false, false, false);
						return;
					}

					if (lTask.IsComplete) {
						Debug.Log("[LoadingState] Finished Task: " + lTask.GetType().Name);
						NextTask();
					}
				} else if (m_CurrentTask == m_LoadingData.Tasks.Length) {
					if (m_LoadingScreen.FillComplete && m_LoadingData.OnComplete != null) {
						//this triggers the game state to change, this state will be removed when we exit this call 
						//DONT PUT CODE IN AFTER THIS !!
						m_LoadingData.OnComplete();
					}

				}
			}
		}

		private void RestartLoading() {
			m_LoadingScreen.SetLoadingProgress(0f);
			m_CurrentTask = -1;
			NextTask();
		}

		private void NextTask() {

			// EndTask runs on the finished task before the index advances, so StartTask's
			// immediate progress report of 0 already uses the new index.
			if(m_CurrentTask != -1) {
				m_LoadingData.Tasks[m_CurrentTask].EndTask();
			}

			m_CurrentTask++;
			if (m_CurrentTask < m_LoadingData.Tasks.Length) {
				Debug.Log("[LoadingState] Starting Task: " + m_LoadingData.Tasks[m_CurrentTask].GetType().Name);
				m_LoadingData.Tasks[m_CurrentTask].StartTask(LoadingProgressCallback);
			}
		}

		private void LoadingProgressCallback(float lProgress){
			
			float lTotalPercent = 0f;
			float lLastCompletePercent = 0f;

			for (int i = 0; i < m_LoadingData.Tasks.Length; i++) {
				lTotalPercent += m_LoadingData.Tasks[i].BarPercentage;
				if (i < m_CurrentTask) {
					lLastCompletePercent = lTotalPercent;
				}
			}

			// The bar is weighted by BarPercentage. Weights of 1, 30 and 1 give a total of 32;
			// halfway through the second task, the bar shows (1 + 30 × 0.5) / 32 = 0.5.
			float lBarProgress = (1f / lTotalPercent) * (lLastCompletePercent + (m_LoadingData.Tasks[m_CurrentTask].BarPercentage * lProgress));

			m_LoadingScreen.SetLoadingProgress(lBarProgress);
		}
	}
}
