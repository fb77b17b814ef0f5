namespace Dranefen.Global.Recommendation
{
	/// <summary>
	/// The form that asks the user to share the program with friends: the recommendation form.
	/// </summary>
	public class VisionsSharerForm : Dranefen.Global.Virality.RecommendationForm
	{
	}
}
