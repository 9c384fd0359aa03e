/*
 * Each frame copies Target's world position and rotation onto this object so it tracks Target
 * rigidly; without a Target it stays put.
 */
using System;

[Serializable]
public class RamirezFollow : UnityEngine.MonoBehaviour
{
    public UnityEngine.Transform Target;

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        if (null != Target)
        {
            transform.position = Target.position;
            transform.rotation = Target.rotation;
        }
    }

    public virtual void Main()
    {
    }
}
