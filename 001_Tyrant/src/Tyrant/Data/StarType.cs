/*
 * Star type that has only the inherited ID, name and description.
 */
namespace Tyrant.Data;

public class StarType : GameModel
{
	public StarType()
	{
    }
}
