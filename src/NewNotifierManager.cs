/*
 * Keeps a persisted seen flag for each configured location in PlayerPrefs, keyed by the location's
 * array index, and spawns a badge prefab under every location whose flag is 0. When the stored app
 * version differs from the running one, every flag is reset to 0, so badges come back after an
 * update. Badges report back through ReportNotifier, which sets the matching flag to 1.
 */
using UnityEngine;

public class NewNotifierManager : MonoBehaviour
{
    public static NewNotifierManager instance;

    public Transform[] newNotifyLocations;

    string newNotiNameTemplate = "NewNoti_{0}";
    static string versionPrefsName = "verNewNoti";
	void Awake ()
    {
        if(instance == null)
        {
            instance = this;
        }
        else if(instance != this)
        {
            Destroy(gameObject);
        }

        string curVer = Application.version;
        // "none" is returned when no version has been stored yet, so a first launch also resets
        // the flags.
        string prevVer = PlayerPrefs.GetString(versionPrefsName, "none");

        if (!string.Equals(curVer, prevVer) || string.Equals(prevVer, "none"))
        {
            ResetNewNotifiers();
        }

        InitNotifiers();
    }

    void ResetNewNotifiers()
    {
        PlayerPrefs.SetString(versionPrefsName, Application.version);
        for(int i = 0; i < newNotifyLocations.Length; i++)
        {
            // Flags are stored by array position, so reordering newNotifyLocations changes which
            // location each saved flag applies to.
            SetNewNotiName(i, 0);
        }
    }

    void InitNotifiers()
    {
        if(newNotifyLocations.Length < 1)
        {
            return;
        }

        GameObject newNotifierPfs = Resources.Load("Prefabs/NewNotifier") as GameObject;

        for (int i = 0; i < newNotifyLocations.Length; i++)
        {
            string notiNam = string.Format(newNotiNameTemplate, i);
            // GetInt returns 0 for a missing key, so a location that was never reported shows a
            // badge.
            int notiValue = PlayerPrefs.GetInt(notiNam);

            if (notiValue == 0 && newNotifyLocations[i] != null)
            {
                // The badge is created as a child of the location, so its transform.parent is
                // exactly the reference that ReportNotifier matches.
                Instantiate(newNotifierPfs, newNotifyLocations[i]);
            }
        }
    }

    public void ReportNotifier(Transform loc)
    {
        for(int i = 0; i < newNotifyLocations.Length; i++)
        {
            // Compares references and stops at the first match; a transform that is not in the
            // array changes nothing.
            if(newNotifyLocations[i] == loc)
            {
                SetNewNotiName(i, 1);
                return;
            }
        }
    }



    void SetNewNotiName(int idx, int val)
    {
        string newNotiName = string.Format(newNotiNameTemplate, idx);
        PlayerPrefs.SetInt(newNotiName, val);
    }
}
