/// <summary>
/// The four phases of a game: menu, tutorial, play and game over.
/// </summary>
public enum GameStates
{
    MainMenu,
    Tutorial,
    Play,
    GameOver
}
