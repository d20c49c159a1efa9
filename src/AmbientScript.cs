using UnityEngine;

/// <summary>
/// Sits on the "_Ambient" object and shows the current ambient and vertex bake settings.
/// </summary>
public class AmbientScript : MonoBehaviour
{
    public AmbientData ambientData;
    public VertexBakeData vertexBakeData;
}
