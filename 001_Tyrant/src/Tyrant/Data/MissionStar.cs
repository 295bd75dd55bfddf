/*
 * Star goals attached to a mission reward. Each MissionStar has an ID and a list of requirements,
 * and each requirement pairs a star type ID with an amount, as MissionMapper fills them in.
 */
using System.Collections.Generic;

namespace Tyrant.Data;

public class MissionStar
{

    public int ID { get; set; }

    public List<MissionStarReq> Reqs { get; set; }

    public override string ToString()
    {
        return string.Format("[MissionStar: ID={0}, Reqs={1}]", ID, Reqs);
    }
}

public class MissionStarReq
{

    public MissionStarReq()
    {
    }

    public int StarTypeID { get; set; }

    public int Amount { get; set; }

    public override string ToString()
    {
        return string.Format("[MissionStarReq: StarTypeID={0}, Amount={1}]", StarTypeID, Amount);
    }
}
