/*
 * Predicts where the ball and pucks travel after a shot by copying the live match simulation into
 * a separate simulation instance, applying the shot there and stepping it 60 times at 0.1 seconds,
 * sampling each element's world position raised by 0.1 units. The two overloads differ only in how
 * they return the paths: one fills a list of ShotPreviewPoints with the ball at index 0 and puck n
 * at index n+1, the other fills a ball list and one list per puck. Callers pass empty lists, since
 * entries are appended on the first step.
 */
using BriviRix.FixedMath;
using BriviRix.FixedMath.UnityExtension;
using System.Collections.Generic;
using UnityEngine;


namespace BriviRix
{
    public class ShotPreviewProcessor
    {
        /// <summary>
        /// 60 steps of 0.1 s give 6 seconds of preview; a granularity of 1 samples every step.
        /// </summary>
        private static readonly int SHOT_PREVIEW_SIMULATION_MAX_STEP = 60;  // 6 seconds
        private static readonly int SHOT_PREVIEW_SIMULATION_GRANULARITY = 1; // 100 ms

        private static readonly float SHOT_PREVIEW_SIMULATION_INTERVAL = 0.1f;

        /// <summary>
        /// Only a snapshot of Context.Simulation is restored into m_Simulation, so the shot and
        /// steps run on the passed instance and leave the match simulation untouched.
        /// </summary>
        public static void StartSimulateInputPreview(ISimulation m_Simulation, Match Context, Player.Shot lShotPreviewData, int lPuckID, List<ShotPreviewPoints> lPoints)
        {
            object lSimulationSnapshot = Context.Simulation.CreateSnapshotObject();

            m_Simulation.RestoreFromSnapshotObject(lSimulationSnapshot);
            m_Simulation.BeginSimulationTurn();

            var lSimulationInterval = (FpValue)SHOT_PREVIEW_SIMULATION_INTERVAL;

            m_Simulation.ApplyShot(new ShotData(lPuckID, lShotPreviewData.Force));

            for (int i = 0; i < SHOT_PREVIEW_SIMULATION_MAX_STEP; ++i)
            {
                if (i % SHOT_PREVIEW_SIMULATION_GRANULARITY == 0)
                {
                    for (int ID = 0; ID < m_Simulation.Pucks.Count + 1; ++ID)
                    {
                        if (i == 0)
                        {
                            lPoints.Add(new ShotPreviewPoints());
                        }

                        // On the first step each slot gets a placeholder, which is then replaced
                        // by one bound to its element, so later steps only append positions.
                        if (lPoints[ID].points == null)
                        {
                            IMatchElement lElement = ID == 0 ? m_Simulation.Ball : m_Simulation.GetPuck(ID - 1);
                            lPoints[ID] = new ShotPreviewPoints()
                            {
                                element = lElement,
                                points = new List<Vector3>()
                            };
                        }
                        lPoints[ID].points.Add(lPoints[ID].element.Position.ToWorldSpaceVector3() + Vector3.up * 0.1f);
                    }
                }

                m_Simulation.Step(lSimulationInterval);
            }

            m_Simulation.EndSimulationTurn();
        }


        /// <summary>
        /// Returns one ball path plus one path per puck, with each puck list appended in puck order
        /// on the first sample.
        /// </summary>
        public static void StartSimulateInputPreview(Match Context, ISimulation m_Simulation, Player.Shot lShotPreviewData, int lPuckID, List<Vector3> lBallPoints, List<List<Vector3>> lPuckPoints)
        {
            object lSimulationSnapshot = Context.Simulation.CreateSnapshotObject();

            m_Simulation.RestoreFromSnapshotObject(lSimulationSnapshot);
            m_Simulation.BeginSimulationTurn();

            var lSimulationInterval = (FpValue)SHOT_PREVIEW_SIMULATION_INTERVAL;

            m_Simulation.ApplyShot(new ShotData(lPuckID, lShotPreviewData.Force));

            for (int i = 0; i < SHOT_PREVIEW_SIMULATION_MAX_STEP; ++i)
            {
                if (i % SHOT_PREVIEW_SIMULATION_GRANULARITY == 0)
                {
                    for (int ID = 0; ID < m_Simulation.Pucks.Count; ++ID)
                    {
                        if (i == 0)
                        {
                            lPuckPoints.Add(new List<Vector3>());
                        }

                        lPuckPoints[ID].Add(m_Simulation.GetPuck(ID).Position.ToWorldSpaceVector3() + Vector3.up * 0.1f);
                    }

                    lBallPoints.Add(m_Simulation.Ball.Position.ToWorldSpaceVector3() + Vector3.up * 0.1f);
                }

                m_Simulation.Step(lSimulationInterval);
            }
            m_Simulation.EndSimulationTurn();
        }
    }
}
