/*
 * Counts ShowtimePreLogo down by frame time, then every frame hides PreLogo and shows PostLogo if
 * one is assigned.
 */
using UnityEngine;

public class ChangeLogo : MonoBehaviour {

	public GameObject PreLogo;
    public GameObject PostLogo;
    public float ShowtimePreLogo = 2f;

    void Update() {
		ShowtimePreLogo -= Time.deltaTime; 
        if (ShowtimePreLogo <= 0)
        {
            PreLogo.SetActive(false);
            if (PostLogo)
            {
                PostLogo.SetActive(true);
            }
        }
    }
}
