/// <summary>
/// Status effect whose start and stop do nothing, whatever card or value it is given.
/// </summary>
public class CombatStatusEffectDefault : ICombatStatusEffect
{
    public void DoEffect(CombatCard target, int value)
    {
        // intentionally null
    }

    public void StopEffect(CombatCard target, int value)
    {
        // intentionally null
    }
}
