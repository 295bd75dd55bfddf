// Stands in for the game server's special events: the one event scheduled by the server's start
// (--event), sent from its start time on with every init and update reply as event_popup (its
// banner picture, start and end time); the game shows it while the end time is ahead.
using System.Text.Json.Nodes;

namespace StandInServer
{
    public class SpecialEvent
    {
        public string Banner;
        // Unix seconds, as the game's clock counts them.
        public long StartTime, EndTime;
    }

    public partial class GameServer
    {
        // Null while there is none.
        public SpecialEvent Event;

        void ScheduleEvent(long fromNow, long length)
        {
            long start = Now() + fromNow;
            Event = new SpecialEvent { Banner = "event_banner", StartTime = start, EndTime = start + length };
        }

        void AddEventCalls()
        {
            initFields.Add((player, reply) => {
                if (Event != null && Event.StartTime <= Now())
                    reply["event_popup"] = new JsonObject {
                        ["web_picture"] = Event.Banner, ["start_time"] = Event.StartTime, ["end_time"] = Event.EndTime
                    };
            });
        }
    }
}
