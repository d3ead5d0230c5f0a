/*
 * Runs a step-by-step character makeover scene, where stepNumber, from -1 to 6, decides which main
 * option buttons are laid out and what touch or mouse input does each frame. Update routes input
 * by stepNumber and optionNumber: it paints a 512×512 mask texture on the face material, blends
 * makeup colors, moves puff and shower particles, and scrolls the sub-option panel. Button
 * handlers (SetRender, ChangeClothes, GetColor, SetTexture) swap renderers and textures and keep
 * the shown item per slot in lastRender. Most of them also call CharacterReactions, which may play
 * a random animation and sound, gated by isSpeaking. NextStep and PreviousStep change the step,
 * roll the sub-option panel up and rebuild the layout through StepChanges. TakePhoto hides objects
 * for a screenshot, and ScreenshotSaved brings them back.
 */
using UnityEngine;
using System.Collections;
using System;
#pragma warning disable CS0618 // Disable warning when some methods like Application.LoadLevel are obsolete (Unity 5.3)

public class MenuManager : MonoBehaviour
{
	/// <summary>
	/// Current makeover step. StepChanges handles -1 through 6, and Update only reacts per frame on
	/// steps 0, 2 and 6. subOptionsNumber has rows only for steps 0 to 5, so code that indexes it
	/// needs stepNumber in that range.
	/// </summary>
	public int stepNumber;
	/// <summary>
	/// Selected main option, or -1 for none. ShowSubOptions sets it, and NextStep and PreviousStep
	/// reset it to -1.
	/// </summary>
	public int optionNumber = -1;
	/// <summary>
	/// Distance the sub-option panel moves per frame in ShowSubOptions and HideSubOptions. The
	/// movement is counted per frame, not scaled by time.
	/// </summary>
	public float rollVelocity = 5.0f;
	public Color highLightColor;
	public Texture2D brush;
	public Texture2D remove;
	public Texture2D mask;
	public Texture2D actualFace;
	public Shader maskShader;
	public Shader makeUpShader;
	public AudioClip photoShotClip;
	public Transform SubOptionsMenu;
	public GameObject[] mainOptions;
	public GameObject[] subOptions;
	public GameObject[] screenshotDissapearObjects;
	public GameObject backOption;
	public GameObject nextOption;
	public GameObject photoImage;

	public ParticleSystem showerParticle;
	public ParticleSystem puffParticle;

	public Renderer character;
	public Material hairMaterial;
	public Material eyeMaterial;
	public Animation anim;
	public AudioClip[] animSounds;

	GameObject[] tickCols;

	public GameObject[] pickles;

	/// <summary>
	/// Target color that the lip, eyeshadow, cheek and eyebrow colors blend toward while dragging.
	/// GetColor sets it, and ShowSubOptions resets it to white.
	/// </summary>
	Color actualMakeUpColor = Color.white;
	int bgIndex = 0;

	/// <summary>
	/// Number of sub-option buttons, indexed [stepNumber, main option]. SetRender also treats a
	/// ButtonID equal to this count as the extra remove button, which clears the slot.
	/// </summary>
	int[,] subOptionsNumber;
	/// <summary>
	/// Mask painted by UpdateBurnedZone and bound to _MaskZone on material 4. Start, NextStep (when
	/// leaving step 0) and ActivatePaintMode reset it to all black.
	/// </summary>
	Texture2D burnedZone;

	/// <summary>
	/// ReadyToPaint is set by GetColor once a color is chosen and cleared by ShowSubOptions.
	/// maskPainter is set by ActivatePaintMode and enables the mask and fresh-water cases in
	/// Update.
	/// </summary>
	bool ReadyToPaint = false, maskPainter = false;
	/// <summary>
	/// isScrolling is true from a touch that begins on a GUIButtons of type 2 until that touch
	/// ends. isSpeaking blocks new random reactions until SpeakDelay clears it.
	/// </summary>
	bool isScrolling = false, isSpeaking = false;
	/// <summary>
	/// Scroll percent of the sub-option panel, kept between 0 and 1 before being passed to the
	/// scroll area.
	/// </summary>
	float actualScrollArea = 0;

	public ReflectionProbe reflection;
	public Background[] backgrounds;
	/// <summary>
	/// Currently shown renderer per slot ID, or null when the slot is empty. The SetRender
	/// overloads hide the previous entry before storing a new one.
	/// </summary>
	public Renderer[] lastRender;
	public Renderer[] clothes;
	public Renderer cucumberRender;

	/// <summary>
	/// Mouse position from the previous frame. The mouse makeup cases compare against it, so they
	/// paint only while the pointer actually moves.
	/// </summary>
	Vector3 previousMousePos;
	Vector3 lastPos;
	/// <summary>
	/// Starting positions of the first five main option buttons. StepChanges places each button at
	/// an offset from these, so layouts never drift between steps.
	/// </summary>
	Vector3[] originalPos;

	ContinuousMusic bgm;

	public Diffusion diffusion;

	public MicHandle mic;

	tk2dUIScrollableArea scroll;
	tk2dCamera camera2D;
	
	/// <summary>
	/// Unity entry point that wires scene references, builds the blank mask and lookup table, then
	/// lays out the current step. The lookup table must exist before StepChanges, because later
	/// handlers read it.
	/// </summary>
	void Start()
	{
		bgm = FindObjectOfType(typeof(ContinuousMusic)) as ContinuousMusic;

		ApplyBackgrounds(2);
		anim.CrossFade("Hello");
                // Random.Range with int arguments excludes the maximum, so this picks sound 1 or
                // 2.
                GetComponent<AudioSource>().PlayOneShot(animSounds[UnityEngine.Random.Range(1, 3)], 1);

		// Waits the Hello clip length minus one frame, so the cross-fade to idle starts just
		// before Hello ends.
		StartCoroutine(ReturnIdle(anim["Hello"].length - Time.deltaTime));

		diffusion.eventReceiver = gameObject;

		// The screenshot-saved event calls ScreenshotSaved, which restores the UI that TakePhoto
		// hid.
		ScreenshotManager.OnScreenshotSaved += ScreenshotSaved;
		scroll = FindObjectOfType(typeof(tk2dUIScrollableArea)) as tk2dUIScrollableArea;
		camera2D = FindObjectOfType(typeof(tk2dCamera)) as tk2dCamera;

		// Five entries are captured, so mainOptions must hold at least five buttons.
		// HighLightOption also loops over exactly five.
		originalPos = new Vector3[5];
		for (int i = 0; i < originalPos.Length; i++)
		{
			originalPos[i] = mainOptions[i].transform.position;
		}

		// Creates the mask and fills every pixel black. Apply uploads the pixels once, after the
		// loop, before the texture is bound to the face material (index 4, which also holds
		// _FaceMap).
		burnedZone = new Texture2D(512, 512, TextureFormat.ARGB32, false);
		for (int x = 0; x < burnedZone.height; x++)
		{
			for (int y = 0; y < burnedZone.width; y++)
			{
				burnedZone.SetPixel(x, y, Color.black);
			}
		}
		burnedZone.Apply();
		character.materials[4].SetTexture("_MaskZone", burnedZone);

		// Rows are steps 0 to 5 and columns are main options 0 to 4. For example, [4, 2] = 11
		// means step 4, option 2 shows eleven sub-option buttons.
		subOptionsNumber = new int[,]
		{
			{ 0, 4, 5, 0, 0 },
			{ 12, 6, 5, 12, 0 },
			{ 11, 11, 5, 5, 0 },
			{ 12, 8, 0, 0, 0 },
			{ 10, 5, 11, 3, 0 },
			{ 7, 4, 0, 0, 0 }
		};

		// Builds the button layout for whatever stepNumber the component starts with.
		StepChanges();
	}

