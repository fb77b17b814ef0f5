/*
 * Chooses between an overall and an instantaneous way of computing speed.
 */
namespace Dranefen.General.Networking
	{
	#region NameSpaces


	#endregion

	public enum SpeedCalculationType 
    		{ 
		Overall,

		Instantaneous
		}
	}
