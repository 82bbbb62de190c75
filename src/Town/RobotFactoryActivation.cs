/*
 * Wakes the child robot head on taps and gives the child Bouncer an upward impulse only on the tap
 * that first wakes it.
 */
using UnityEngine;
using SagoAudio;

namespace Town
{
    public class RobotFactoryActivation : MonoBehaviour, ITileActivation
    {
        private RobotFactoryHeadController m_RobotFactoryHeadController;

        private RobotFactoryHeadController RobotFactoryHeadController
        {
            get { return m_RobotFactoryHeadController ?? (m_RobotFactoryHeadController = this.GetComponentInChildren<RobotFactoryHeadController>()); }
        }

        private Bouncer m_Bouncer;

        private Bouncer Bouncer
        {
            get { return m_Bouncer ?? (m_Bouncer = this.GetComponentInChildren<Bouncer>()); }
        }


        public void PlacedActivation(Tile tile)
        {
        }

        public void TappedActivation(Tile tile)
        {
            // Both branches call Wake, and the controller itself chooses between waking and
            // bouncing; only the (0, 0.03) impulse depends on this check.
            if (!this.RobotFactoryHeadController.IsWoke)
            {
                this.RobotFactoryHeadController.Wake();
                this.Bouncer.AddImpulse(Vector2.up*0.03f);
            }
            else
            {
                this.RobotFactoryHeadController.Wake();
            }
        }

        public void Deactivate(Tile tile)
        {
        }
    }
}
