/*
 * Shows the drop-off mesh only while the global bomb flag is set, polling every 0.1 seconds after
 * a one-second delay. UpdateMaterial swaps in broken wall materials and permanently ends that
 * display.
 */
using UnityEngine;

public class script_bombDropoff : MonoBehaviour {
    private Globals global;
    public GameObject dropOffMesh;
    public MeshRenderer[] wallToChange;
    public Material[] wallBrokenMaterial;
    public GameObject collisionBoxToDestroy;

    public bool exploded;

    private void Awake() {
        global = GameObject.Find("Globals").GetComponent<Globals>();
    }

    private void Start() {
        InvokeRepeating("UpdateMesh", 1, 0.1f);
    }

    /// <summary>
    /// wallBrokenMaterial is matched by index and needs at least as many entries as wallToChange.
    /// </summary>
    public void UpdateMaterial() {
        for (int i = 0; i < wallToChange.Length; i++) {
            wallToChange[i].material = wallBrokenMaterial[i];
            dropOffMesh.SetActive(false);
            // Stops polling so the mesh is not shown again.
            CancelInvoke("UpdateMesh");
            Destroy(collisionBoxToDestroy);
        }
    }

    private void UpdateMesh() {
        dropOffMesh.SetActive(global.bombExists);
    }
}
