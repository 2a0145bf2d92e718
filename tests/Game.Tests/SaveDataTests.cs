/*
 * Checks the save manager through its static load and save calls. Loading creates the three data
 * files. A field that is saved and then changed in memory comes back from disk on the next load.
 * The stored text does not show field names in readable form.
 */
using System.IO;
using Xunit;

namespace Game.Tests
{
  /// <summary>The save file: three encrypted files under GAME_DATA_PATH/Data.</summary>
  public class SaveDataTests : GameTest
  {
    [Fact]
    public void AChangedFieldSavedAndLoadedAgainComesBackFromEncryptedFiles()
    {
      SaveDataManager.LoadPurchaseData();
      SaveDataManager.LoadGeneralData();
      SaveDataManager.LoadHighscoreData();
      foreach (string name in new[] { "GeneralData", "HighscoreData", "mDat" })
        Assert.True(File.Exists(Path.Combine(DataPath, "Data", name + ".txt")), name);
      Assert.Equal(1, SaveDataManager.GeneralData.CurrentStage);
      Assert.Equal(Difficulty.Normal, SaveDataManager.GeneralData.CurrentDifficulty);

      SaveDataManager.GeneralData.CurrentStage = 7;
      SaveDataManager.SaveGeneralData();
      // Overwriting the value after the save proves that the 7 read back comes from the file and
      // not from memory.
      SaveDataManager.GeneralData.CurrentStage = 2;
      SaveDataManager.LoadGeneralData();

      Assert.Equal(7, SaveDataManager.GeneralData.CurrentStage);
      string file = File.ReadAllText(Path.Combine(DataPath, "Data", "GeneralData.txt"));
      Assert.DoesNotContain("CurrentStage", file);
    }

    [Fact]
    public void PurchasesMadeOnAnotherDeviceAreWiped()
    {
      SaveDataManager.LoadPurchaseData();
      SaveDataManager.PurchaseData.UniqueID = "another-device";
      SaveDataManager.PurchaseData.ContinueUnlimitedBought = true;
      SaveDataManager.SavePurchaseData();

      // Reloading a record with a foreign UniqueID clears the purchase and rebinds the record to
      // this device's identifier.
      SaveDataManager.LoadPurchaseData();

      Assert.False(SaveDataManager.PurchaseData.ContinueUnlimitedBought);
      Assert.Equal(UnityEngine.SystemInfo.deviceUniqueIdentifier, SaveDataManager.PurchaseData.UniqueID);
    }
  }
}
