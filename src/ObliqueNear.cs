/*
 * Before each cull, this script rebuilds the camera's projection so that its near plane lies on a
 * horizontal plane through the plane transform, with the plane's normal pointing down.
 */
using System;
using UnityEngine;
[Serializable]
public class ObliqueNear : MonoBehaviour
{
    public Transform plane;

    public virtual Matrix4x4 CalculateObliqueMatrix(Matrix4x4 projection, Vector4 clipPlane)
    {
        var corner = projection.inverse * new Vector4(Mathf.Sign(clipPlane.x), Mathf.Sign(clipPlane.y), 1f, 1f);
        var scaled = clipPlane * (2f / Vector4.Dot(clipPlane, corner));
        // Indices 2, 6, 10 and 14 form the matrix's third row, which becomes the scaled plane
        // minus the fourth row. This makes the clip plane the new near plane while the clip-space
        // corner opposite it maps to the far plane.
        projection[2] = scaled.x - projection[3];
        projection[6] = scaled.y - projection[7];
        projection[10] = scaled.z - projection[11];
        projection[14] = scaled.w - projection[15];
        return projection;
    }

    public virtual void OnPreCull()
    {
        var projection = GetComponent<Camera>().projectionMatrix;
        var worldToCamera = GetComponent<Camera>().worldToCameraMatrix;
        var point = worldToCamera.MultiplyPoint(plane.position);
        var normal = worldToCamera.MultiplyVector(-Vector3.up);
        normal.Normalize();
        Vector4 clipPlane = normal;
        clipPlane.w = -Vector3.Dot(normal, point);
        GetComponent<Camera>().projectionMatrix = CalculateObliqueMatrix(projection, clipPlane);
    }

    public virtual void Main()
    {
    }
}
