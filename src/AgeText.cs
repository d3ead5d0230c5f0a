/*
 * Sets the prompt of the Text component on this object once, at start, from the device's system
 * language. The English prompt is written first. A chain of independent checks may then overwrite
 * it. Since the system language is a single value, at most one check matches, and any language
 * without a branch keeps the English text.
 */
using UnityEngine;
using UnityEngine.UI;

public class AgeText : MonoBehaviour  {

	// Use this for initialization
	void Start ()
    {

        // Written before any check so that languages without a branch, such as Czech or Dutch,
        // still show a prompt. Each line fetches the Text component again, so if the object has
        // none, the assignment fails with an exception.
        transform.GetComponent<Text>().text = "What year were you born in?";   //Default is english

        // The ifs are not chained with else, so every comparison runs. A switch would give the
        // same result, because only one enum value can match.
        if (Application.systemLanguage == SystemLanguage.Afrikaans)
        {
            transform.GetComponent<Text>().text = "In watter jaar is jy gebore?";
        }
        if (Application.systemLanguage == SystemLanguage.Arabic)
        {
            transform.GetComponent<Text>().text = "في أي عام ولدت؟";
        }
        if (Application.systemLanguage == SystemLanguage.Bulgarian)
        {
            transform.GetComponent<Text>().text = "Кога си роден?";
        }
        // Only the plain Chinese value is tested. If the platform reports ChineseSimplified or
        // ChineseTraditional, which are separate enum members, the English default stays.
        if (Application.systemLanguage == SystemLanguage.Chinese)
        {
            transform.GetComponent<Text>().text = "你是哪一年出生的？";
        }
        if (Application.systemLanguage == SystemLanguage.Danish)
        {
            transform.GetComponent<Text>().text = "Hvornår er du født?";
        }
        // Same text as the default, so this branch only restates it. If the default wording is
        // changed, English devices still get this line's text.
        if (Application.systemLanguage == SystemLanguage.English)
        {
            transform.GetComponent<Text>().text = "What year were you born in?";
        }
        if (Application.systemLanguage == SystemLanguage.Finnish)
        {
            transform.GetComponent<Text>().text = "Minä vuonna olet syntynyt?";
        }
        if (Application.systemLanguage == SystemLanguage.French)
        {
            transform.GetComponent<Text>().text = "En quelle année es-tu né?";
        }
        if (Application.systemLanguage == SystemLanguage.German)
        {
            transform.GetComponent<Text>().text = "In welchem Jahr bist du geboren?";
        }
        if (Application.systemLanguage == SystemLanguage.Greek)
        {
            transform.GetComponent<Text>().text =  "Πότε γεννήθηκες;?";
        }
        if (Application.systemLanguage == SystemLanguage.Hebrew)
        {
            transform.GetComponent<Text>().text =  "באיזו שנה נולדת?";
        }
        if (Application.systemLanguage == SystemLanguage.Hungarian)
        {
            transform.GetComponent<Text>().text = "Melyik évben születtél?";
        }
        if (Application.systemLanguage == SystemLanguage.Indonesian)
        {
            transform.GetComponent<Text>().text = "Kapan kamu dilahirkan?";
        }
        if (Application.systemLanguage == SystemLanguage.Italian)
        {
            transform.GetComponent<Text>().text = "In quale anno sei nato?";
        }
        if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            transform.GetComponent<Text>().text = "あなたは何年生まれですか？";
        }
        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            transform.GetComponent<Text>().text = "당신은 몇년생이세요";
        }
        if (Application.systemLanguage == SystemLanguage.Norwegian)
        {
            transform.GetComponent<Text>().text = "Hvilket år ble du født?";
        }
        if (Application.systemLanguage == SystemLanguage.Polish)
        {
            transform.GetComponent<Text>().text = "W którym roku się urodziłeś?";
        }
        if (Application.systemLanguage == SystemLanguage.Portuguese)
        {
            transform.GetComponent<Text>().text = "Em que ano você nasceu?";
        }
        if (Application.systemLanguage == SystemLanguage.Russian)
        {
            transform.GetComponent<Text>().text = "В каком году вы родились?";
        }
        if (Application.systemLanguage == SystemLanguage.Spanish)
        {
            transform.GetComponent<Text>().text = "¿En qué año naciste?";
        }
        if (Application.systemLanguage == SystemLanguage.Swedish)
        {
            transform.GetComponent<Text>().text = "Vilket år är du född?";
        }
        if (Application.systemLanguage == SystemLanguage.Thai)
        {
            transform.GetComponent<Text>().text = "คุณเกิดปีอะไร";
        }
        if (Application.systemLanguage == SystemLanguage.Turkish)
        {
            transform.GetComponent<Text>().text = "Hangi yılda doğdun?";
        }
        if (Application.systemLanguage == SystemLanguage.Ukrainian)
        {
            transform.GetComponent<Text>().text = "В якому році ви народилися?";
        }
        // Unknown also gets the English text, so a device that cannot report its language sees the
        // same prompt as an unlisted one.
        if (Application.systemLanguage ==  SystemLanguage.Unknown)
        {
            transform.GetComponent<Text>().text = "What year were you born in?";
        }
        if (Application.systemLanguage == SystemLanguage.Vietnamese)
        {
            transform.GetComponent<Text>().text = "Anh sinh năm nào?";
        }
    }
}
