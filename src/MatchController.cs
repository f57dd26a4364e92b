/*
 * Singleton match controller whose nested base state gives states derived from it a typed
 * Controller reference, set on Enter after the base entry logic.
 */
using BriviRix;
using Newtonsoft.Json;
using UnityEngine;

public class MatchController : SingletonMonoBehaviour<MatchController>
{
    public class MatchState_Base : State<MatchController>
    {
        #region Properties
        protected MatchController Controller { get; private set; }
        #endregion

        #region State Machine
        public override void Enter(MatchController owner)
        {
            base.Enter(owner);
            Controller = owner;
        }

        public override void Exit(MatchController owner)
        {
            base.Exit(owner);
        }
        #endregion
    }
}
