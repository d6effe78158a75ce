/*
 * Shows the player ship's shield, health and cargo as UI images, one chunk per point, each placed
 * under its holder. The Instantiate methods fill the chunk lists. The Update methods fade out
 * every chunk whose index is at or above the current value, then null its slot so it is faded only
 * once. ReplenishShield refills the null shield slots below the current value. AddCargo adds a
 * cargo button, raises currentCapacity, and asks ShipControls for the beam message once the hold
 * is full.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ShipUI : MonoBehaviour
{
    private ShipStats shipInfo;

    public List<Image> healthParts;

    public Image healthChunkImage;

    public RectTransform healthHolder;

    public Button blueMan;

    public Button yellowMan;

    public RectTransform cargoHolder;

    public List<Image> shieldParts;

    public Image shieldChunkImage;

    public RectTransform shieldHolder;

    void Awake ()
    {
        // Needs an object tagged "Player" that carries ShipStats, and every other method here
        // relies on this lookup having run: in Awake, it has run before ShipStats' Start builds
        // the chunks.
        shipInfo = GameObject.FindGameObjectWithTag("Player").GetComponent<ShipStats>();
    }

    public void InstantiateShield()
    {
        for (int i = 0; i < shipInfo.shield; i++)
        {
            Image healthChunk = Instantiate(shieldChunkImage);
            healthChunk.transform.SetParent(shieldHolder.transform);
            // SetParent keeps the world transform by default, which can leave the chunk scaled by
            // the canvas, so the local scale is reset to one.
            healthChunk.transform.localScale = new Vector3 (1f, 1f, 1f);
            shieldParts.Add(healthChunk);
        }
    }

    public void ReplenishShield() {
        // Indexes shieldParts directly, so the list must already hold at least shipInfo.shield
        // slots, as InstantiateShield leaves it.
        for (int i = 0; i < shipInfo.shield; i++) {
            if (shieldParts[i] == null) {
                shieldParts[i] = Instantiate (shieldChunkImage);
                shieldParts[i].transform.SetParent (shieldHolder.transform);
                shieldParts[i].transform.localScale = new Vector3 (1f, 1f, 1f);
            }
        }
    }

    public void UpdateShield() {
        for (int i = 0; i < shieldParts.Count; i++) {
            // With shield 2 and five chunks, indexes 2, 3 and 4 fade; the slot test uses Unity's
            // null check, skipping slots already cleared.
            if (shipInfo.shield < (i + 1) && shieldParts[i]) {
                shieldParts[i].GetComponent<FadeInUI>().StartLerp();
                shieldParts[i] = null;
            }
        }
    }

    public void InstantiateHealth()
    {
        for (int i = 0; i < shipInfo.health; i++)
        {
            Image healthChunk = Instantiate(healthChunkImage);
            healthChunk.transform.SetParent(healthHolder.transform);
            healthChunk.transform.localScale = new Vector3 (1f, 1f, 1f);
            healthParts.Add(healthChunk);
        }
    }

    public void UpdateHealth() {
        for (int i = 0; i < healthParts.Count; i++) {
            if (shipInfo.health < (i + 1) && healthParts[i]) {
                healthParts[i].GetComponent<FadeInUI>().StartLerp();
                healthParts[i] = null;
            }
        }
    }

    /// <summary>
    /// Any colour other than "Yellow" or "Blue" adds nothing, but still reaches the print and the
    /// capacity check.
    /// </summary>
    public void AddCargo (string colour) {
        if (colour == "Yellow") {
            Button yellow = Instantiate (yellowMan);
            yellow.transform.SetParent (cargoHolder.transform);
            yellow.transform.localScale = new Vector3 (1f, 1f, 1f);

            shipInfo.currentCapacity++;
        }
        else if (colour == "Blue") {
            Button blue = Instantiate (blueMan);
            blue.transform.SetParent (cargoHolder.transform);
            blue.transform.localScale = new Vector3 (1f, 1f, 1f);

            shipInfo.currentCapacity++;
        }


        print (shipInfo.capacity + " " + shipInfo.currentCapacity);

        // The test is equality, so the message only appears when the count lands exactly on
        // capacity and the stored flag is false.
        if (shipInfo.currentCapacity == shipInfo.capacity && !PlayerPrefsX.GetBool("shownBeamMessage")) {
            shipInfo.GetComponent<ShipControls>().CreateBeamMessage();
        }
    }
}
