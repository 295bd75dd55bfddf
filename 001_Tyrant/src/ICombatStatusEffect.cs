/// <summary>
/// A lasting status on a combat card: started by an action's status entries and stopped by the
/// turn's begin and end lists.
/// </summary>
public interface ICombatStatusEffect
{
    void DoEffect(CombatCard target, int value);
    void StopEffect(CombatCard target, int value);
}
