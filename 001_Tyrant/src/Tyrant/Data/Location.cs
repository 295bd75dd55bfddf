/*
 * Map location with a background, an effect position, a navigation string and the ID of the
 * mission it requires.
 */
namespace Tyrant.Data;

public class Location : GameModel
{
    public Location()
    {
    }

    public string MapBG { get; set; }

    public int EffectX { get; set; }

    public int EffectY { get; set; }

    public string Nav { get; set; }

    public int ReqMissionID { get; set; }
}
