/// <summary>
/// Resets the object's rotation to identity every frame so it never turns.
/// </summary>
[System.Serializable]
public class Background : UnityEngine.MonoBehaviour
{
    public Background() { }
    public void Start() { }
    public void Update() =>
        transform.rotation = UnityEngine.Quaternion.identity;
}
