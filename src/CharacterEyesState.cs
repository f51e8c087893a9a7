public enum CharacterEyesState
{
    Opened,
    Opening,
    Closing,
    Closed
}
