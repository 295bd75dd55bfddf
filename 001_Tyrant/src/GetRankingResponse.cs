/*
 * Parses a leaderboard reply: board, type and period labels, the ranking type definitions, each
 * ranking entry and the my_rank entry.
 */
using System.Collections.Generic;
using Tyrant.Utils;

    public class GetRankingResponse : GameServiceResponse
	{
		
		/// <summary>
		/// Parameterless construction gives an empty Rankings and MyRank but leaves the labels and
		/// RankingTypes null.
		/// </summary>
		public GetRankingResponse ()
		{
			Rankings = new List<ServiceRankingData>();
			MyRank = new ServiceRankingData();
		}

	    public GetRankingResponse(JSONObject json) : base(json)
		{
            // Missing labels become empty strings rather than null.
            RankBoard = JSONUtils.ToJSONString(json, "rank_board", string.Empty);
            RankType = JSONUtils.ToJSONString(json, "rank_type", string.Empty);
            RankPeriod = JSONUtils.ToJSONString(json, "rank_period", string.Empty);
            // Read first because each ServiceRankingData below receives this list, so moving it
            // later would pass an unset list.
            RankingTypes = JSONUtils.ToJSONList<ServiceRankingTypeData>(json, "ranking_types");

			Rankings = new List<ServiceRankingData>();

            if (json.HasField("rankings"))
            {
                foreach (var el in json.GetField("rankings").list)
                {
                    Rankings.Add(new ServiceRankingData(el, RankingTypes));
                }
            }

            MyRank = new ServiceRankingData(json.GetField("my_rank"), RankingTypes);
		}
		
        public string RankBoard { get; set; }

        public string RankType { get; set; }

        public string RankPeriod { get; set; }

        public List<ServiceRankingTypeData> RankingTypes { get; set; }

		public List<ServiceRankingData> Rankings { get; set; }

		public ServiceRankingData MyRank { get; set; }
		
		public override string ToString()
		{
			// Rankings prints as the List type name, not its entries.
			return string.Format("[GetRankingResponse: RankType={0}, Rankings={1}, MyRank={2}]", RankType,Rankings,MyRank);
		}
	}
