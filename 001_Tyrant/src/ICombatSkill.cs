/// <summary>
/// Plays a combat action, or a card's block with a skill id and value.
/// </summary>
public interface ICombatSkill
{
    void DoSkill(ServiceCombatActionData action);
    void DoBlock(CombatCard blockCard, string skillID, int value);
}
