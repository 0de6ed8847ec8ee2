using UnityEngine;

public class script_cashMoney : MonoBehaviour
{
    private Globals global;
    public float value;
    public bool playerTraded;

    private void Awake()
    {
        global = GameObject.Find("Globals").GetComponent<Globals>();
    }

    private void OnTriggerEnter(Collider other)
    {
        // The player who walks over the cash picks it up
        if (other.tag == "Player")
        {
            // Any collider tagged Player must carry script_playerController, or this lookup
            // throws.
            global.giveMoneyToPlayer(value, other.GetComponent<script_playerController>().playerID);
            Destroy(gameObject);
        }
    }
}
