/*
 * Sets up one Pedia entry button. InitializeOnce wires its click to the given scene and loads its
 * icon by index. Initialize refreshes the lock overlay and the grey shading, treating the entry as
 * unlocked when it is saved as unlocked or when demo mode is on.
 */
using UnityEngine;

public class PediaItem : MonoBehaviour
{
    public int PediaIndex;
    public bool IsUnlocked;
    public UnitySpriteController Lock;
    public RGButton Button;
    public MagicCircleUI Circle;

    public void InitializeOnce(GameObject Scene)
    {
        Button.Target = Scene;
        Button.FunctionName = "PediaItem_Click";

        // The icon path is "Pedia/icon" followed by the index, e.g. index 3 loads Pedia/icon3.
        Button.SpriteController.CachedSprite.sprite = Resources.Load<Sprite>("Pedia/icon" + PediaIndex);
    }

    public void Initialize()
    {
        IsUnlocked = SaveDataManager.GeneralData.PediaStatus[PediaIndex] || SaveDataManager.DEMO_MODE;

        Lock.CachedGameObject.SetActive(!IsUnlocked);

        if (IsUnlocked)
        {
            Button.SpriteController.CachedSprite.material.SetFloat("_Grey", 0);
        }
        else
        {
            Button.SpriteController.CachedSprite.material.SetFloat("_Grey", 1);
        }
    }
}
