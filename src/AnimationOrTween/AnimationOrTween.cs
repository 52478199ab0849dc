/*
 * Declares a signed play direction and the choices for enabling or disabling a target around play.
 */
namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1
	}

	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay
	}

	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1
	}
}
