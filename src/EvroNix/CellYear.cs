/*
 * A year cell acting as a button. A click saves its year under AgeModule's prefs key, resets every
 * cell in AgeModule's list, highlights itself in blue with white text, and shows the play button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EvroNix
{
	public class CellYear : MonoBehaviour 
	{
        public int year;
        public Text text;
		public Image image;

		void Awake()
		{
            image = GetComponent<Image>();
            text = GetComponentInChildren<Text>();
        }
		
        public void OnClick()
        {

			PlayerPrefs.SetInt ( AgeModule.Instance.playerPrefsTag,  year  );
			PlayerPrefs.Save();

			foreach(CellYear cell in AgeModule.Instance.cells)
			{
				// Alpha is carried over, so any fade set elsewhere survives the reset.
				cell.image.color = new Color ( 1F, 1F, 1F, cell.image.color.a );
				cell.text.color = new Color ( 0, 0, 0, cell.text.color.a );
			}

			image.color = new Color ( 0, 0, 1, image.color.a );
			text.color = new Color ( 1, 1, 1, text.color.a );

			AgeModule.Instance.playButton.gameObject.SetActive (true);
        }
	}
}
