/*
 * Trigger collider that starts the dying sequence of any object tagged planetoid entering it by
 * calling SetDestroy on its DyingPlanet component.
 */
using UnityEngine;

public class BlackHoleTrigger : MonoBehaviour {

    void Start() {
    }

    void Update() {
    }

    void OnTriggerEnter( Collider collider ) {

        if ( collider.gameObject.CompareTag( "planetoid" ) ) {

            collider.gameObject.GetComponent<DyingPlanet>().SetDestroy();
        }
    }
}
