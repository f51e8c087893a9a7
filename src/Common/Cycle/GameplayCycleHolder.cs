/*
 * Owns the current gameplay cycle and creates it lazily on the first read of CurrentCycle. A new
 * cycle is the predefined one matching GameData.CycleNumber if there is one; otherwise it is
 * generated from the characters config with a random pick of available products. Initialize, the
 * Zenject IInitializable hook, fills the predefined list. Until then the list is empty, so any
 * cycle built earlier is generated. RegenerateNewCycle replaces the current cycle using whatever
 * cycle number GameData holds at that moment.
 */
using Common.Configs;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace Common.Cycle
{
    public class GameplayCycleHolder : IInitializable
    {
        private const int PRODUCT_COUNT_TO_COLLECT = 6;
        
        [Inject] private CharactersConfig _charactersConfig;
        [Inject] private GameData _gameData;
        [Inject] private ProductsConfigHolder _productConfig;

        private GameplayCycle _currentCycle;
        /// <summary>
        /// The first read creates and caches a cycle. Later reads return that same object until
        /// RegenerateNewCycle runs.
        /// </summary>
        public GameplayCycle CurrentCycle => _currentCycle ?? (_currentCycle = GetNewCycle());

        public void RegenerateNewCycle()
        {
            _currentCycle = GetNewCycle();
        }

        private GameplayCycle GetNewCycle()
        {
            // A matching predefined cycle is returned as the same instance every time, so its
            // disease entries keep the healed and declined flags from any earlier use of that
            // cycle number.
            var specialCycle = _predefinedCycles
                .Find(obj => obj.CycleNumber == _gameData.CycleNumber);
            if (specialCycle != null)
            {
                _currentCycle = specialCycle;
                return _currentCycle;
            }
            
            _currentCycle = GenerateNewCycle();
            return _currentCycle;
        }

        private GameplayCycle GenerateNewCycle()
        {
            // Each generated entry is turned into a new GameplayCycleConfig, so all of its runtime
            // flags start false.
            var diseasesList = _charactersConfig.GenerateGameplayCycle(2, 2, 1)
                .Select(obj => new GameplayCycleConfig(
                    obj.Character, obj.Disease, obj.ContentType)).ToList();

            // Products are every ProductID except None whose config is available, shuffled by a
            // random sort key and cut to six. With fewer than six available, Take returns all of
            // them. Generated cycles always set the rain-and-cats flag to true.
            return new GameplayCycle(_gameData.CycleNumber, 
                Enum.GetValues(typeof(ProductID)).Cast<ProductID>()
                    .Where(obj => obj != ProductID.None && _productConfig.GetConfigForProduct(obj).IsAvailavle)
                    .OrderBy(obj => UnityEngine.Random.Range(0, 1f)).Take(PRODUCT_COUNT_TO_COLLECT).ToList(), diseasesList, true);
        }

        /// <summary>
        /// Empty until Initialize runs, so GetNewCycle finds no match before then.
        /// </summary>
        private List<GameplayCycle> _predefinedCycles = new List<GameplayCycle>();

        public void Initialize()
        {
            // Predefined cycles 0, 1 and 2 fix their character-disease pairs (2, 3 and 4 entries)
            // and take content types from the characters config. Their products are still random,
            // picked once here at initialization.
            _predefinedCycles = new List<GameplayCycle>
            {
                new GameplayCycle(0,
                    Enum.GetValues(typeof(ProductID)).Cast<ProductID>()
                        .Where(obj => obj != ProductID.None && _productConfig.GetConfigForProduct(obj).IsAvailavle)
                        .OrderBy(obj => UnityEngine.Random.Range(0, 1f)).Take(PRODUCT_COUNT_TO_COLLECT).ToList(), new List<GameplayCycleConfig>
                    {
                        new GameplayCycleConfig(CharacterID.Shurup, DiseaseID.TiredEyes, _charactersConfig.GetContentTypeFor(CharacterID.Shurup, DiseaseID.TiredEyes)),
                        new GameplayCycleConfig(CharacterID.Gonya, DiseaseID.Fever, _charactersConfig.GetContentTypeFor(CharacterID.Gonya, DiseaseID.Fever))
                    }, true),
                new GameplayCycle(1,
                    Enum.GetValues(typeof(ProductID)).Cast<ProductID>()
                        .Where(obj => obj != ProductID.None && _productConfig.GetConfigForProduct(obj).IsAvailavle)
                        .OrderBy(obj => UnityEngine.Random.Range(0, 1f)).Take(PRODUCT_COUNT_TO_COLLECT).ToList(), new List<GameplayCycleConfig>
                    {
                        new GameplayCycleConfig(CharacterID.Shurup, DiseaseID.EarHurt, _charactersConfig.GetContentTypeFor(CharacterID.Shurup, DiseaseID.EarHurt)),
                        new GameplayCycleConfig(CharacterID.Noodik, DiseaseID.Fever, _charactersConfig.GetContentTypeFor(CharacterID.Noodik, DiseaseID.Fever)),
                        new GameplayCycleConfig(CharacterID.Sazhik, DiseaseID.TiredEyes, _charactersConfig.GetContentTypeFor(CharacterID.Sazhik, DiseaseID.TiredEyes)),
                    }, true),
                new GameplayCycle(2,
                    Enum.GetValues(typeof(ProductID)).Cast<ProductID>()
                        .Where(obj => obj != ProductID.None && _productConfig.GetConfigForProduct(obj).IsAvailavle)
                        .OrderBy(obj => UnityEngine.Random.Range(0, 1f)).Take(PRODUCT_COUNT_TO_COLLECT).ToList(),
                    new List<GameplayCycleConfig>
                    {
                        new GameplayCycleConfig(CharacterID.Shurup, DiseaseID.TiredEyes, _charactersConfig.GetContentTypeFor(CharacterID.Shurup, DiseaseID.TiredEyes)),
                        new GameplayCycleConfig(CharacterID.Noodik, DiseaseID.Snuffle, _charactersConfig.GetContentTypeFor(CharacterID.Noodik, DiseaseID.Snuffle)),
                        new GameplayCycleConfig(CharacterID.Gonya, DiseaseID.Fever, _charactersConfig.GetContentTypeFor(CharacterID.Gonya, DiseaseID.Fever)),
                        new GameplayCycleConfig(CharacterID.Cupcake, DiseaseID.EarHurt, _charactersConfig.GetContentTypeFor(CharacterID.Cupcake, DiseaseID.EarHurt)),
                    }, true)
            };
        }
    }
}
