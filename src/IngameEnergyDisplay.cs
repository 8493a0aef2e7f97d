using UnityEngine;
using UnityEngine.UI;

public class IngameEnergyDisplay : MonoBehaviour {
    public int criticalLevel = 2; //level of energy when the numbers starts flashing
    public Text displayText;
    public float colorChangeFrequency;


    private Color defaultColor;
    private Color currentColor;

    private int currentEnergyAmount;
    private float timer;

    private void Awake() {
        defaultColor = displayText.color;
        currentColor = defaultColor;
    }

    public void SetEnergyLevel(int amount) {
        displayText.text = amount.ToString();
        currentEnergyAmount = amount;
    }

    /// <summary>
    /// At or below criticalLevel the text alternates between red and its default colour every
    /// colorChangeFrequency seconds; above it the text keeps its default colour.
    /// </summary>
    public void Update() {
        if (currentEnergyAmount <= criticalLevel) {
            if (timer >= colorChangeFrequency) {
                timer = 0;

                if (currentColor == Color.red) {
                    currentColor = defaultColor;
                    displayText.color = defaultColor;
                } else {
                    currentColor = Color.red;
                    displayText.color = Color.red;
                }
            }
            timer += Time.deltaTime;
        } else {
            currentColor = defaultColor;
            displayText.color = defaultColor;
        }
    }
}
