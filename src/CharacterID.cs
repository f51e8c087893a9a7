public enum CharacterID
{
    Shurup,
    Gonya,
    Noodik,
    Cupcake,
    Sazhik
}
