/*
 * Checks cycle generation and product unlocking on the game's resolved services.
 * GameData.CycleNumber is set before each RegenerateNewCycle call: rounds 0 to 2 must give fixed
 * character and disease pairs, and round 3 a generated mix of five patients with six distinct
 * available products. Unlocking must take products from the lowest open cycle first.
 */
using System.Linq;
using Common.Cycle;
using Xunit;

public class CycleTests : GameTest
{
    [Fact]
    public void ScriptedRoundsThenGeneratedRoundsOfFivePatients()
    {
        var gameData = Resolve<GameData>();
        var holder = Resolve<GameplayCycleHolder>();
        var expected = new[]
        {
            new[] { (CharacterID.Shurup, DiseaseID.TiredEyes), (CharacterID.Gonya, DiseaseID.Fever) },
            new[] { (CharacterID.Shurup, DiseaseID.EarHurt), (CharacterID.Noodik, DiseaseID.Fever), (CharacterID.Sazhik, DiseaseID.TiredEyes) },
            new[] { (CharacterID.Shurup, DiseaseID.TiredEyes), (CharacterID.Noodik, DiseaseID.Snuffle), (CharacterID.Gonya, DiseaseID.Fever), (CharacterID.Cupcake, DiseaseID.EarHurt) },
        };
        // Rounds 0, 1 and 2 give 2, 3 and 4 patients, in exactly the listed order.
        for (var round = 0; round < 3; round++)
        {
            gameData.CycleNumber = round;
            holder.RegenerateNewCycle();
            Assert.Equal(expected[round], holder.CurrentCycle.DiseaseConfigs.Select(c => (c.Character, c.Disease)));
        }

        gameData.CycleNumber = 3;
        holder.RegenerateNewCycle();
        var cycle = holder.CurrentCycle;
        Assert.Equal(5, cycle.DiseaseConfigs.Select(c => c.Character).Distinct().Count());
        Assert.Equal(5, cycle.DiseaseConfigs.Select(c => c.Disease).Distinct().Count());
        // Sorted by enum value, the five content types must read one Free, two Ads and two InApp.
        Assert.Equal(new[] { ContentType.Free, ContentType.Ads, ContentType.Ads, ContentType.InApp, ContentType.InApp },
            cycle.DiseaseConfigs.Select(c => c.ContentType).OrderBy(t => t));
        var products = Resolve<ProductsConfigHolder>();
        Assert.Equal(6, cycle.ProductsToCollect.Distinct().Count());
        Assert.All(cycle.ProductsToCollect, p => Assert.True(products.GetConfigForProduct(p).IsAvailavle));
    }

    [Fact]
    public void ProductsUnlockFromTheLowestOpenCycleFirst()
    {
        var products = Resolve<ProductsConfigHolder>();
        // The first two unlocks both come from open cycle 1, and only then does cycle 2 come up.
        var first = products.GetProductForUnlock();
        Assert.Equal(1, first.OpenCycleNumber);
        first.UnlockProduct();
        Assert.Equal(1, products.GetProductForUnlock().OpenCycleNumber);
        products.GetProductForUnlock().UnlockProduct();
        Assert.Equal(2, products.GetProductForUnlock().OpenCycleNumber);
    }
}
