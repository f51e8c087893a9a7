/*
 * Holds one gameplay cycle: its number, the products to collect, the disease entry for each
 * character and a rain-and-cats flag. The current disease and cycle completion are not stored.
 * Each read works them out from the disease entries, so changes to an entry's Healed or
 * DeclineHealing flag show through at once. CurrentCharacter is set from outside and picks both
 * the scene and the disease.
 */
using System.Collections.Generic;

namespace Common.Cycle
{
    public class GameplayCycle 
    {
        private readonly Dictionary<CharacterID, LevelId> _charactersLevels;

        private readonly int _cycleNumber;
        /// <summary>
        /// Throws KeyNotFoundException for any character missing from the five-entry map built in
        /// the constructor.
        /// </summary>
        public LevelId CurrentCharacterScene => _charactersLevels[_currentCharacter];
        public int CycleNumber => _cycleNumber;

        private readonly List<ProductID> _productsToCollect;
        public List<ProductID> ProductsToCollect => _productsToCollect;

        private bool _withRainAndCatsHeal;
        public bool WithRainAndCatsHeal => _withRainAndCatsHeal;

        private CharacterID _currentCharacter;
        public CharacterID CurrentCharacter
        {
            get => _currentCharacter;
            set => _currentCharacter = value;
        }

        private DiseaseID _currentDisease;

        /// <summary>
        /// Find returns null when the current character has no unhealed entry, so a read then
        /// throws NullReferenceException. With several unhealed entries for that character, the
        /// first in list order wins.
        /// </summary>
        public DiseaseID CurrentDisease =>
            _diseaseConfigs.Find(obj => obj.Healed == false && obj.Character == _currentCharacter).Disease;

        private readonly List<GameplayCycleConfig> _diseaseConfigs;
        public List<GameplayCycleConfig> DiseaseConfigs => _diseaseConfigs;

        /// <summary>
        /// False for a null or empty list. For example, entries that are healed, declined and
        /// pending give false until the third is healed or declined.
        /// </summary>
        public bool CycleComplete => _diseaseConfigs.IsNullOrEmpty() == false &&
                                     _diseaseConfigs.TrueForAll(disease => disease.Healed || disease.DeclineHealing);
        
        public GameplayCycle(int cycleNumber, List<ProductID> products, List<GameplayCycleConfig> diseaseConfigs, bool withRainAndCatsHeal)
        {
            _cycleNumber = cycleNumber;
            _productsToCollect = products;
            _diseaseConfigs = diseaseConfigs;
            _withRainAndCatsHeal = withRainAndCatsHeal;
            
            _charactersLevels = new Dictionary<CharacterID, LevelId>
            {
                {CharacterID.Cupcake, LevelId.LapaRoom},
                {CharacterID.Gonya, LevelId.GonyaRoom},
                {CharacterID.Noodik, LevelId.NudikRoom},
                {CharacterID.Shurup, LevelId.ShurupRoom},
                {CharacterID.Sazhik, LevelId.SajikRoom}
            };
        }
    }
}
