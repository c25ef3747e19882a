using UnityEngine;

public static class Matrix
{
    /// <summary>
    /// The translation and rotation of a transform matrix; its scale is left out.
    /// </summary>
    public static void Decompose(Matrix4x4 matrix, out Vector3 position, out Quaternion rotation)
    {
        position = new Vector3(matrix.m03, matrix.m13, matrix.m23);
        rotation = Quaternion.LookRotation(matrix.GetColumn(2), matrix.GetColumn(1));
    }
}
