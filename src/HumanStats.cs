/*
 * Keeps a walker's health and reacts to hits. TakeDamage plays the hurt animation through
 * HumanMovement and may trigger fleeing. It also eases the boss health bar toward the new ratio
 * and calls CreateDeath at zero. Boss walkers look up a Boss Health Holder under the Canvas object
 * at Start and are left in place at death. Other walkers are destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HumanStats : MonoBehaviour
{
	public int health;
	public int prevHealth;
	public int scoreValue;

	HumanMovement humanAnimations;
	ShipStats shipInfo;

	bool isBoss;

	Image bossHealthImage;

	int fullHealth;

	void Start ()
	{
		// Used as the bar's denominator, e.g. 12 of 30 health fills 0.4.
		fullHealth = health;

		isBoss = GetComponent<HumanMovement> ().isBoss;
		prevHealth = health;
		humanAnimations = GetComponent<HumanMovement> ();
		if (!humanAnimations.isIntro) {
			shipInfo = GameObject.FindGameObjectWithTag ("Player").GetComponent<ShipStats> ();
		}

		SetupBoss ();
	}

	void SetupBoss(){
		if (isBoss) {
			if (GameObject.Find ("Canvas").transform.Find ("Boss Health Holder")) {
				GameObject.Find ("Canvas").transform.Find ("Boss Health Holder").gameObject.SetActive (true);
				bossHealthImage = GameObject.Find ("Canvas").transform.Find ("Boss Health Holder").GetChild (2).GetComponent<Image> ();
			}
		}
	}

	void EffectHealthBar(){
		// SetupBoss leaves the image unset when the canvas has no boss health holder.
		if (!isBoss || !bossHealthImage) {
			return;
		}
		// Each frame moves the fill by elapsed / 0.2 of the remaining gap, so it reaches the
		// target quickly.
		StartCoroutine (FadeOut (bossHealthImage.fillAmount, (float)health / (float)fullHealth, 0.2f));
		// Shakes only when no iTween is already on the holder, so rapid hits don't stack shakes.
		if (!bossHealthImage.transform.parent.GetComponent<iTween> ()) {
			iTween.ShakePosition (bossHealthImage.transform.parent.gameObject, new Vector3 (0.1f, 0.1f, 0f), 0.1f);
			iTween.ShakeScale (bossHealthImage.transform.parent.gameObject, new Vector3 (0.05f, 0.05f, 0f), 0.1f);
		}
	}

	IEnumerator FadeOut(float alphaStart, float alphaFinish, float time){
		if (bossHealthImage == null) {
			yield return null;
		}
		float elapsedTime = 0.0f;

		bossHealthImage.fillAmount = alphaStart;

		while(elapsedTime < time){
			bossHealthImage.fillAmount = Mathf.Lerp (bossHealthImage.fillAmount, alphaFinish, elapsedTime / time);
			elapsedTime += Time.deltaTime;

			yield return new WaitForEndOfFrame ();
		}
	}

    void OnFillUpdated(float value){
        bossHealthImage.fillAmount = value;
    }

	public void TakeDamage (int damage)
	{
		humanAnimations.PlayDamagedAnimation ();

		health -= damage;
		// prevHealth lags one hit, so each test fires when this hit crosses 15, 10 or 5, e.g. 17
		// minus 3 crosses 15. A hit crossing several thresholds still makes one call.
		if ((prevHealth > 15 && health <= 15) || (prevHealth > 10 && health <= 10) || (prevHealth > 5 && health <= 5)) {
			humanAnimations.CheckIfFleeing ();
		}
		prevHealth -= damage;

		EffectHealthBar ();

		if (health <= 0) {
			humanAnimations.CreateDeath ();
			// A boss survives here; CreateDeath switches it to fleeing instead.
			if (!isBoss) {
				Destroy (gameObject);
			}
		}
	}

	public void AbsorbHuman ()
	{
		Destroy (gameObject);
	}
}
