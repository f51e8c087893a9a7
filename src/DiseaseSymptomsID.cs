public enum DiseaseSymptomsID
{
    None,
    HotHead,
    Sweat,
    SnuffleNose,
    TiredEyes,
    ToothPain,
    CottonInEar
}
