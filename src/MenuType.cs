/*
 * Names twenty menu states, from MainMenu through Info, ending with None.
 */
using UnityEngine;

public enum MenuType
{
	MainMenu,
	EpisodeSelection,
	Settings,
	BuyEpisode,
	Loading,
	Sorry,
	SorryEmail,
	Quit,
	Game,
	PauseGame,
	EndGame,
	PrepareGame,
	NoHealGame,
	SorryGame,
	QuitGame,
	Rate,
	Config,
	Story,
	Info,
	None
}
