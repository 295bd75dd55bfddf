/*
 * Holds one achievement as sent by the server: its text and art references, progress toward a
 * maximum, a numeric type and an optional reward. Map copies each field with a default of an empty
 * string or 0, and the JSON constructor runs Map at once.
 */
using UnityEngine;
using Tyrant.Utils;

public class ServiceAchievementData : ServiceData{

   public int achievement_id { get; private set; }
   public int progress { get; private set; }
   public int max_progress { get; private set; }
   public int type { get; private set; }
   public string name { get; private set; }
   public string description { get; private set; }
   public string icon { get; private set; }
   public string portrait { get; private set; }

   public int gold { get; private set; }
   public int wb { get; private set; }
   public int card { get; private set; }

   public Vector4 color { get; private set; }


   /// <summary>
   /// Known values for the type field; Map stores the raw number and does not check it against
   /// these.
   /// </summary>
   public const int UPGRADE_TYPE = 1;
   public const int BATTLE_TYPE = 2;
   public const int FUSION_TYPE = 3;
   public const int MISSION_TYPE = 4;
   public const int SALVAGE_TYPE = 5;
   

   public override void Map( JSONObject json ) {
      base.Map(json);

      name = JSONUtils.ToJSONString( json, "name", string.Empty );
      description = JSONUtils.ToJSONString( json, "description", string.Empty );
      icon = JSONUtils.ToJSONString( json, "icon", string.Empty );
      portrait = JSONUtils.ToJSONString( json, "portrait", string.Empty );
      progress = JSONUtils.ToJSONInt( json, "progress", 0 );
      max_progress = JSONUtils.ToJSONInt( json, "max_progress", 0 );
      type = JSONUtils.ToJSONInt( json, "type", 0 );
      achievement_id = JSONUtils.ToJSONInt( json, "achievement_id", 0 );

      // Without a reward object, gold, wb and card keep their prior values, which are 0 on a
      // freshly built instance.
      if( json.HasField( "reward" ) ) {
         JSONObject reward = json["reward"];
         gold = JSONUtils.ToJSONInt( reward, "gold", 0 );
         wb = JSONUtils.ToJSONInt( reward, "wb", 0 );
         card = JSONUtils.ToJSONInt( reward, "card", 0 );
      }
   }
   public ServiceAchievementData( JSONObject json ) {
      Map( json );
   }
}
