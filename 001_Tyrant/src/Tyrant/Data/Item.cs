/*
 * Item with small and large picture names and the ID of a card it gives.
 */
namespace Tyrant.Data;

public class Item : GameModel
{
    public Item()
    {
    }

    public string picture { get; set; }

    public string pictureLG { get; set; }

    public int giveCard { get; set; }
}
