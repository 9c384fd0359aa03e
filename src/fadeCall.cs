/*
 * Plays the assigned Fader animation whenever FadeOutIn is called.
 */
using UnityEngine;
[System.Serializable]
public class FadeCall : MonoBehaviour
{
    public Animation Fader;
    public void FadeOutIn()
    {
        Fader.Play();
    }
}
