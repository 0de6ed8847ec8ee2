/*
 * Puts a texture on a material at load, then removes its own object.
 */
using UnityEngine;

public class script_initializeMaterial : MonoBehaviour
{
    [SerializeField] private Material mat;
    [SerializeField] private Texture texture;

    private void Awake()
    {
        mat.mainTexture = texture;
        Destroy(gameObject);
    }
}
