// Stands in for the game server's special events: the one event scheduled on the server, sent with
// every init and update reply as event_popup (its banner picture, start and end time); the game
// shows it while the end time is ahead.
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
        // Scheduled by whoever runs the server; null while there is none.
        public SpecialEvent Event;

        void AddEventCalls()
        {
            initFields.Add((player, reply) => {
                if (Event != null)
                    reply["event_popup"] = new JsonObject {
                        ["web_picture"] = Event.Banner, ["start_time"] = Event.StartTime, ["end_time"] = Event.EndTime
                    };
            });
        }
    }
}
