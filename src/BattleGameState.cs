/// <summary>
/// Stages of a battle.
/// </summary>
public enum BattleGameState
{
    None,
    Ready,
    Playing,
    GameOver,
}
