using System.Collections.Generic;
using Scaffolding;

/// <summary>
/// A screen of this game: it lists the buttons that idle prompts point at, and hears when the game
/// pauses and resumes.
/// </summary>
public class BaseScaryBestiesView : AbstractView
{
	public List<ScaffoldingUGUIButton> IdleButtons = new List<ScaffoldingUGUIButton>();

	public override void GamePaused()
	{
		base.GamePaused();
		HandleGamePaused();
	}

	public override void GameResumed()
	{
		base.GameResumed();
		HandleGameResumed();
	}

	/// <summary>
	/// Hooks for subclasses; the base view keeps nothing to pause.
	/// </summary>
	public virtual void HandleGamePaused()
	{
	}

	public virtual void HandleGameResumed()
	{
	}
}
