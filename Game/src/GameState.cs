/// <summary>Where the player is: WorldMode.gameState.</summary>
public enum GameState
{
    InTheHall,
    InTheRoom,
}
