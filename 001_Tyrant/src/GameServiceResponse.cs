/*
 * Abstract base of service replies: the JSON constructor reads the shared response and request
 * blocks, forwards achievement lists to the achievement manager and runs a version check. Derived
 * JSON constructors chain here through base(json), so these side effects happen before their own
 * parsing.
 */
using System;
using System.Collections.Generic;

using Tyrant.Utils;

using Achievements;

using Tyrant;

    public abstract class GameServiceResponse 
    { 
        /// <summary>
        /// Leaves Response and Request null and makes no manager calls.
        /// </summary>
        public GameServiceResponse()
        {
            
        }

        public GameServiceResponse(JSONObject json)
        {
            Response = new ServiceBasicData(json);

            Request = new ServiceRequestData(json);

            if (json.HasField("user_achievements"))
			{
				var achievements = new List<DataObject>();
				
				foreach (var el in json.GetField("user_achievements").list)
				{
                    achievements.Add(new ServiceAchievementData(el));
				}
				
				Managers.Achievement.UpdateAchievements(achievements);
			}
			
			if (json.HasField("completed_achievements"))
			{
				var achievements = new List<DataObject>();
				
				foreach (var el in json.GetField("completed_achievements").list)
				{
                    achievements.Add(new ServiceAchievementData(el));
				}
				
				Managers.Achievement.UpdateCompleted(achievements);
			}


            // Runs after achievements are forwarded, on every JSON-built response.
            Managers.Initialization.CheckVersion(Response.Version);
        }

        public ServiceBasicData Response { get; set; }

        public ServiceRequestData Request { get; set; }

    }
