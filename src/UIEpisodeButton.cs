/*
 * Fills one episode tile: it stamps the tile's EventButton with its level number and, when there
 * are kills to show, writes the kills and stage into its labels.
 */
using UnityEngine;

public class UIEpisodeButton : BaseMonoBehaviour
{
	public bool Locked;
	
	UILabel LabelKills;
	public int level;

	public void Show(int kills, int stage)
	{
		var btn = GetComponent<EventButton>();	
		// The click handlers in UIEpisodeMenu compare this string ("1", "2", "3") to pick
		// analytics events, so level must be set before clicks arrive.
		btn.type = level.ToString();

		// With zero or negative kills the labels keep whatever text they already had.
		if (kills <= 0)
			return;

		if (LabelKills == null)
			LabelKills = GetChildObject<UILabel>("LabelKills");
		LabelKills.text = kills.ToString();
		var labelStage = GetChildObject<UILabel>("LabelStage");
		labelStage.text = stage.ToString();
	}
}
