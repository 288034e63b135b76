using UnityEngine;

/// <summary>
/// Moves along x at speed units per second.
/// </summary>
public class SceneObject : MonoBehaviour
{

    // Update is called once per frame
    public float speed;
    public void Update()
    {
        transform.position += new Vector3(speed, 0, 0) * Time.deltaTime;
    }
}
