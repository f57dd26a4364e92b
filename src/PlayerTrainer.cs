/*
 * Plays scripted scenario shots for a bot-derived player: taking a turn only stores the callback,
 * and a training shot shows the force display before handing its vector to ProcessTurnCallback.
 */
using System;

public class PlayerTrainer : PlayerBot
{

    public PlayerTrainer(string lClientID, string lName) : base(lClientID, lName)
    {
        
    }

    public override void TakeTurn(Action<ShotData> lOnShotTaken)
    {
        m_OnTurnTaken = lOnShotTaken;
    }

    public override void StartNudgeWindow()
    {
        m_Nudges = new NudgeData();
    }

    public void TakeTrainingShot(ScenarioData.ScenarioShot lShot, bool lSkipTimer)
    {
        m_BotSelectedPuck = UserTeam.Players[lShot.puckIndex];
        SingletonMonoBehaviour<MatchController>.Instance.StartCoroutine(ShowForceDisplay(lShot.shotVector, () =>
        {
            // The vector's y is passed in the slot where remote shots pass their Z force.
            ProcessTurnCallback(m_BotSelectedPuck, lShot.shotVector.x, lShot.shotVector.y);
        }, lSkipTimer));
    }
}
