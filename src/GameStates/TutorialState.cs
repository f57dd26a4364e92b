/*
 * A state-stack state that, when pushed, hides the main menu and starts the next scenario through
 * ScenarioController. Its other state callbacks do nothing.
 */
using UnityEngine;

namespace GameStates
{
	public class TutorialState : GameStateBase
	{
		internal static TutorialState CreateState(FFStates.StateStack lStateStack)
		{
			return FFStates.State.CreateState<TutorialState>(lStateStack, null);
		}

		public override void OnPop()
		{

		}

		public override void OnPush()
		{
			MainMenu mainMenu = SingletonMonoBehaviour<UI>.Instance.GetScreen<MainMenu>();
			mainMenu.HideMenu();

			SingletonMonoBehaviour<ScenarioController>.Instance.StartNextScenario();
		}

		public override void OnGainFocus(bool lWasPushed)
		{

		}

		public override void OnLostFocus(bool lWillBePopped)
		{

		}

		public override void UpdateState(bool lIsTopState)
		{

		}
	}
}
