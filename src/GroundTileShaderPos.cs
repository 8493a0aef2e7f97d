/*
 * Each frame, hands this object's x and y to shaders as global targetPos.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GroundTileShaderPos : MonoBehaviour
{
    void LateUpdate()
    {
        Shader.SetGlobalVector("targetPos", new Vector4(this.transform.position.x, this.transform.position.y, 0, 0));
    }
}
