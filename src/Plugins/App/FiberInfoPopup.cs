/*
 * Shows an inventory fiber with the generic fiber name and an upgrade button that opens the
 * UpgradePopup screen. The button is disabled and recolored when the fiber's ID is 4.
 */
using UnityEngine;

public class FiberInfoPopup : CachedMonoBehaviour
{
    public FiberListItem fiber;
    public UILabel fiberName;
    public UILabel desc;
    public UIButton upgradeButton;
    public Color disassembleActiveColor;
    public Color disassembleDeacitveColor;

    public void SetFiber(EncInvenItem fib)
    {
        fiber.SetFiber(fib);

        fiberName.text = Localization.Get("sortid20");

        bool binactive = fib.ID == 4u;

        upgradeButton.isEnabled = !binactive;
        upgradeButton.GetComponent<UISprite>().color = !binactive ? disassembleActiveColor : disassembleDeacitveColor;
    }

    public void OnFiberUpgrade()
    {
        SingletonMonoBehaviour<UIManager>.Instance.OpenStackableUI("UpgradePopup", "4", null);
    }
}
