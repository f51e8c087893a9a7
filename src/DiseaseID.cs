public enum DiseaseID
{
    EarHurt,
    Fever,
    Snuffle,
    TiredEyes,
    ToothPain
}
