/*
 * Requests a PlayFab friend leaderboard, Facebook friends included, for the statistic named by
 * levelName and rebuilds one Rank row per entry. Rows from the previous result, kept in ranks, are
 * destroyed first. Each entry's stat value packs both a character number and a time.
 */
using System.Collections.Generic;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;

public class Ranking : MonoBehaviour
{
	public string levelName;
	public Rank rankPrefab;
	public Transform container;
	public int maxResults = 10;

	List<Rank> ranks = new List<Rank>();

	public void GetLeaderboard()
	{
		if (!PlayFabClientAPI.IsClientLoggedIn() || string.IsNullOrEmpty(levelName))
			return;
		GetFriendLeaderboardRequest request = new GetFriendLeaderboardRequest {
			StatisticName = levelName,
			MaxResultsCount = maxResults,
			IncludeFacebookFriends = true
		};
		// Captured so that a reply is dropped if levelName changed while the request was pending,
		// or if it arrives after this component is destroyed.
		string asked = levelName;
		PlayFabClientAPI.GetFriendLeaderboard(request, result => {
			if (asked == levelName && this != null)
				ShowLeaderboard(result.Leaderboard);
		}, error => Debug.Log(error.ErrorMessage));
	}

	void ShowLeaderboard(List<PlayerLeaderboardEntry> entries)
	{
		foreach (Rank r in ranks)
			if (r != null) Destroy(r.gameObject);
		ranks.Clear();

		string me = PlayFabManager.instance != null && PlayFabManager.instance.userInfo != null && PlayFabManager.instance.userInfo.AccountInfo != null ? PlayFabManager.instance.userInfo.AccountInfo.PlayFabId : "";
		foreach (PlayerLeaderboardEntry entry in entries)
		{
			Rank rank = Instantiate(rankPrefab, container != null ? container : transform);
			rank.gameObject.SetActive(false);
			rank.ID = entry.PlayFabId;
			// The last two digits give the character and the rest gives the time: 6543207 gives
			// character 7, and 65432 / 1000 = 65.432 goes to TimeString.
			rank.characterNumber = entry.StatValue % 100;
			rank.playerName.text = entry.DisplayName;
			rank.time.text = Helpers.TimeString((entry.StatValue / 100) / 1000f, true);
			// Position is zero-based, so the top entry shows 1 and takes goldColor.
			rank.rankNb.text = (entry.Position + 1).ToString();
			rank.background.color = entry.Position == 0 ? rank.goldColor : entry.Position == 1 ? rank.silverColor : entry.Position == 2 ? rank.bronzeColor : rank.otherColor;
			if (rank.border != null)
				rank.border.color = entry.PlayFabId == me ? rank.playerColor : rank.otherColor;
			rank.gameObject.SetActive(true);
			ranks.Add(rank);
		}
	}
}
