/*
 * Holds arena battle counts read from JSON and derives how many remain.
 */
using UnityEngine;
using Tyrant.Utils;

public class ServiceArenaBattleInfoData : ServiceData {
   
   public int BattlesFought { get; set; }
   public int BattlesRewarded { get; set; }
   /// <summary>
   /// Not clamped: 5 rewarded and 3 fought gives 2, while 3 rewarded and 5 fought gives -2.
   /// </summary>
   public int BattlesRemaining { get{ return BattlesRewarded - BattlesFought; } }

   public ServiceArenaBattleInfoData() {}
   public ServiceArenaBattleInfoData( JSONObject json ) { Map( json ); }

   public override void Map( JSONObject json ) {
      base.Map(json);

      BattlesFought = JSONUtils.ToJSONInt(json, "battles_fought", 0);
      BattlesRewarded = JSONUtils.ToJSONInt(json, "battles_rewarded", 0);
   }
}
