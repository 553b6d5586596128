/*
 * Cutscene camera wrapper with fixed ID 2; Active toggles the Camera component only when one
 * exists.
 */
using UnityEngine;

namespace PrilaVan
{
	public class CutSceneCamera : AbstractCamera 
	{
		[SerializeField]
	    private Camera m_Camera;

	    public override Camera Camera
	    {
	        get
	        {
	            return this.m_Camera;
	        }
	    }

		public override int ID
		{
			get
			{
				return 2;
			}
		}

		public override void Active(bool state)
		{
            if (m_Camera)
                this.m_Camera.enabled = state;
		}

		protected override void OnAwake()
		{
			if (this.m_Camera == null)
			{
				this.m_Camera = GetComponent<Camera>();
			}

			// Falls back to this object's Camera and starts turned off.
			this.TurnOff();
		}
    }
}
