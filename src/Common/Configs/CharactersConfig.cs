/*
 * Holds a fixed table of character and disease pairs, each tagged free, ads or in-app, and builds
 * a shuffled play cycle from it. Initialize must run before either query, because the list is only
 * created there. GenerateGameplayCycle picks in-app pairs first, then ads, then free, never
 * repeating a character or a disease within one cycle, and ends a stage early when no pair fits.
 */
namespace Common.Configs
{
  using System.Collections.Generic;
  using System.Linq;
  using UnityEngine;
  using Zenject;
  using CharacterDiseaseConfig = Common.Cycle.GameplayCycleConfig;

  public class CharactersConfig : IInitializable
  {
    private List<CharacterDiseaseConfig> _allDiseaseConfigs;

    public List<CharacterDiseaseConfig> AllDiseaseConfigs => _allDiseaseConfigs;

    public void Initialize()
    {
      // Five characters each get all five diseases, and all of a character's pairs share one
      // content type: one free character, two ads and two in-app.
      _allDiseaseConfigs = new List<CharacterDiseaseConfig>
      {
        new CharacterDiseaseConfig(CharacterID.Shurup,DiseaseID.EarHurt,ContentType.Free),
        new CharacterDiseaseConfig(CharacterID.Shurup,DiseaseID.Fever,ContentType.Free),
        new CharacterDiseaseConfig(CharacterID.Shurup,DiseaseID.Snuffle,ContentType.Free),
        new CharacterDiseaseConfig(CharacterID.Shurup,DiseaseID.TiredEyes,ContentType.Free),
        new CharacterDiseaseConfig(CharacterID.Shurup,DiseaseID.ToothPain,ContentType.Free),

        new CharacterDiseaseConfig(CharacterID.Gonya,DiseaseID.EarHurt,ContentType.Ads),
        new CharacterDiseaseConfig(CharacterID.Gonya,DiseaseID.Fever,ContentType.Ads),
        new CharacterDiseaseConfig(CharacterID.Gonya,DiseaseID.Snuffle,ContentType.Ads),
        new CharacterDiseaseConfig(CharacterID.Gonya,DiseaseID.TiredEyes,ContentType.Ads),
        new CharacterDiseaseConfig(CharacterID.Gonya,DiseaseID.ToothPain,ContentType.Ads),

        new CharacterDiseaseConfig(CharacterID.Noodik,DiseaseID.EarHurt,ContentType.Ads),
        new CharacterDiseaseConfig(CharacterID.Noodik,DiseaseID.Fever,ContentType.Ads),
        new CharacterDiseaseConfig(CharacterID.Noodik,DiseaseID.Snuffle,ContentType.Ads),
        new CharacterDiseaseConfig(CharacterID.Noodik,DiseaseID.TiredEyes,ContentType.Ads),
        new CharacterDiseaseConfig(CharacterID.Noodik,DiseaseID.ToothPain,ContentType.Ads),

        new CharacterDiseaseConfig(CharacterID.Cupcake,DiseaseID.EarHurt,ContentType.InApp),
        new CharacterDiseaseConfig(CharacterID.Cupcake,DiseaseID.Fever,ContentType.InApp),
        new CharacterDiseaseConfig(CharacterID.Cupcake,DiseaseID.Snuffle,ContentType.InApp),
        new CharacterDiseaseConfig(CharacterID.Cupcake,DiseaseID.TiredEyes,ContentType.InApp),
        new CharacterDiseaseConfig(CharacterID.Cupcake,DiseaseID.ToothPain,ContentType.InApp),
        
        new CharacterDiseaseConfig(CharacterID.Sazhik,DiseaseID.EarHurt,ContentType.InApp),
        new CharacterDiseaseConfig(CharacterID.Sazhik,DiseaseID.Fever,ContentType.InApp),
        new CharacterDiseaseConfig(CharacterID.Sazhik,DiseaseID.Snuffle,ContentType.InApp),
        new CharacterDiseaseConfig(CharacterID.Sazhik,DiseaseID.TiredEyes,ContentType.InApp),
        new CharacterDiseaseConfig(CharacterID.Sazhik,DiseaseID.ToothPain,ContentType.InApp),
      };
    }

    public ContentType GetContentTypeFor(CharacterID character, DiseaseID disease)
    {
      // The pair must be in the table; every combination of the five listed characters and five
      // diseases is.
      return _allDiseaseConfigs.Find(obj => obj.Character == character && obj.Disease == disease).ContentType;
    }

    /// <summary>
    /// With the defaults 2, 2, 1: say Cupcake/Fever then Sazhik/Snuffle; the ads stage gives Gonya
    /// and Noodik two of the three diseases left, and the free stage gives Shurup the last one, so
    /// each disease appears once.
    /// </summary>
    public List<CharacterDiseaseConfig> GenerateGameplayCycle(int inappCount = 2, int adsCount = 2, int freeCount = 1)
    {
      var result = new List<CharacterDiseaseConfig>();

      // Each candidate must differ in character and in disease from every pick so far, which keeps
      // the characters and the diseases of a cycle distinct.
      while (result.FindAll(obj => obj.ContentType == ContentType.InApp).Count < inappCount)
      {
        var pair = _allDiseaseConfigs.FindAll(obj => obj.ContentType == ContentType.InApp && result.All(picked=>picked.Character != obj.Character) && result.All(picked=>picked.Disease != obj.Disease)).GetRandomItem();
        // A null pick ends this stage early, leaving fewer in-app pairs than asked.
        if (pair == null)
        {
          break;
        }

        result.Add(pair);
      }
      
      while (result.FindAll(obj => obj.ContentType == ContentType.Ads).Count < adsCount)
      {
        var pair = _allDiseaseConfigs.FindAll(obj => obj.ContentType == ContentType.Ads && result.All(picked=>picked.Character != obj.Character) && result.All(picked=>picked.Disease != obj.Disease)).GetRandomItem();
        if (pair == null)
        {
          break;
        }

        result.Add(pair);
      }
      
      // This loop also tries to bring the total up to the sum of all counts, but only from free
      // pairs; with one free character it adds at most one pair, so a short cycle stays short.
      while (result.FindAll(obj => obj.ContentType == ContentType.Free).Count < freeCount || result.Count < (freeCount+adsCount+inappCount))
      {
        var pair = _allDiseaseConfigs.FindAll(obj => obj.ContentType == ContentType.Free && result.All(picked=>picked.Character != obj.Character) && result.All(picked=>picked.Disease != obj.Disease)).GetRandomItem();
        if (pair == null)
        {
          break;
        }

        result.Add(pair);
      }

      // Sorting by a fresh random key per element shuffles the picks, so the play order does not
      // follow the stage order.
      return result.OrderBy(res => Random.Range(0f, 1f)).ToList();
    }
  }
}
