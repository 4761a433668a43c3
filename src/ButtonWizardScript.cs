/*
 * Shows a wizard button's coin cost. On each UpdateVisibility call it makes the button clickable
 * only while no wizard is active and the player has at least that many coins.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonWizardScript : MonoBehaviour
{
    public int Cost;
    public float Units;
    public Text TextCost;

    Button button;

    void Start()
    {
        TextCost.text = Cost.ToString();
    }

    public void UpdateVisibility(PlayerData pD, GameScript scriptGame)
    {
        button = GetComponent<Button>();

        if (scriptGame.WizardActive())
        {
            button.interactable = false;
            return;

        }

        if (pD.CanAfford(Cost))
        {
            button.interactable = true;
        }
        else
        {
            button.interactable = false;
        }

    }
}
