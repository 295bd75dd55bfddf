/*
 * A game model that adds only an image string to GameModel.
 */
namespace Tyrant.Data
{
	public class UnitType : GameModel
	{
		public UnitType ()
		{
		}

		public string Image { get; set; }
	}
}