	/// <summary>
	/// Returns the character to "Idle Long" after a delay. It runs after the greeting and after
	/// each reaction.
	/// </summary>
	IEnumerator ReturnIdle(float time)
	{
		yield return new WaitForSeconds(time);
		anim.CrossFade("Idle Long");
	}

	/// <summary>
	/// Per-frame input routing. On handhelds only the first touch is read, and other devices use
	/// the left mouse button. On step 6, the microphone state drives the talk and idle animations.
	/// </summary>
	void Update()
	{
		if (stepNumber == 6)
		{
			if (mic.state == VoiceStates.playing)
			{
				anim.CrossFade("Talk");
			}
			else if (mic.state == VoiceStates.idle)
			{
				if (anim.IsPlaying("Talk"))
				{
					anim.CrossFade("Idle Long");
				}
			}
		}
		//Android back
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			// Calls PreviousStep repeatedly until step 0. Each call reruns StepChanges and starts
			// another HideSubOptions coroutine. At step 0 or below, the main menu scene loads
			// instead.
			if (stepNumber > 0)
			{
				while (stepNumber > 0)
				{
					PreviousStep();
				}
			}
			else
			{
				Application.LoadLevel("MainMenu");
			}
		}

		if (SystemInfo.deviceType == DeviceType.Handheld && Input.touches.Length > 0)
		{
			//MOVE!!
			if ((Input.touches[0].phase == TouchPhase.Moved || Input.touches[0].phase == TouchPhase.Stationary) && isScrolling)
			{
				// Horizontal finger movement scrolls the panel. For example, a 20-pixel move to
				// the right in a 1/60 s frame lowers the percent by about 0.33, then it is clamped
				// to 0..1.
				actualScrollArea -= Input.touches[0].deltaPosition.x * Time.deltaTime;
				if (actualScrollArea > 1)
				{
					actualScrollArea = 1;
				}
				else if (actualScrollArea < 0)
				{
					actualScrollArea = 0;
				}
				scroll.SetScrollPercentWithoutEvent(actualScrollArea);
			}
			else if (Input.touches[0].phase == TouchPhase.Began && isScrolling == false)
			{
				// A touch that starts on a GUIButtons of type 2 switches into scroll mode for the
				// rest of that touch.
				RaycastHit hit;
				Ray checkCollision = camera2D.GetComponent<Camera>().ScreenPointToRay(Input.touches[0].position);
				if (Physics.Raycast(checkCollision, out hit) && hit.collider.GetComponent<GUIButtons>())
				{
					if (hit.collider.GetComponent<GUIButtons>().GetButtonType() == 2)
					{
						isScrolling = true;
					}
				}
			}
			else if (Input.touches[0].phase == TouchPhase.Ended && isScrolling)
			{
				isScrolling = false;
			}
			else if (Input.touches[0].phase == TouchPhase.Stationary || Input.touches[0].phase == TouchPhase.Began || Input.touches[0].phase == TouchPhase.Moved)
			{
				// While a touch is held and not scrolling, a GUIButtons of type 3 under it gets
				// MaintainClick every frame.
				RaycastHit hit;
				Ray checkCollision = camera2D.GetComponent<Camera>().ScreenPointToRay(Input.touches[0].position);
				if (Physics.Raycast(checkCollision, out hit) && hit.collider.GetComponent<GUIButtons>())
				{
					if (hit.collider.GetComponent<GUIButtons>().GetButtonType() == 3)
					{
						hit.collider.GetComponent<GUIButtons>().MaintainClick();
					}
				}
			}
			// Only steps 0 and 2 have per-frame painting behaviour, selected by optionNumber.
			switch (stepNumber)
			{
				case 0:		//Dirt option
				switch (optionNumber)
				{
					case 0:		//SOAP
					if (Input.touches[0].phase == TouchPhase.Began || Input.touches[0].phase == TouchPhase.Stationary || Input.touches[0].phase == TouchPhase.Moved)
					{
						// Hides any object named "Quad" that the touch ray hits.
						QuitGrainsMode(Camera.main.ScreenPointToRay(Input.touches[0].position));
					}
					break;
					case 1:		//BRUSH
					break;
					case 2:		//MASK
					if (maskPainter && (Input.touches[0].phase != TouchPhase.Ended))
					{
						// Adds the brush splat into the mask where the touch ray hits the face.
						UpdateBurnedZone(Camera.main.ScreenPointToRay(Input.touches[0].position), brush, false);
					}
					break;
					case 3:		//FRESH WATER
					if (maskPainter && Input.touches[0].phase != TouchPhase.Ended)
					{
						// Paints black where the remove splat has alpha, which clears mask pixels.
						// It starts the shower sound once and keeps it playing while the touch
						// lasts.
						UpdateBurnedZone(Camera.main.ScreenPointToRay(Input.touches[0].position), remove, true);
						if (!showerParticle.GetComponent<AudioSource>().isPlaying)
						{
							showerParticle.GetComponent<AudioSource>().Play();
						}
					}
					else
					{
						// On release, the shower particle is moved to the origin and its sound
						// stops.
						showerParticle.transform.position = Vector3.zero;
						if (showerParticle.GetComponent<AudioSource>().isPlaying)
						{
							showerParticle.GetComponent<AudioSource>().Stop();
						}
					}
					break;
					case 4:		//PUFF!!
					if (Input.touches[0].phase != TouchPhase.Ended)
					{
						Puff(Camera.main.ScreenPointToRay(Input.touches[0].position));
					}
					else
					{
						// Parks the puff particle at the origin when the touch ends.
						puffParticle.transform.position = Vector3.zero;
					}
					break;
					default:		//nothing...
					break;
				}
				break;
				case 2:		//MAKE UP OPTION
				switch (optionNumber)
				{
					case 0:		//LIP POINTS
					{
						if (ReadyToPaint)
						{
							if (Input.touches[0].phase == TouchPhase.Moved)
							{
								// Lerp by deltaTime moves the lip color a small share of the
								// remaining gap each moved frame. At 60 fps, a channel going from
								// 1 to 0 reaches about 0.983 after one frame.
								character.materials[6].color = Color.Lerp(character.materials[6].color, actualMakeUpColor, Time.deltaTime);
								anim.CrossFade("Color Lips");
							}
							else if (Input.touches[0].phase == TouchPhase.Ended)
							{
								// Releasing the touch asks for reaction 0 (Kiss), which plays only
								// if the random chance in CharacterReactions passes.
								CharacterReactions(0);
							}
						}
					}
					break;
					case 1:		//EYESHADOW
					{
						if (ReadyToPaint)
						{
							if (Input.touches[0].phase == TouchPhase.Moved)
							{
								// _MakeupColor_2 exists once ReplaceShader(false) has put the
								// makeup shader on material 4.
								character.materials[4].SetColor("_MakeupColor_2", Color.Lerp(character.materials[4].GetColor("_MakeupColor_2"), actualMakeUpColor, Time.deltaTime));
								anim.CrossFade("Color Eyeshadow");
							}
							else if (Input.touches[0].phase == TouchPhase.Ended)
							{
								// Random.Range(3, 24) yields 3 to 23, all of which map to "Cool"
								// or "Say" animations.
								CharacterReactions(UnityEngine.Random.Range(3, 24));
							}
						}
					}
					break;
					case 2:		//CHEEKS
					{
						if (ReadyToPaint)
						{
							if (Input.touches[0].phase == TouchPhase.Moved)
							{
								character.materials[4].SetColor("_MakeupColor_3", Color.Lerp(character.materials[4].GetColor("_MakeupColor_3"), actualMakeUpColor, Time.deltaTime));
							}
							else if (Input.touches[0].phase == TouchPhase.Ended)
							{
								CharacterReactions(UnityEngine.Random.Range(3, 24));
							}
						}
					}
					break;
					case 3:		//EYEBROWS
					{
						if (ReadyToPaint)
						{
							if (Input.touches[0].phase == TouchPhase.Moved)
							{
								character.materials[4].SetColor("_MakeupColor_1", Color.Lerp(character.materials[4].GetColor("_MakeupColor_1"), actualMakeUpColor, Time.deltaTime));
							}
							else if (Input.touches[0].phase == TouchPhase.Ended)
							{
								CharacterReactions(UnityEngine.Random.Range(3, 24));
							}
						}
					}
					break;
					default:		//nothing...
					break;
				}
				break;
				default:
				break;
			}
		}
		else
		{
			// Mouse version of the same routing. Button presses stand in for touch phases, and
			// painting requires both a held button and a moved pointer.
			switch (stepNumber)
			{
				case 0:		//Dirt option
				switch (optionNumber)
				{
					case 0:		//SOAP
					if (Input.GetMouseButton(0))
					{
						QuitGrainsMode(Camera.main.ScreenPointToRay(Input.mousePosition));
					}
					break;
					case 1:		//BRUSH
					break;
					case 2:		//MASK
					if (maskPainter && Input.GetMouseButton(0))
					{
						UpdateBurnedZone(Camera.main.ScreenPointToRay(Input.mousePosition), brush, false);
					}
					break;
					case 3:		//FRESH WATER
					if (maskPainter && Input.GetMouseButton(0))
					{
						UpdateBurnedZone(Camera.main.ScreenPointToRay(Input.mousePosition), remove, true);
						if (!showerParticle.GetComponent<AudioSource>().isPlaying)
						{
							showerParticle.GetComponent<AudioSource>().Play();
						}
					}
					else
					{
						showerParticle.transform.position = Vector3.zero;
						if (showerParticle.GetComponent<AudioSource>().isPlaying)
						{
							showerParticle.GetComponent<AudioSource>().Stop();
						}
					}
					break;
					case 4:		//PUFF!!
					if (Input.GetMouseButton(0))
					{
						Puff(Camera.main.ScreenPointToRay(Input.mousePosition));
					}
					else
					{
						puffParticle.transform.position = Vector3.zero;
					}
					break;
					default:		//nothing...
					break;
				}
				break;
				case 2:		//MAKE UP OPTION
				switch (optionNumber)
				{
					case 0:		//LIP POINTS
					{
						if (ReadyToPaint)
						{
							if (Input.mousePosition != previousMousePos && Input.GetMouseButton(0))
							{
								character.materials[6].color = Color.Lerp(character.materials[6].color, actualMakeUpColor, Time.deltaTime);
								anim.CrossFade("Color Lips");
							}
							else if (Input.GetMouseButtonUp(0))
							{
								CharacterReactions(0);
							}
						}
					}
					break;
					case 1:		//EYESHADOW
					{
						if (ReadyToPaint)
						{
							if (Input.mousePosition != previousMousePos && Input.GetMouseButton(0))
							{
								character.materials[4].SetColor("_MakeupColor_2", Color.Lerp(character.materials[4].GetColor("_MakeupColor_2"), actualMakeUpColor, Time.deltaTime));
								anim.CrossFade("Color Eyeshadow");
							}
							else if (Input.GetMouseButtonUp(0))
							{
								CharacterReactions(UnityEngine.Random.Range(3, 24));
							}
						}
					}
					break;
					case 2:		//CHEEKS
					{
						if (ReadyToPaint)
						{
							if (Input.mousePosition != previousMousePos && Input.GetMouseButton(0))
							{
								character.materials[4].SetColor("_MakeupColor_3", Color.Lerp(character.materials[4].GetColor("_MakeupColor_3"), actualMakeUpColor, Time.deltaTime));
							}
							else if (Input.GetMouseButtonUp(0))
							{
								CharacterReactions(UnityEngine.Random.Range(3, 24));
							}
						}
					}
					break;
					case 3:		//EYEBROWS
					{
						if (ReadyToPaint)
						{
							if (Input.mousePosition != previousMousePos && Input.GetMouseButton(0))
							{
								character.materials[4].SetColor("_MakeupColor_1", Color.Lerp(character.materials[4].GetColor("_MakeupColor_1"), actualMakeUpColor, Time.deltaTime));
							}
							else if (Input.GetMouseButtonUp(0))
							{
								CharacterReactions(UnityEngine.Random.Range(3, 24));
							}
						}
					}
					break;
					default:		//nothing...
					break;
				}
				break;
				default:
				break;
			}
			// Stored after the switch, so the next frame can detect whether the mouse moved.
			previousMousePos = Input.mousePosition;
		}
	}

	/// <summary>
	/// Plays a reaction animation and its sound, chosen by index. For indices below 24, it plays
	/// only when the character is not already speaking and a roll of 0..23 is under 5, which is 5
	/// chances in 24. Index 24 always plays "Say", whatever isSpeaking is. Index 0 plays "Kiss", 2
	/// to 6 play "Cool", and 7 to 24 play "Say". The sound is animSounds[reaction], so the array
	/// needs 25 entries.
	/// </summary>
	public void CharacterReactions(int reaction)
	{
		int ask = UnityEngine.Random.Range(0, 24);
		String animationName = String.Empty;
		if (!isSpeaking && (ask < 5) && (reaction < 24))
		{
			switch (reaction)
			{
				case 0:
				anim.CrossFade("Kiss", 0.3f);
				animationName = "Kiss";
                GetComponent<AudioSource>().PlayOneShot(animSounds[reaction], 1);
				break;
				case 2:
				anim.CrossFade("Cool", 0.3f);
				animationName = "Cool";
                GetComponent<AudioSource>().PlayOneShot(animSounds[reaction], 1);
				break;
				case 3:
				anim.CrossFade("Cool", 0.3f);
				animationName = "Cool";
                GetComponent<AudioSource>().PlayOneShot(animSounds[reaction], 1);
				break;
				case 4:
				anim.CrossFade("Cool", 0.3f);
				animationName = "Cool";
                GetComponent<AudioSource>().PlayOneShot(animSounds[reaction], 1);
				break;
				case 5:
				anim.CrossFade("Cool", 0.3f);
				animationName = "Cool";
                GetComponent<AudioSource>().PlayOneShot(animSounds[reaction], 1);
				break;
				case 6:
				anim.CrossFade("Cool", 0.3f);
				animationName = "Cool";
                GetComponent<AudioSource>().PlayOneShot(animSounds[reaction], 1);
				break;
				case 7:
				anim.CrossFade("Say", 0.3f);
				animationName = "Say";
                GetComponent<AudioSource>().PlayOneShot(animSounds[reaction], 1);
				break;
				case 8:
				anim.CrossFade("Say", 0.3f);
				animationName = "Say";
                GetComponent<AudioSource>().PlayOneShot(animSounds[reaction], 1);
				break;
				case 9:
				anim.CrossFade("Say", 0.3f);
				animationName = "Say";
                GetComponent<AudioSource>().PlayOneShot(animSounds[reaction], 1);
				break;
				case 10:
				anim.CrossFade("Say", 0.3f);
				animationName = "Say";
                GetComponent<AudioSource>().PlayOneShot(animSounds[reaction], 1);
				break;
				case 11:
				anim.CrossFade("Say", 0.3f);
				animationName = "Say";
                GetComponent<AudioSource>().PlayOneShot(animSounds[reaction], 1);
				break;
				case 12:
				anim.CrossFade("Say", 0.3f);
				animationName = "Say";
                GetComponent<AudioSource>().PlayOneShot(animSounds[reaction], 1);
				break;
				case 13:
				anim.CrossFade("Say", 0.3f);
				animationName = "Say";
                GetComponent<AudioSource>().PlayOneShot(animSounds[reaction], 1);
				break;
				case 14:
				anim.CrossFade("Say", 0.3f);
				animationName = "Say";
                GetComponent<AudioSource>().PlayOneShot(animSounds[reaction], 1);
				break;
				case 15:
				anim.CrossFade("Say", 0.3f);
				animationName = "Say";
                GetComponent<AudioSource>().PlayOneShot(animSounds[reaction], 1);
				break;
				case 16:
				anim.CrossFade("Say", 0.3f);
				animationName = "Say";
                GetComponent<AudioSource>().PlayOneShot(animSounds[reaction], 1);
				break;
				case 17:
				anim.CrossFade("Say", 0.3f);
				animationName = "Say";
                GetComponent<AudioSource>().PlayOneShot(animSounds[reaction], 1);
				break;
				case 18:
				anim.CrossFade("Say", 0.3f);
				animationName = "Say";
                GetComponent<AudioSource>().PlayOneShot(animSounds[reaction], 1);
				break;
				case 19:
				anim.CrossFade("Say", 0.3f);
				animationName = "Say";
                GetComponent<AudioSource>().PlayOneShot(animSounds[reaction], 1);
				break;
				case 20:
				anim.CrossFade("Say", 0.3f);
				animationName = "Say";
                GetComponent<AudioSource>().PlayOneShot(animSounds[reaction], 1);
				break;
				case 21:
				anim.CrossFade("Say", 0.3f);
				animationName = "Say";
                GetComponent<AudioSource>().PlayOneShot(animSounds[reaction], 1);
				break;
				case 22:
				anim.CrossFade("Say", 0.3f);
				animationName = "Say";
                GetComponent<AudioSource>().PlayOneShot(animSounds[reaction], 1);
				break;
				case 23:
				anim.CrossFade("Say", 0.3f);
				animationName = "Say";
                GetComponent<AudioSource>().PlayOneShot(animSounds[reaction], 1);
				break;
				case 24:
				anim.CrossFade("Say", 0.3f);
				animationName = "Say";
                GetComponent<AudioSource>().PlayOneShot(animSounds[reaction], 1);
				break;
			}
			// Marks the character as speaking for the clip length. SpeakDelay is started by name,
			// and ReturnIdle starts after the same length.
			isSpeaking = true;
			StartCoroutine("SpeakDelay", anim[animationName].length);
			StartCoroutine(ReturnIdle(anim[animationName].length));
		}
		else if (reaction == 24)
		{
			anim.CrossFade("Say", 0.3f);
			animationName = "Say";
            GetComponent<AudioSource>().PlayOneShot(animSounds[reaction], 1);
			isSpeaking = true;
			StartCoroutine("SpeakDelay", anim[animationName].length);
			StartCoroutine(ReturnIdle(anim[animationName].length));
		}
	}

	/// <summary>
	/// Completion callback that NextStep relies on. The play status is ignored, and the new step's
	/// layout is built either way.
	/// </summary>
	public void QualatraVideoAdFinished(bool videoPlayStatus)
	{
		StepChanges();
	}

	/// <summary>
	/// Clears isSpeaking after the reaction clip, and re-enables the microphone if the scene is on
	/// step 6.
	/// </summary>
	IEnumerator SpeakDelay(float speakTime)
	{
		yield return new WaitForSeconds(speakTime);
		isSpeaking = false;
		if (stepNumber == 6)
		{
			mic.enabled = true;
		}
	}

	/// <summary>
	/// Restores the photo-hidden UI the same way ScreenshotSaved does, but without rolling up the
	/// sub-option panel.
	/// </summary>
	void ScreenshotSavedReactivateButtons()
	{
		Debug.Log("---------screenshot finished saving ----------");

		//UIButtons reappear;
		GameObject reappear = getChildGameObject(GameObject.Find("tk2dCamera"), "StepButtons");
		//UIButtons
		reappear.SetActive(true);
		// These UI groups are inactive during the photo, so they are found with
		// getChildGameObject, which includes inactive children, under the tk2dCamera object.
		reappear = getChildGameObject(GameObject.Find("tk2dCamera"), "RotateButtons");
		//UIButtons
		reappear.SetActive(true);
		reappear = getChildGameObject(GameObject.Find("tk2dCamera"), "MainButttons");
		//UIButtons
		reappear.SetActive(true);
		reappear = getChildGameObject(GameObject.Find("tk2dCamera"), "SubMenu");
		//UIButtons
		reappear.SetActive(true);

		if (GameObject.Find("App Spot Windows Phone"))
		{
			GameObject.Find("App Spot Windows Phone").GetComponent<appSpot>().enabled = true;
		}
		if (GameObject.Find("Social Networks"))
		{
			reappear = getChildGameObject(GameObject.Find("Social Networks"), "Social Networks Icon");
			reappear.GetComponent<socialNetworksIcon>().enabled = true;
		}

		foreach (GameObject go in screenshotDissapearObjects)
		{
			Debug.Log("------REACTIVATE-----");
			go.SetActive(true);
		}
		StartCoroutine(ShowPhotoAdvice());
	}

	/// <summary>
	/// Handler subscribed in Start. It re-enables the four UI groups, the Windows Phone app spot,
	/// the social icon and every hidden object, rolls up the sub-option panel, then shows the photo
	/// notice. The path is only logged.
	/// </summary>
	void ScreenshotSaved(string path)
	{
		Debug.Log("---------screenshot finished saving" + path);

		GameObject reappear = getChildGameObject(GameObject.Find("tk2dCamera"), "StepButtons");
		//UIButtons
		reappear.SetActive(true);
		reappear = getChildGameObject(GameObject.Find("tk2dCamera"), "RotateButtons");
		//UIButtons
		reappear.SetActive(true);
		reappear = getChildGameObject(GameObject.Find("tk2dCamera"), "MainButttons");
		//UIButtons
		reappear.SetActive(true);
		reappear = getChildGameObject(GameObject.Find("tk2dCamera"), "SubMenu");
		//UIButtons
		reappear.SetActive(true);
		StartCoroutine(HideSubOptions());

		if (GameObject.Find("App Spot Windows Phone"))
		{
			GameObject.Find("App Spot Windows Phone").GetComponent<appSpot>().enabled = true;
		}
		if (GameObject.Find("Social Networks"))
		{
			reappear = getChildGameObject(GameObject.Find("Social Networks"), "Social Networks Icon");
			reappear.GetComponent<socialNetworksIcon>().enabled = true;
		}

		foreach (GameObject go in screenshotDissapearObjects)
		{
			Debug.Log("------REACTIVATE-----");
			go.SetActive(true);
		}
		StartCoroutine(ShowPhotoAdvice());
	}

	/// <summary>
	/// Waits 0.5 s, shows the photo notice, waits 1 s, then lowers the sprite and text alpha by
	/// deltaTime each frame. That fades from opaque in about one second. Resetting both colors to
	/// white afterwards makes the next call start fully opaque.
	/// </summary>
	IEnumerator ShowPhotoAdvice()
	{
		yield return new WaitForSeconds(0.5f);
		photoImage.SetActive(true);
		yield return new WaitForSeconds(1);
		while (photoImage.GetComponent<tk2dSprite>().color.a > 0)
		{
			photoImage.transform.GetChild(0).GetComponent<tk2dTextMesh>().color = new Color(1, 1, 1, photoImage.transform.GetChild(0).GetComponent<tk2dTextMesh>().color.a - Time.deltaTime);
			photoImage.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, photoImage.GetComponent<tk2dSprite>().color.a - Time.deltaTime);
			yield return null;
		}
		photoImage.SetActive(false);
		photoImage.transform.GetChild(0).GetComponent<tk2dTextMesh>().color = Color.white;
		photoImage.GetComponent<tk2dSprite>().color = Color.white;
	}

	/// <summary>
	/// One background set. ApplyBackgrounds assigns materials[i] to models[i] for the first four
	/// entries.
	/// </summary>
	[Serializable]
	public struct Background
	{
		public Renderer[] models;
		public Material[] materials;
	}

	/// <summary>
	/// Eases the character toward (0, Ypos, 0) with SmoothDamp for exactly 45 frames, with a 0.25 s
	/// smooth time. The loop is bounded by frames, so at 60 fps it runs about 0.75 s and may stop
	/// just short of the target.
	/// </summary>
	public IEnumerator LookToPos(float Ypos)
	{
		int tick = 0;
		Vector3 vel = Vector3.zero;
		while (tick < 45)
		{
			anim.transform.position = Vector3.SmoothDamp(anim.transform.position, Vector3.up * Ypos, ref vel, 0.25f);
			++tick;
			yield return null;
		}
	}

	/// <summary>
	/// Re-shows the objects hidden for a photo when sharing completes.
	/// </summary>
	void OnCompleted(DiffusionPlatform platform)
	{
		foreach (GameObject go in screenshotDissapearObjects)
		{
			go.SetActive(true);
		}
	}

	/// <summary>
	/// Re-shows the objects hidden for a photo when sharing is cancelled.
	/// </summary>
	void OnCancelled()
	{
		foreach (GameObject go in screenshotDissapearObjects)
		{
			go.SetActive(true);
		}
	}

	/// <summary>
	/// Swaps the shader on material 4. True selects the mask shader used in the dirt step, and
	/// false selects the makeup shader with its mask and white makeup colors. Both branches rebind
	/// the current face map.
	/// </summary>
	void ReplaceShader(bool _maskShader)
	{
		if (_maskShader)
		{
			character.materials[4].shader = maskShader;
			character.materials[4].SetTexture("_FaceMap", actualFace);

			float _metallic = character.materials[4].GetFloat("_Metallic");
			float _roughness = character.materials[4].GetFloat("_Roughness");

			character.materials[4].SetFloat("_Metallic", _metallic);
			character.materials[4].SetFloat("_Roughness", _roughness);
		}
		else
		{
			// Metallic and roughness are read before the shader swap and written back after it, so
			// their values carry over to the new shader.
			float _metallic = character.materials[4].GetFloat("_Metallic");
			float _roughness = character.materials[4].GetFloat("_Roughness");

			character.materials[4].shader = makeUpShader;
			character.materials[4].SetTexture("_MakeUpMask", mask);
			character.materials[4].SetTexture("_FaceMap", actualFace);

			character.materials[4].SetFloat("_Metallic", _metallic);
			character.materials[4].SetFloat("_Roughness", _roughness);

			character.materials[4].SetColor("_MakeupColor_1", Color.white);
			character.materials[4].SetColor("_MakeupColor_2", Color.white);
			character.materials[4].SetColor("_MakeupColor_3", Color.white);
		}
	}

	/// <summary>
	/// Advances one step. When leaving step 0, it hides the cucumber, its child and the pickles,
	/// and clears the mask texture and mask pixels.
	/// </summary>
	public void NextStep()
	{
		if (stepNumber == 0)
		{
			cucumberRender.GetComponent<Renderer>().enabled = false;
			cucumberRender.transform.GetChild(0).GetComponent<Renderer>().enabled = false;
			foreach (GameObject go in pickles)
			{
				go.SetActive(false);
			}

			character.materials[4].SetTexture("_MaskTexture", null);
			for (int x = 0; x < burnedZone.height; x++)
			{
				for (int y = 0; y < burnedZone.width; y++)
				{
					burnedZone.SetPixel(x, y, Color.black);
				}
			}
		}
		// Runs on every call, but the pixels only change when leaving step 0.
		burnedZone.Apply();

		optionNumber = -1;
		// stepNumber must already hold the new step before StepChanges runs, whether it is called
		// directly or through the video-ad callback.
		++stepNumber;		//Next step..
		StartCoroutine(HideSubOptions());

		if (GameObject.Find("QualatraVideoAds"))
		{
			Debug.Log("GO");
			// The video-ad object is expected to call QualatraVideoAdFinished back, and that is
			// what runs StepChanges. Without that object the step change is applied directly.
			GameObject.Find("QualatraVideoAds").SendMessage("QualatraShowVideoAd", gameObject);
		}
		else
		{
			QualatraVideoAdFinished(true);
		}

		// Only true when the step was -1, which means entering the dirt step, so the pickles and
		// their colliders come back.
		if (stepNumber == 0)
		{
			foreach (GameObject go in pickles)
			{
				go.SetActive(true);
				go.GetComponent<Collider>().enabled = true;
			}
		}
	}

	public void Pose(string pose)
	{
		anim.CrossFade(pose);
	}

	/// <summary>
	/// Goes back one step and rebuilds the layout at once, without the video-ad round trip.
	/// Arriving on step 0 re-shows the pickles with colliders enabled.
	/// </summary>
	public void PreviousStep()
	{
		optionNumber = -1;
		--stepNumber;
		StartCoroutine(HideSubOptions());
		StepChanges();

		if (stepNumber == 0)
		{
			foreach (GameObject go in pickles)
			{
				go.SetActive(true);
				go.GetComponent<Collider>().enabled = true;
			}
		}
	}

	/// <summary>
	/// Lays out the main buttons for the current step. Each button returns to its stored start
	/// position plus a right offset (44, or 132 on step 3), is shown or hidden, and gets the sprite
	/// named "step_&lt;step&gt;_option_&lt;ButtonID&gt;". For example, step 3 with ButtonID 1 gives
	/// "step_3_option_1". It also starts the 45-frame camera-height ease and clears the option
	/// highlight.
	/// </summary>
	public void StepChanges()
	{
		StartCoroutine(LookToPos(65.0f));
		if (stepNumber == 6)
		{
			bgm.enableMic = true;
			// On the microphone step, the record button's sprite is drawn at 0.6 scale. Every
			// other step sets it back to 0.3.
			mainOptions[1].GetComponentInChildren<tk2dSprite>().scale = Vector3.one * 0.6f;
		}
		else
		{
			bgm.enableMic = false;
			mainOptions[1].GetComponentInChildren<tk2dSprite>().scale = Vector3.one * 0.3f;
		}

		switch (stepNumber)
		{
			case -1:
			{
				//Welcome screen ‐> Next
				backOption.SetActive(false);
				nextOption.SetActive(true);
				mic.enabled = false;
				for (int x = 0; x < mainOptions.Length; x++)
				{
					mainOptions[x].transform.position = originalPos[x];
					mainOptions[x].SetActive(true);
					mainOptions[x].GetComponentInChildren<tk2dSprite>().spriteId = mainOptions[x].GetComponentInChildren<tk2dSprite>().GetSpriteIdByName("step_" + stepNumber + "_option_" + mainOptions[x].GetComponent<GUIButtons>().ButtonID);
				}
			}
			break;
			case 0:
			{
				//Dirt step ‐> Clear UI
				ReplaceShader(true);
				// Steps 0 and 1 also switch the face shader: the mask shader for dirt, then the
				// makeup shader from step 1 on. Step 2 keeps whatever is loaded.
				backOption.SetActive(true);
				nextOption.SetActive(true);
				mic.enabled = false;
				for (int x = 0; x < mainOptions.Length; x++)
				{
					mainOptions[x].transform.position = originalPos[x];
					mainOptions[x].SetActive(true);
					mainOptions[x].GetComponentInChildren<tk2dSprite>().spriteId = mainOptions[x].GetComponentInChildren<tk2dSprite>().GetSpriteIdByName("step_" + stepNumber + "_option_" + mainOptions[x].GetComponent<GUIButtons>().ButtonID);

				}
			}
			break;
			case 1:
			{
				//Make-up base step
				ReplaceShader(false);
				backOption.SetActive(true);
				nextOption.SetActive(true);
				mic.enabled = false;
				for (int x = 0; x < mainOptions.Length; x++)
				{
					mainOptions[x].transform.position = originalPos[x] + Vector3.right * 44;
					if (x == 4)
					{
						mainOptions[x].SetActive(false);
					}
					else
					{
						mainOptions[x].SetActive(true);
						mainOptions[x].GetComponentInChildren<tk2dSprite>().spriteId = mainOptions[x].GetComponentInChildren<tk2dSprite>().GetSpriteIdByName("step_" + stepNumber + "_option_" + mainOptions[x].GetComponent<GUIButtons>().ButtonID);

					}
				}
			}
			break;
			case 2:
			{
				//MakeUP Option
				backOption.SetActive(true);
				nextOption.SetActive(true);
				mic.enabled = false;
				for (int x = 0; x < mainOptions.Length; x++)
				{
					mainOptions[x].transform.position = originalPos[x] + Vector3.right * 44;
					if (x == 4)
					{
						mainOptions[x].SetActive(false);
					}
					else
					{
						mainOptions[x].SetActive(true);
						mainOptions[x].GetComponentInChildren<tk2dSprite>().spriteId = mainOptions[x].GetComponentInChildren<tk2dSprite>().GetSpriteIdByName("step_" + stepNumber + "_option_" + mainOptions[x].GetComponent<GUIButtons>().ButtonID);
					}

				}
			}
			break;
			case 3:
			{
				//Hair Step
				backOption.SetActive(true);
				nextOption.SetActive(true);
				for (int x = 0; x < mainOptions.Length; x++)
				{
					// The hair step shows only the first two buttons, shifted further right.
					mainOptions[x].transform.position = originalPos[x] + Vector3.right * 132;
					if (x > 1)
					{
						mainOptions[x].SetActive(false);
					}
					else
					{
						mainOptions[x].SetActive(true);
						mainOptions[x].GetComponentInChildren<tk2dSprite>().spriteId = mainOptions[x].GetComponentInChildren<tk2dSprite>().GetSpriteIdByName("step_" + stepNumber + "_option_" + mainOptions[x].GetComponent<GUIButtons>().ButtonID);

					}

				}
			}
			break;
			case 4:
			{
				//Body Step
				anim.CrossFade("Idle Long");
				ApplyBackgrounds(2);
				backOption.SetActive(true);
				nextOption.SetActive(true);
				for (int x = 0; x < mainOptions.Length; x++)
				{
					mainOptions[x].transform.position = originalPos[x] + Vector3.right * 44;
					if (x == 4)
					{
						mainOptions[x].SetActive(false);
					}
					else
					{
						mainOptions[x].SetActive(true);
						mainOptions[x].GetComponentInChildren<tk2dSprite>().spriteId = mainOptions[x].GetComponentInChildren<tk2dSprite>().GetSpriteIdByName("step_" + stepNumber + "_option_" + mainOptions[x].GetComponent<GUIButtons>().ButtonID);
					}

				}
			}
			break;
			case 5:
			{
				backOption.SetActive(true);
				nextOption.SetActive(true);
				mic.enabled = false;
				for (int x = 0; x < mainOptions.Length; x++)
				{
					mainOptions[x].transform.position = originalPos[x] + Vector3.right * 44;
					if (x < 4)
					{
						mainOptions[x].SetActive(true);
						mainOptions[x].GetComponentInChildren<tk2dSprite>().spriteId = mainOptions[x].GetComponentInChildren<tk2dSprite>().GetSpriteIdByName("step_" + stepNumber + "_option_" + mainOptions[x].GetComponent<GUIButtons>().ButtonID);
					}
					else
					{
						mainOptions[x].SetActive(false);
					}
				}
			}
			break;
			case 6:
			{
				//You look beautiful - Microphone step
				anim.CrossFade("Idle Long");
				// Index 24 always plays the "Say" reaction when the microphone step opens. Next is
				// hidden because this is the last step.
				CharacterReactions(24);
				backOption.SetActive(true);
				nextOption.SetActive(false);
				for (int x = 0; x < mainOptions.Length; x++)
				{
					mainOptions[x].transform.position = originalPos[x] + Vector3.right * 44;
					if (x == 1)
					{
						mainOptions[x].SetActive(true);
						// Buttons 1 and 2 get fixed sprites: a record button and the step 5 option
						// 4 image.
						mainOptions[x].GetComponentInChildren<tk2dSprite>().spriteId = mainOptions[x].GetComponentInChildren<tk2dSprite>().GetSpriteIdByName("button_record_gruen");
					}
					else if (x == 2)
					{
						mainOptions[x].SetActive(true);
						mainOptions[x].GetComponentInChildren<tk2dSprite>().spriteId = mainOptions[x].GetComponentInChildren<tk2dSprite>().GetSpriteIdByName("step_5_option_4");
					}
					else
					{
						mainOptions[x].SetActive(false);
					}
				}
			}
			break;
			default:
			break;
		}
		HighLightOption(-1, true);
	}

	/// <summary>
	/// Applies the first four model/material pairs of a background set, so the chosen entry needs
	/// at least four of each. It then re-renders the reflection probe so reflections match the new
	/// materials.
	/// </summary>
	public void ApplyBackgrounds(int bg)
	{
		for (int i = 0; i < 4; i++)
		{
			backgrounds[bg].models[i].material = backgrounds[bg].materials[i];
		}
		reflection.RenderProbe();
	}

	public void ActivateMic()
	{
		mic.enableRecording = true;
	}

	public void DeactivateMic()
	{
		mic.enableRecording = false;
	}

	/// <summary>
	/// Selects the paint color and enables dragging to paint. On step 1, options 0 and 3 apply the
	/// color at once, to material 8 or to the first material of the renderer in slot 1.
	/// </summary>
	public void GetColor(Color color)
	{
		CharacterReactions(UnityEngine.Random.Range(3, 11));
		actualMakeUpColor = color;
		ReadyToPaint = true;
		actualMakeUpColor = color;

		if (stepNumber == 1 && optionNumber == 0)
		{
			character.materials[8].color = color;
		}
		else if (stepNumber == 1 && optionNumber == 3)
		{
			lastRender[1].materials[0].color = color;
		}

	}

	/// <summary>
	/// Step 1 textures go to material 0, and every other step uses material 1.
	/// </summary>
	public void SetTexture(Texture2D tex)
	{
		CharacterReactions(UnityEngine.Random.Range(3, 24));
		if (stepNumber == 1)
		{
			character.materials[0].SetTexture("_MainTex", tex);
		}
		else
		{
			character.materials[1].SetTexture("_MainTex", tex);
		}
	}

	public void SetTexture(Texture2D[] textures)
	{
		//Assing face
		//Main eye, iris eye, skin, skin(ears and nose), leotard
		character.materials[4].SetTexture("_FaceMap", textures[0]);
		// Stored so ReplaceShader can rebind the same face map after a shader swap. textures needs
		// at least three entries, and entry 2 is shared by materials 2 and 5.
		actualFace = textures[0];
		character.materials[3].SetTexture("_MainTex", textures[1]);
		character.materials[2].SetTexture("_MainTex", textures[2]);
		character.materials[5].SetTexture("_MainTex", textures[2]);
	}

	/// <summary>
	/// Clothes slots are 0 shirt, 1 pants, 2 skirt and 3 leotard. If the requested piece is already
	/// visible, only its texture changes. Otherwise, a shirt also shows pants, pants or a skirt
	/// hide the other lower piece and the leotard, and a leotard hides the other three. Unknown
	/// types only trigger a reaction.
	/// </summary>
	public void ChangeClothes(string type, Texture2D tex)
	{
		CharacterReactions(UnityEngine.Random.Range(10, 24));
		switch (type)
		{
			case "shirt":
			if (clothes[0].enabled)
			{
				clothes[0].material.SetTexture("_MainTex", tex);
			}
			else
			{
				clothes[3].enabled = false;
				clothes[1].enabled = true;
				clothes[0].enabled = true;
				clothes[0].material.SetTexture("_MainTex", tex);
			}
			break;
			case "pants":
			if (clothes[1].enabled)
			{
				clothes[1].material.SetTexture("_MainTex", tex);
			}
			else
			{
				clothes[3].enabled = false;
				clothes[2].enabled = false;
				clothes[0].enabled = true;
				clothes[1].enabled = true;
				clothes[1].material.SetTexture("_MainTex", tex);
			}
			break;
			case "skirt":
			if (clothes[2].enabled)
			{
				clothes[2].material.SetTexture("_MainTex", tex);
			}
			else
			{
				clothes[3].enabled = false;
				clothes[1].enabled = false;
				clothes[0].enabled = true;
				clothes[2].enabled = true;
				clothes[2].material.SetTexture("_MainTex", tex);
			}
			break;
			case "leotard":
			if (clothes[3].enabled)
			{
				clothes[3].material.SetTexture("_MainTex", tex);
			}
			else
			{
				clothes[0].enabled = false;
				clothes[1].enabled = false;
				clothes[2].enabled = false;
				clothes[3].enabled = true;
				clothes[3].material.SetTexture("_MainTex", tex);
			}
			break;
		}
	}

	/// <summary>
	/// Toggles the item shown in slot ID. A ButtonID equal to the sub-option count for the current
	/// step and option is the remove button, which hides and clears the slot. For example, on step
	/// 4 option 0 the count is 10, so ButtonID 10 empties the slot. Any other ID hides the previous
	/// renderer and shows the new one.
	/// </summary>
	public void SetRender(Renderer render, int ID, int ButtonID)
	{
		CharacterReactions(UnityEngine.Random.Range(10, 24));
		if (ButtonID == subOptionsNumber[stepNumber, optionNumber])
		{
			if (lastRender[ID] != null)
			{
				lastRender[ID].enabled = false;
			}
			lastRender[ID] = null;
		}
		else
		{
			if (lastRender[ID] == null)
			{
				render.enabled = true;
				lastRender[ID] = render;
			}
			else
			{
				lastRender[ID].enabled = false;
				render.enabled = true;
				lastRender[ID] = render;
			}
		}
	}

	/// <summary>
	/// Same slot toggling, and it also keeps the cucumber's child renderer in step with the
	/// cucumber itself. The color goes to both cucumber renderers. On multi-material renderers it
	/// goes to material 0 when that material is fully opaque and to material 1 otherwise, and on
	/// single-material renderers to the one material.
	/// </summary>
	public void SetRender(Renderer render, int ID, int ButtonID, Color color)
	{
		CharacterReactions(UnityEngine.Random.Range(3, 24));
		if (ButtonID == subOptionsNumber[stepNumber, optionNumber])
		{
			if (lastRender[ID] != null)
			{
				lastRender[ID].enabled = false;
			}
			if (lastRender[ID] == cucumberRender)
			{
				lastRender[ID].transform.GetChild(0).GetComponent<Renderer>().enabled = false;
			}
			lastRender[ID] = null;
		}
		else
		{
			if (lastRender[ID] == null)
			{
				render.enabled = true;
				if (render == cucumberRender)
				{
					cucumberRender.transform.GetChild(0).GetComponent<Renderer>().enabled = true;
				}
				lastRender[ID] = render;
			}
			else
			{
				lastRender[ID].enabled = false;
				if (lastRender[ID] == cucumberRender)
				{
					cucumberRender.transform.GetChild(0).GetComponent<Renderer>().enabled = false;
				}

				render.enabled = true;

				if (render == cucumberRender)
				{
					cucumberRender.transform.GetChild(0).GetComponent<Renderer>().enabled = true;
				}
				lastRender[ID] = render;
			}
			if (render == cucumberRender)
			{
				render.material.color = color;
				render.transform.GetChild(0).GetComponent<Renderer>().material.color = color;
			}
			else if (render.materials.Length > 1)
			{
				if (render.materials[0].color.a == 1)
				{
					render.materials[0].color = color;
				}
				else
				{
					render.materials[1].color = color;
				}
			}
			else
			{
				render.material.color = color;
			}
		}
	}

	/// <summary>
	/// Always shows the given renderer, with no remove check. The renderer needs two materials,
	/// because material 1 gets color and material 0 gets color2.
	/// </summary>
	public void SetRender(Renderer render, int ID, int ButtonID, Color color, Color color2)
	{
		CharacterReactions(UnityEngine.Random.Range(3, 24));
		if (lastRender[ID] == null)
		{
			render.enabled = true;
			lastRender[ID] = render;
		}
		else
		{
			lastRender[ID].enabled = false;
			render.enabled = true;
			lastRender[ID] = render;
		}

		render.materials[1].SetColor("_Color", color);
		render.materials[0].SetColor("_Color", color2);
	}

	/// <summary>
	/// Same toggle, except that option 4 never treats the count as a remove. The main texture is
	/// always set, and the normal map is set only when one is passed.
	/// </summary>
	public void SetRender(Renderer render, Texture2D tex, Texture2D norm, int ID, int ButtonID)
	{
		CharacterReactions(UnityEngine.Random.Range(3, 24));
		if (ButtonID == subOptionsNumber[stepNumber, optionNumber] && optionNumber != 4)
		{
			if (lastRender[ID] != null)
			{
				lastRender[ID].enabled = false;
			}
			lastRender[ID] = null;
		}
		else
		{
			if (lastRender[ID] == null)
			{
				render.enabled = true;
				lastRender[ID] = render;
			}
			else
			{
				lastRender[ID].enabled = false;
				render.enabled = true;
				lastRender[ID] = render;
			}

			render.material.SetTexture("_MainTex", tex);
			if (norm)
			{
				render.material.SetTexture("_NormalMap", norm);
			}
		}
	}

	/// <summary>
	/// Enters mask painting with a new mask texture. It hides the pickles and resets every mask
	/// pixel to black, so painting starts from an empty zone.
	/// </summary>
	public void ActivatePaintMode(Texture2D mask)
	{
		EnablePickles(false);
		character.materials[4].SetTexture("_MaskTexture", mask);
		for (int x = 0; x < burnedZone.height; x++)
		{
			for (int y = 0; y < burnedZone.width; y++)
			{
				burnedZone.SetPixel(x, y, Color.black);
			}
		}
		burnedZone.Apply();
		maskPainter = true;
	}

	/// <summary>
	/// Switches to fresh-water mode (option 3) without clearing the mask, so existing paint can be
	/// washed off.
	/// </summary>
	public void ActivatePaintMode()
	{
		EnablePickles(false);
		optionNumber = 3;
		maskPainter = true;
	}

	/// <summary>
	/// Plays the shutter sound and hides the listed objects before saving the screenshot, so they
	/// stay out of the image. The UI comes back in ScreenshotSaved when the save event fires.
	/// </summary>
	public void TakePhoto()
	{
		GameObject.Find("tk2dUIAudioManager").GetComponent<AudioSource>().PlayOneShot(photoShotClip);
		foreach (GameObject go in screenshotDissapearObjects)
		{
			go.SetActive(false);
		}
		ScreenshotManager.SaveScreenshot("Photo_", "Princes 3D Salon", "jpg", new Rect());

		//Disable mesages when taking screenshot for better quality... - until saving screenshot is ready

		if (GameObject.Find("App Spot IOS Free"))
		{
			GameObject.Find("App Spot IOS Free").GetComponent<appSpot>().enabled = false;
		}
		if (GameObject.Find("App Spot IOS Premium"))
		{
			GameObject.Find("App Spot IOS Premium").GetComponent<appSpot>().enabled = false;
		}
		if (GameObject.Find("App Spot Android"))
		{
			GameObject.Find("App Spot Android").GetComponent<appSpot>().enabled = false;
		}
		if (GameObject.Find("App Spot Windows Phone"))
		{
			GameObject.Find("App Spot Windows Phone").GetComponent<appSpot>().enabled = false;
		}
		if (GameObject.Find("Social Networks"))
		{
			GameObject dissappear = getChildGameObject(GameObject.Find("Social Networks"), "Social Networks Icon");
			dissappear.GetComponent<socialNetworksIcon>().enabled = false;
		}
	}

	/// <summary>
	/// Searches the object and all its descendants, including inactive ones, and returns the first
	/// with a matching name, or null if none matches.
	/// </summary>
	public static GameObject getChildGameObject(GameObject fromGameObject, string withName)
	{
		var Transforms = fromGameObject.transform.GetComponentsInChildren<Transform>(true);
		foreach (var t in Transforms)
			if (t.gameObject.name == withName) return t.gameObject;
		return null;
	}

	public void EnablePickles(bool enable)
	{
		if (enable)
		{
			foreach (GameObject go in pickles)
			{
				go.SetActive(true);
			}
		}
		else
		{
			foreach (GameObject go in pickles)
			{
				go.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Hides any object named "Quad" that the ray hits.
	/// </summary>
	public void QuitGrainsMode(Ray pos)
	{
		RaycastHit hit;

		if (Physics.Raycast(pos, out hit))
		{
			if (hit.transform.name == "Quad")
			{
				hit.transform.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Maps the face hit's UV to mask pixels and stamps the splat centred there. For example, UV
	/// (0.5, 0.25) becomes (256, 128), and a 32×32 splat then covers x 240..271 and y 112..143.
	/// Without black, splat pixels that differ from the mask are added to it. With black, pixels
	/// where the splat has alpha are set to black.
	/// </summary>
	public void UpdateBurnedZone(Ray pos, Texture2D burnSplat, bool black)
	{
		RaycastHit hit;

		if (Physics.Raycast(pos, out hit))
		{
			if (hit.collider.tag == "Face")
			{
				Vector2 inputTexturePos = hit.textureCoord;

				inputTexturePos.x *= burnedZone.width;
				inputTexturePos.y *= burnedZone.height;

				for (int x = 0; x < burnSplat.height; x++)
				{
					for (int y = 0; y < burnSplat.width; y++)
					{
						if ((burnedZone.GetPixel((int)inputTexturePos.x - (burnSplat.width / 2) + x, (int)inputTexturePos.y - (burnSplat.height / 2) + y) != burnSplat.GetPixel(x, y)) && !black)
						{
							burnedZone.SetPixel((int)inputTexturePos.x - (burnSplat.width / 2) + x, (int)inputTexturePos.y - (burnSplat.height / 2) + y, burnSplat.GetPixel(x, y) + burnedZone.GetPixel((int)inputTexturePos.x - (burnSplat.width / 2) + x, (int)inputTexturePos.y - (burnSplat.height / 2) + y));
						}
						else if (burnSplat.GetPixel(x, y).a != 0 && black)
						{
							burnedZone.SetPixel((int)inputTexturePos.x - (burnSplat.width / 2) + x, (int)inputTexturePos.y - (burnSplat.height / 2) + y, Color.black);
						}
					}
				}

				// Uploads the changed pixels once per stamp rather than per pixel, then rebinds
				// the mask to the face material.
				burnedZone.Apply();
				character.materials[4].SetTexture("_MaskZone", burnedZone);

				if (black)
				{
					// In washing mode, the shower particle sits at the hit point and faces the
					// same way as the main camera.
					showerParticle.transform.rotation = Camera.main.transform.rotation;
					showerParticle.transform.position = hit.point;
				}
			}
		}
	}

	/// <summary>
	/// Moves the puff particle to the face hit point. Update parks it at the origin on release.
	/// </summary>
	public void Puff(Ray pos)
	{
		RaycastHit hit;

		if (Physics.Raycast(pos, out hit))
		{
			if (hit.collider.tag == "Face")
			{
				puffParticle.transform.position = hit.point;
			}
		}
	}

	/// <summary>
	/// Coroutine that opens the sub-options of a main option. It resets the highlight, paint flags
	/// and color first. If the count is positive, it fills up to 12 slots, resets the scroll to 0
	/// and slides the panel down until y reaches 0. A count of 0 leaves the panel as it is.
	/// </summary>
	public IEnumerator ShowSubOptions(int optionClicked)
	{
		HighlightSubOption(-1);
		maskPainter = false;
		ReadyToPaint = false;
		actualMakeUpColor = Color.white;
		optionNumber = optionClicked;
		if (subOptionsNumber[stepNumber, optionClicked] > 0)
		{
			// For example, a count of 5 gives 5*88 + 176 + 100 = 716.
			SubOptionsMenu.GetComponent<tk2dUIScrollableArea>().ContentLength = subOptionsNumber[stepNumber, optionClicked] * 88 + 176 + 100;

			for (int x = 0; x < 12; x++)
			{
				if (x < subOptionsNumber[stepNumber, optionClicked])
				{
					subOptions[x].SetActive(true);
					subOptions[x].GetComponentInChildren<tk2dSprite>().spriteId = subOptions[x].GetComponentInChildren<tk2dSprite>().GetSpriteIdByName("step_" + stepNumber + "_option_" + mainOptions[optionClicked].GetComponent<GUIButtons>().ButtonID + "_subOption_" + x);
				}
				else
				{
					// The slot right after the last sub-option becomes a remove button for step 4
					// options 0 to 3 and for step 0 option 1. For step 4 option 2, with a count of
					// 11, that uses the twelfth slot.
					if (x == (subOptionsNumber[stepNumber, optionClicked]) && ((stepNumber == 4 && optionClicked < 4) || (stepNumber == 0 && optionClicked == 1)))
					{
						subOptions[x].SetActive(true);
						subOptions[x].GetComponentInChildren<tk2dSprite>().spriteId = subOptions[x].GetComponentInChildren<tk2dSprite>().GetSpriteIdByName("button_remove");
					}
					else
					{
						subOptions[x].SetActive(false);
					}
				}
			}
			actualScrollArea = 0;
			scroll.SetScrollPercentWithoutEvent(actualScrollArea);

			while (SubOptionsMenu.localPosition.y > 0)
			{
				SubOptionsMenu.localPosition -= Vector3.up * rollVelocity;
				yield return null;
			}
			// Snaps to zero because the last move can overshoot by up to rollVelocity.
			SubOptionsMenu.localPosition = Vector3.zero;
		}
		else
		{
			yield return null;
		}
	}

	/// <summary>
	/// Tints the first child sprite of each of the first five main buttons. Only the clicked one
	/// gets highLightColor, and -1 makes them all white.
	/// </summary>
	public void HighLightOption(int optionClicked, bool nextStep)
	{
		for (int i = 0; i < 5; i++)
		{
			if (i != optionClicked)
			{
				mainOptions[i].transform.GetChild(0).GetComponent<tk2dSprite>().color = Color.white;
			}
			else
			{
				mainOptions[i].transform.GetChild(0).GetComponent<tk2dSprite>().color = highLightColor;
			}
		}
	}

	/// <summary>
	/// Same highlighting for all twelve sub-option buttons, so subOptions needs twelve entries.
	/// </summary>
	public void HighlightSubOption(int optionClicked)
	{
		for (int i = 0; i < 12; i++)
		{
			if (i != optionClicked)
			{
				subOptions[i].transform.GetChild(0).GetComponent<tk2dSprite>().color = Color.white;
			}
			else
			{
				subOptions[i].transform.GetChild(0).GetComponent<tk2dSprite>().color = highLightColor;
			}
		}
	}

	/// <summary>
	/// Slides the panel up by rollVelocity per frame until y is at least 125, without snapping. At
	/// 5 per frame from 0, that takes 25 frames.
	/// </summary>
	public IEnumerator HideSubOptions()
	{
		while (SubOptionsMenu.localPosition.y < 125)
		{
			SubOptionsMenu.localPosition += Vector3.up * rollVelocity;
			yield return null;
		}
	}
}
