/*
 * MonoBehaviour whose Start and Update methods have empty bodies.
 */
using UnityEngine;

public class FudaiSave : MonoBehaviour {

    void Start () {
		
	}
	
	void Update () {
		
	}
}
