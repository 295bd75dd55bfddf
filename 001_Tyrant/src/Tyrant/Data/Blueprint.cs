/*
 * Blueprint model that ties a card and a requirement to a list of integer resource pairs; the
 * constructor starts that list empty.
 */
using System.Collections.Generic;

namespace Tyrant.Data;

public class Blueprint : GameModel
{
    public Blueprint()
    {
        resources = new List<KeyValuePair<int, int>>();
    }

    public int card { get; set; }

    public int req { get; set; }

    public List<KeyValuePair<int, int>> resources { get; set; }
}
