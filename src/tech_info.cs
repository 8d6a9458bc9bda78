/*
 * Handlers for a debug panel: one draws and saves a new random ID, others erase save slots or
 * overwrite the stored card lists with empty arrays, and Update shows on the attached UILabel
 * whether the analytics instance exists and what the current ID is.
 */
using UnityEngine;

public class tech_info : MonoBehaviour {

	string state;
	void Start () {
	}

	public void ChangeID()
	{
		// The float overload of Range includes both ends, so the ID can be any float from 0 to
		// 1000000, not only an integer.
		GoogleAnalytics.id = Random.Range (0.0f, 1000000.0f);
		PlayerPrefs.SetFloat ("playeruniqueidnumber",GoogleAnalytics.id);
		PlayerPrefs.SetInt ("Benefits_bullets_local", 0);
	}

	public void ClearTutorialSaves()
	{
		PersistXMLSerializer.Erase<SaveData>(6);
		PersistXMLSerializer.Erase<SaveData>(7);
		PersistXMLSerializer.Erase<SaveData>(8);
	}

	public void ClearSaves()
	{
		PersistXMLSerializer.Erase<SaveData>(Constants.AutoSaveSlot);
		PersistXMLSerializer.Erase<SaveData>(Constants.NextDaySlot);
		PersistXMLSerializer.Erase<SaveData>(4);
		PersistXMLSerializer.Erase<SaveData>(3);
		PersistXMLSerializer.Erase<SaveData>(2);

		// Only this flag is reset here. Tutorial slots 6 to 8 are cleared separately by
		// ClearTutorialSaves.
		PlayerPrefs.SetInt ("TutorialComplete",0);
	}

    public void ClearCards()
    {
        // The keys are overwritten with empty arrays rather than deleted, so later reads find zero
        // cards.
        string[] stringarray = new string[0];
        int[] intarray = new int[0];
        PlayerPrefsArray.SetStringArray("cardssysnames", stringarray);
        PlayerPrefsArray.SetStringArray("cardsiconnames", stringarray);
        PlayerPrefsArray.SetIntArray("cardslvl", intarray);
        PlayerPrefsArray.SetIntArray("cardsid", intarray);
        PlayerPrefsArray.SetIntArray("cardscondition", intarray);
        PlayerPrefsArray.SetStringArray("cardssquads", stringarray);
        PlayerPrefsArray.SetStringArray("cardsdeathtime", stringarray);
    }
	// Update is called once per frame
	void Update () {
		if (GoogleAnalyticsV4.instance)
		{
			state="Yes, it works!";
		}
		else
		{
			state="No, there is a problem..";
		}
		
		// GetComponent runs every frame and needs a UILabel on this same GameObject.
		GetComponent<UILabel>().text = "Is google analytics running? "+state + System.Environment.NewLine + "Your Unique ID is: "+GoogleAnalytics.id.ToString();
	}
}
