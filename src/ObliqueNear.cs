using System;
using UnityEngine;
[Serializable]
public class ObliqueNear : MonoBehaviour
{
    public Transform plane;

    /// <summary>
    /// Replaces the near clip plane with clipPlane, given in camera space. Indices 2, 6, 10 and 14
    /// are the third row of the column-major matrix, set to the scaled plane minus the fourth row.
    /// </summary>
    public virtual Matrix4x4 CalculateObliqueMatrix(Matrix4x4 projection, Vector4 clipPlane)
    {
        var vector = projection.inverse * new Vector4(Mathf.Sign(clipPlane.x), Mathf.Sign(clipPlane.y), 1f, 1f);
        var vector2 = clipPlane * (2f / (Vector4.Dot(clipPlane, vector)));
        projection[2] = vector2.x - projection[3];
        projection[6] = vector2.y - projection[7];
        projection[10] = vector2.z - projection[11];
        projection[14] = vector2.w - projection[15];
        return projection;
    }

    public virtual void OnPreCull()
    {
        var projection = GetComponent<Camera>().projectionMatrix;
        var matrix2 = GetComponent<Camera>().worldToCameraMatrix;
        var point = matrix2.MultiplyPoint(plane.position);
        // The plane normal is world down, turned into camera space. The w term places the plane
        // through plane.position.
        var vector2 = matrix2.MultiplyVector(-Vector3.up);
        vector2.Normalize();
        Vector4 vector3 = vector2;
        vector3.w = -Vector3.Dot(vector2, point);
        var clipPlane = vector3;
        GetComponent<Camera>().projectionMatrix = CalculateObliqueMatrix(projection, clipPlane);
    }

    public virtual void Main()
    {
    }
}
