/// <summary>
/// Marker interface that declares no members for implementers to supply.
/// </summary>
public interface IGameService
{
}
