using UnityEngine;

public class script_lockRotation : MonoBehaviour
{

    public GameObject spriteRenderer;

    // Update is called once per frame
    void Update()
    {
        gameObject.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
    }
}
