/*
 * Tracks turn progress from 0 to 1, rising at twice the elapsed time, so a turn lasts half a
 * second of dt.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;
namespace RalveBex 
{
	public class TurnState
	{
		private float turnTime = 0;
		
		public TurnState ()
		{
		}
		
		public float TurnTime { get { return turnTime; } }

		public void Update( float dt )
		{	

			// isTurnOver is true only between the update that clamps to 1 and the next update,
			// which restarts from 0.
			if (turnTime == 1) {
				turnTime = 0;
			}

			turnTime += dt * 2;

			if( turnTime > 1 )
			{
				turnTime = 1;
			}
		}
		
		public bool isTurnOver()
		{
			return turnTime == 1;
		}
		
		public void reset()
		{
			turnTime = 0;
		}
	}	
}
