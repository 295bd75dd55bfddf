/*
 * Collects battle reports, keeping only entries that contain a data field.
 */
using System.Collections.Generic;
using Tyrant.Utils;

    public class GetReportsResponse : GameServiceResponse
	{
		public GetReportsResponse ()
		{
            // Neither constructor leaves reports null, and only code inside this class can replace
            // it.
            reports = new List<DataObject>();
		}
		
        public GetReportsResponse(JSONObject json) : base(json)
        {
            reports = new List<DataObject>();

            if (json.HasField("battle_reports"))
            {
                foreach (var el in json.GetField("battle_reports").list)
                {
                    // Entries without data are dropped silently, so reports may be shorter than
                    // battle_reports.
                    if (el.HasField("data"))
                    {
                        reports.Add(new ServiceReportData(el));
                    }
                }
            }
		}
		
		public List<DataObject> reports { get; private set; }
	}
