/// <summary>
/// The game's screens: the main menu, a run, paused, the end screen, the capture view and game over.
/// </summary>
public enum GameState {START, RUNTIME, PAUSE, END, CAPTURE, GAMEOVER}
