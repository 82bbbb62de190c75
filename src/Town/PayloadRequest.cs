/*
 * Coroutine yield instruction that waits for the Resources.LoadAsync started by LoadResource and
 * exposes the loaded GameObject as Payload.
 */
using UnityEngine;
using SagoCore.Resources;

namespace Town {
    public class PayloadRequest : CustomYieldInstruction
    {
        private ResourceRequest Request;
        private GameObject m_Payload;
        public GameObject Payload
        {
            get
            {
                return m_Payload;
            }

            set
            {
                m_Payload = value;
            }
        }
        public override bool keepWaiting
        {
            get
            {
                // Waiting ends only when Payload is non-null; assigning Payload directly also ends
                // it, even before any load.
                if (Request != null && Request.isDone)
                {
                    Payload = (GameObject)Request.asset;
                }

                return Payload == null;
            }
        }

		public void LoadResource(ResourceReference resRef)
		{
			Request = Resources.LoadAsync(resRef.ResourcePath);
		}
    }
}
