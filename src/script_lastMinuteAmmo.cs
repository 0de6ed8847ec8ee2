/*
 * Shows the store object with the lit material outside intermission and the unlit one during it,
 * checking the Globals flag every frame.
 */
using UnityEngine;

public class script_lastMinuteAmmo : MonoBehaviour
{
    private Globals global;

    public GameObject storeObject;
    public GameObject indicator;
    public Material lit;
    public Material unlit;
    private void Awake()
    {
        global = GameObject.Find("Globals").GetComponent<Globals>();
        // The indicator is only ever turned on here, so it stays visible in both states.
        indicator.SetActive(true);
        storeObject.GetComponent<MeshRenderer>().material = lit;
    }
    private void Update()
    {
        checkForUpdate();
    }

    private void checkForUpdate()
    {
        // The material is reassigned only when it differs from the one wanted, so nothing changes
        // on frames where the intermission state has not changed.
        Material current = storeObject.GetComponent<MeshRenderer>().sharedMaterial;
        if (global.intermission == true)
        {
            if (current != unlit) storeObject.GetComponent<MeshRenderer>().material = unlit;
        }
        else
        {
            if (current != lit) storeObject.GetComponent<MeshRenderer>().material = lit;
        }
    }
}
