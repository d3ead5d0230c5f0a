using System.Collections;
using QualatraWeb;
using UnityEngine;

namespace EvroNix
{
    public class PlayButton : MonoBehaviour
    {
        public void OnClick()
        {
            if(GameObject.Find("_KC Global Variable - do not destroy"))
            {
                GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().ageVerifYear = PlayerPrefs.GetInt(AgeModule.Instance.playerPrefsTag);
            }

            // StartCoroutine runs ageLog up to its first yield at once. The form is therefore
            // built from ageVerifYear before ageVerif is called on the next line.
            StartCoroutine( ageLog() );
            GameObject.Find("PreAd").GetComponent<CallJavaBridge>().ageVerif();

        }

        private IEnumerator ageLog()
        {


            if (KCNetwork.KCOnline() && GameObject.Find("_KC Global Variable - do not destroy"))
            {

                string url = "https://android.adgate.example/android/ad/pread/age_gate.pl";

                WWWForm form = new WWWForm();
                form.AddField("y",  GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().ageVerifYear);

                string queryString = GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_app_query;
                string game = GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_app_name;
                string version = GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_app_build_id;

                // For example, "a=1&own_apps=x&=z&b=2&c" sends a=1, b=2 and an empty c. own_apps and
                // any pair with an empty key are left out.
                string[] sSplit = queryString.Split(new char[] { '&' });

                foreach (var sQuery in sSplit)
                {
                    string[] tempString = sQuery.Split(new char[] { '=' });

                    if (tempString[0] != string.Empty && tempString[0] != "own_apps")
                    {
                        form.AddField(tempString[0], tempString.Length > 1 ? tempString[1] : string.Empty);
                    }


                }

                var web = KCWeb.Instance;
                web.retrieveText(url, form, 5f, 15f, true);

                // Checks once per frame until the request's status turns true, then releases the
                // shared KCWeb instance. The coroutine belongs to this component, so disabling it
                // stops the loop before destroyInstance.
                do
                {
                    yield return null;
                    if (web.status) break; 
                } while (true);


                web.destroyInstance();

            }
        }

    }
}
