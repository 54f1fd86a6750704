/*
 * Fires while the controller's player has isShooting set: the first bullet comes at once, then one
 * every 0.1 s, each taking one from the player's Bullets. Releasing resets the timer, so the next
 * press fires at once.
 */
using UnityEngine;

public class srcWeapon : MonoBehaviour {
    public Transform firePoint;
    public GameObject objBullet;
    private float timeShoot;
    private bool canShoot = true;

    private void Update() {
        if (scrControl.Instance.Player.isShooting) {
            timeShoot -= 1 * Time.deltaTime;
            if (timeShoot <= 0f) {
                timeShoot = 0f;
                Shoot();
                timeShoot = 0.1f;
            }
        }
        else {
            timeShoot = 0;
        }
    }

    private void Shoot() {
        Instantiate(objBullet, firePoint.position, firePoint.rotation);
        scrControl.Instance.Player.Bullets--;
    }
}
