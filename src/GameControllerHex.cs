/// <summary>
/// The hex game: nothing starts one (GameData.isHex is never set true), so it is the square game.
/// </summary>
public class GameControllerHex : GameController
{
}
