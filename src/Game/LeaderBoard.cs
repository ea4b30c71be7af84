/*
 * Every frame, once there are enough fleets to fill the board, ranks all registered fleets by
 * score and gives each one its place and its kill award. It then publishes the top entries, plus a
 * separate entry for the player when the player is outside the top. Other code adds and removes
 * fleets, and removal marks a fleet as unranked.
 */
namespace Game
{
    using System.Collections.Generic;
    using UnityEngine;

    using Core;

    using Fleets.User;
    using Fleets;

    /// <summary>
    /// Leader board which displays top of the fleets.
    /// </summary>
    public class LeaderBoard : BaseGameEntity
    {
        private List<Fleet> fleets;
        private LeaderData[] leadersData;

        private void Awake()
        {
            // Room for every visible NPC fleet plus the player's fleet.
            fleets = new List<Fleet>(Config.main.maxVisibleNPCFleets + 1);
            leadersData = new LeaderData[Config.main.totalLeadersInLeaderboard];
        }

        public void AddFleet(Fleet fleet)
        {
            fleets.Add(fleet);
        }

        public void RemoveFleet(Fleet fleet)
        {
            fleets.Remove(fleet);
            // int.MaxValue marks a fleet as off the board.
            fleet.SetPlaceInLeaderBoard(int.MaxValue);
        }

        private void Update()
        {
            // Until the list can fill every board slot, nothing is sorted, ranked or published.
            if (fleets.Count < Config.main.totalLeadersInLeaderboard)
            {
                return;
            }

            SortFleets();
            UpdateFleetAwards();
            UpdateFleetPlaces();

            // Stays null when there is no player fleet or when the player is already among the top
            // entries. Listeners therefore get a second argument only when the player has to be
            // shown below the list.
            LeaderData userFleetLeaderData = null;

            if (Environment.main.userFleet != null)
            {
                userFleetLeaderData = new LeaderData();
                userFleetLeaderData.name = Environment.main.userFleet.name;
                userFleetLeaderData.scores = Environment.main.userFleet.scores.ToString();
            }

            for (int i = 0; i < leadersData.Length; ++i)
            {
                leadersData[i] = new LeaderData();
                leadersData[i].name = fleets[i].name;
                leadersData[i].scores = fleets[i].scores.ToString();

                if (fleets[i] == Environment.main.userFleet)
                {
                    userFleetLeaderData = null;
                }
            }
            
            // Reported on every frame in which the player leads.
            if (fleets[0] == Environment.main.userFleet)
            {
                FenneRa.FenneRaInstance.main.progress.ReportAchievement("FirstPlace");
            }

            // The same array instance is sent every frame, with its elements replaced.
            this.Notify<LeaderData[], LeaderData>(GameEvent.LEADERS_LIST_UPDATED, leadersData, userFleetLeaderData);
        }

        public void SortFleets()
        {
            int fleetsCount = fleets.Count;

            for (int i = 1; i < fleetsCount; ++i)
            {
                var key = fleets[i];
                int j = i - 1;
                // Insertion sort, highest score first. The strict comparison keeps fleets with
                // equal scores in their current order. Scores 5, 9, 7 end up as 9, 7, 5.
                while (j >= 0 && key.scores - fleets[j].scores > 0)
                {
                    fleets[j + 1] = fleets[j];
                    j = j - 1;
                }

                fleets[j + 1] = key;
            }
        }

        private void UpdateFleetAwards()
        {
            // The first five indexes are set directly, so this needs at least five fleets in the
            // list.
            fleets[0].award = Config.main.scoresFor1stPlaceShip;
            fleets[1].award = Config.main.scoresFor2ndPlaceShip;
            fleets[2].award = Config.main.scoresFor3rdPlaceShip;
            fleets[3].award = Config.main.scoresFor4thPlaceShip;
            fleets[4].award = Config.main.scoresFor5thPlaceShip;

            for (int i = 5; i < fleets.Count; ++i)
            {
                fleets[i].award = Config.main.scoresForDestroyedFleet;
            }
        }

        private void UpdateFleetPlaces()
        {
            for (int i = 0; i < fleets.Count; ++i)
            {
                fleets[i].SetPlaceInLeaderBoard(i + 1);
            }
        }
    }

    /// <summary>
    /// Info placed in the leader board.
    /// </summary>
    public class LeaderData
    {
        public string name;
        public string scores;
    }
}
