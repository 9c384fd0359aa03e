/*
 * Two frames after start, moves the player to fixed coordinates if saved Quest6 is Active2 and
 * saved Location is 8.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class Quest6LocBugFix : MonoBehaviour {
IEnumerator Start() {

    // wait
    yield return null;
    yield return null;

    // act
		Transform Player = GameObject.FindWithTag("Player").GetComponent<Transform>();
		if (PlayerPrefs.GetString("Quest6")=="Active2" && PlayerPrefs.GetInt("Location")==8)
		Player.position = new Vector3(-305,2.1f,70);
}
}
