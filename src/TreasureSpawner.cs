/*
 * Recreates treasure chests on scene start from saved state: for each of the thirteen keys
 * Treasure1 to Treasure13 whose PlayerPrefs value is Active, the matching SpawnN places a Chest
 * copy at TreasureLocN and sets its Treasure SaveString to that key. Keys, locations and methods
 * are paired by number, so adding a chest means adding all three.
 */
using UnityEngine;

public class TreasureSpawner : MonoBehaviour {
  /// <summary>
  /// Prefab cloned by every SpawnN; it must carry a Treasure component, or the SaveString
  /// assignment throws.
  /// </summary>
  public GameObject Chest;
  public GameObject Icon;
  /// <summary>
  /// Spawn points, one per key; an unassigned location throws only when its key is Active, since
  /// inactive keys never touch their location.
  /// </summary>
  public Transform TreasureLoc1;
  public Transform TreasureLoc2;
  public Transform TreasureLoc3;
  public Transform TreasureLoc4;
  public Transform TreasureLoc5;
  public Transform TreasureLoc6;
  public Transform TreasureLoc7;
  public Transform TreasureLoc8;
  public Transform TreasureLoc9;
  public Transform TreasureLoc10;
  public Transform TreasureLoc11;
  public Transform TreasureLoc12;
  public Transform TreasureLoc13;

  public void Start () {
    // Keys are checked one by one; a missing key reads as an empty string, which is not Active, so
    // that chest is skipped, as it is for any other saved value.
    if (PlayerPrefs.GetString("Treasure1") == "Active") Spawn1();
    if (PlayerPrefs.GetString("Treasure2") == "Active") Spawn2();
    if (PlayerPrefs.GetString("Treasure3") == "Active") Spawn3();
    if (PlayerPrefs.GetString("Treasure4") == "Active") Spawn4();
    if (PlayerPrefs.GetString("Treasure5") == "Active") Spawn5();
    if (PlayerPrefs.GetString("Treasure6") == "Active") Spawn6();
    
    if (PlayerPrefs.GetString("Treasure7") == "Active") Spawn7();
    if (PlayerPrefs.GetString("Treasure8") == "Active") Spawn8();
    if (PlayerPrefs.GetString("Treasure9") == "Active") Spawn9();
    if (PlayerPrefs.GetString("Treasure10") == "Active") Spawn10();
    if (PlayerPrefs.GetString("Treasure11") == "Active") Spawn11();
    if (PlayerPrefs.GetString("Treasure12") == "Active") Spawn12();
    if (PlayerPrefs.GetString("Treasure13") == "Active") Spawn13();
  }

  /// <summary>
  /// Clones Chest at TreasureLoc1 with no rotation; calling it twice creates two chests for the
  /// same key.
  /// </summary>
  public void Spawn1 () {
    var C = Instantiate(Chest, TreasureLoc1.position, Quaternion.identity);
    // The clone's SaveString names the PlayerPrefs key it belongs to, so with Treasure1 Active at
    // start this chest gets Treasure1.
    C.GetComponent<Treasure>().SaveString = "Treasure1";
  }
  public void Spawn2 () {
    var C = Instantiate(Chest, TreasureLoc2.position, Quaternion.identity);
    C.GetComponent<Treasure>().SaveString = "Treasure2";
  }
  public void Spawn3 () {
    var C = Instantiate(Chest, TreasureLoc3.position, Quaternion.identity);
    C.GetComponent<Treasure>().SaveString = "Treasure3";
  }
  public void Spawn4 () {
    var C = Instantiate(Chest, TreasureLoc4.position, Quaternion.identity);
    C.GetComponent<Treasure>().SaveString = "Treasure4";
  }
  public void Spawn5 () {
    var C = Instantiate(Chest, TreasureLoc5.position, Quaternion.identity);
    C.GetComponent<Treasure>().SaveString = "Treasure5";
  }
  public void Spawn6 () {
    var C = Instantiate(Chest, TreasureLoc6.position, Quaternion.identity);
    C.GetComponent<Treasure>().SaveString = "Treasure6";
  }
  
  public void Spawn7 () {
    var C = Instantiate(Chest, TreasureLoc7.position, Quaternion.identity);
    C.GetComponent<Treasure>().SaveString = "Treasure7";
  }
  public void Spawn8 () {
    var C = Instantiate(Chest, TreasureLoc8.position, Quaternion.identity);
    C.GetComponent<Treasure>().SaveString = "Treasure8";
  }
  public void Spawn9 () {
    var C = Instantiate(Chest, TreasureLoc9.position, Quaternion.identity);
    C.GetComponent<Treasure>().SaveString = "Treasure9";
  }
  public void Spawn10 () {
    var C = Instantiate(Chest, TreasureLoc10.position, Quaternion.identity);
    C.GetComponent<Treasure>().SaveString = "Treasure10";
  }
  public void Spawn11 () {
    var C = Instantiate(Chest, TreasureLoc11.position, Quaternion.identity);
    C.GetComponent<Treasure>().SaveString = "Treasure11";
  }
  public void Spawn12 () {
    var C = Instantiate(Chest, TreasureLoc12.position, Quaternion.identity);
    C.GetComponent<Treasure>().SaveString = "Treasure12";
  }
  public void Spawn13 () {
    var C = Instantiate(Chest, TreasureLoc13.position, Quaternion.identity);
    C.GetComponent<Treasure>().SaveString = "Treasure13";
  }
}
