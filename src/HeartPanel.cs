/*
 * A Unity component whose Start and Update do nothing.
 */
using UnityEngine;

public class HeartPanel : MonoBehaviour {
    
	void Start () {
		
	}
	
	void Update () {
		
	}
}
