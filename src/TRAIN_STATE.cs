/// <summary>
/// Train phases; the sound logic checks only Station and PullOut.
/// </summary>
public enum TRAIN_STATE { GameStart, Travel, Station, PullIn, PullOut}
