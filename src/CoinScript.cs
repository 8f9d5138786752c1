/*
 * Spins each coin at a random rate and, if the magnet is on when a CoinCollector trigger touches
 * it, pulls the coin toward the player while it is visible, until the coin is disabled.
 */
using UnityEngine;

public class CoinScript : MonoBehaviour {
    public int rotationSpeed;
    public GameObject coinRenderer;
    public bool moveCoinTowardsPlayer;
    public float speed = 50f;

    private void Start(){
        // The integer overload excludes the upper bound, so the rate is 90 to 129 degrees per
        // second.
        rotationSpeed = Random.Range(90, 130);
        moveCoinTowardsPlayer = false;
    }

    private void Update() {
        transform.Rotate (Vector3.up * Time.deltaTime * rotationSpeed);
        if (moveCoinTowardsPlayer && coinRenderer.renderer.isVisible) {
            transform.position = Vector3.MoveTowards (transform.position, PlayerScript.instance.transform.position, speed * Time.deltaTime);
        }
    }

    void OnTriggerEnter(Collider other){
        if (other.CompareTag("CoinCollector")){
            if(PlayerPowerManager.instance.isMagnetEnabled) moveCoinTowardsPlayer = true;
        }
    }

    void OnDisable(){
        moveCoinTowardsPlayer = false;
    }
}
