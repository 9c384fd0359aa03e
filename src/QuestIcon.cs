/*
 * Shows a quest marker on the world map whose look and tap behaviour depend on the completion
 * string stored in PlayerPrefs under the Quest key. Start reads that string once to hide the icon
 * or reveal up to three star transforms. While Map.MapMode is set, Update keeps the icon over
 * Target on screen and turns touches into opening or closing the Dialog animation, with TouchBegan
 * and DialogOpen carrying touch state between frames. Confirming with Okay spawns a fresh
 * ReplayQuest object and starts the map's ToWorld coroutine.
 */
using System;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class QuestIcon : MonoBehaviour
{
    public Transform Target;
    public Transform Bstar;
    public Transform Sstar;
    public Transform Gstar;
    public Animation Dialog;
    public GUITexture Okay;
    public GUITexture Cancel;
    public GameObject ReplayQuest;
    public string Quest;
    public WorldMap Map;
    public Transform MapCam;
    public bool DialogOpen;
    public bool TouchBegan;

    public virtual void Start()
    {
        // PlayerPrefs returns an empty string for a missing key, so a quest that was never
        // recorded is hidden the same way as an inactive one.
        if (PlayerPrefs.GetString(Quest) == "Inactive" || PlayerPrefs.GetString(Quest) == string.Empty)
        {
            Color color = guiTexture.color;
            // Alpha zero makes the GUI texture invisible without disabling the component.
            color.a = 0;
            guiTexture.color = color;
        }
        // Each completion level reveals its stars by scaling them to 0.3, and Comp3 reveals all
        // three; the checks are independent, so only the matching one applies.
        if (PlayerPrefs.GetString(Quest) == "Comp1")
        {
            Bstar.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        }
        if (PlayerPrefs.GetString(Quest) == "Comp2")
        {
            Bstar.localScale = new Vector3(0.3f, 0.3f, 0.3f);
            Sstar.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        }
        if (PlayerPrefs.GetString(Quest) == "Comp3")
        {
            Bstar.localScale = new Vector3(0.3f, 0.3f, 0.3f);
            Sstar.localScale = new Vector3(0.3f, 0.3f, 0.3f);
            Gstar.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        }
    }

    public virtual void Update()
    {
        if (Map.MapMode)
        {
            if (null != Target)
            {
                // GUITexture positions use viewport units from 0 to 1, so the screen point is
                // divided by the screen size: Target projected to (480, 320) on a 960 by 640
                // screen puts the icon at (0.5, 0.5), and z keeps its old value.
                var screenPos = Camera.main.WorldToScreenPoint(Target.position);
                Vector3 position = transform.position;
                position.x = screenPos.x / Screen.width;
                transform.position = position;
                position = transform.position;
                position.y = screenPos.y / Screen.height;
                transform.position = position;
            }
            // Only Comp1 and Comp2 quests react to touches; Comp3, inactive and unset quests
            // ignore them.
            if (PlayerPrefs.GetString(Quest) == "Comp1" || PlayerPrefs.GetString(Quest) == "Comp2")
            {
                if (Input.touchCount > 0)
                {
                    int i = 0;
                    Touch[] touches = Input.touches;
                    for (int length = touches.Length; i < length; i++)
                    {
                        var touch = touches[i];
                        // Every touch that begins resets TouchBegan, so a tap counts only if its
                        // most recent begin landed on the icon.
                        if (TouchPhase.Began == touch.phase && guiTexture.HitTest(touch.position))
                        {
                            TouchBegan = true;
                        }
                        if (TouchPhase.Began == touch.phase && !guiTexture.HitTest(touch.position))
                        {
                            TouchBegan = false;
                        }
                        // Opening needs both the begin and the release on the icon; clearing
                        // TouchBegan stops a later stray release from reopening it.
                        if (TouchBegan && TouchPhase.Ended == touch.phase && guiTexture.HitTest(touch.position))
                        {
                            Dialog.Play("DialogOpen");
                            DialogOpen = true;
                            TouchBegan = false;
                        }
                        // This needs the release off the icon, so it never fires in the same pass
                        // that just opened the dialog.
                        if (DialogOpen && TouchPhase.Ended == touch.phase && !guiTexture.HitTest(touch.position))
                        {
                            Dialog.Play("DialogClose");
                            DialogOpen = false;
                        }
                        if (DialogOpen && TouchPhase.Began == touch.phase && Okay.HitTest(touch.position))
                        {
                            if (PlayerPrefs.GetString(Quest) == "Comp1")
                            {
                                // Any earlier replay object, found by the quest name plus Unity's
                                // (Clone) suffix, is destroyed first, so repeated confirms do not
                                // pile up copies under that name.
                                UnityEngine.Object.Destroy(GameObject.Find(RuntimeServices.op_Addition(Quest, "Replay(Clone)")));
                                UnityEngine.Object.Instantiate(ReplayQuest, Vector3.zero, Quaternion.identity);
                            }
                            if (PlayerPrefs.GetString(Quest) == "Comp2")
                            {
                                UnityEngine.Object.Destroy(GameObject.Find(RuntimeServices.op_Addition(Quest, "Replay(Clone)")));
                                UnityEngine.Object.Instantiate(ReplayQuest, Vector3.zero, Quaternion.identity);
                            }
                            Dialog.Play("DialogClose");
                            // ToWorld runs as a coroutine owned by this component, so it stops if
                            // this object is disabled or destroyed.
                            StartCoroutine(Map.ToWorld());
                        }
                        // Cancel closes the dialog whenever its texture is hit, without checking
                        // DialogOpen.
                        if (TouchPhase.Began == touch.phase && Cancel.HitTest(touch.position))
                        {
                            Dialog.Play("DialogClose");
                        }
                    }
                }
            }
        }
    }

    public virtual void Bronze()
    {
        // Half alpha makes the icon visible again after Start hid it, and the bronze star appears
        // with it.
        Color color = guiTexture.color;
        color.a = 0.5f;
        guiTexture.color = color;
        Bstar.localScale = new Vector3(0.3f, 0.3f, 0.3f);
    }

    public virtual void Silver()
    {
        // Unlike Bronze, this leaves the icon's alpha unchanged.
        Sstar.localScale = new Vector3(0.3f, 0.3f, 0.3f);
    }

    public virtual void Gold()
    {
        Gstar.localScale = new Vector3(0.3f, 0.3f, 0.3f);
    }

    public virtual void Main()
    {
    }

    public QuestIcon()
    {
    }
}
