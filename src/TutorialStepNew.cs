/// <summary>
/// The tutorial's steps.
/// </summary>
public class TutorialStepNew
{
	public enum STEPS
	{
		LOADING_TUTORIAL_1 = (int)TutorialData.SubStep.Unlockability,
	}
}
