/*
 * Empty MonoBehaviour whose Start and Update hooks do nothing.
 */
using UnityEngine;
using ValnoNor;

public class AppController : MonoBehaviour {

	void Start () 
    {
	
	}

	void Update () 
    {
	
	}

}
