using UnityEngine;

/// <summary>
/// Behaviour for a non-player car; both Unity hooks are empty.
/// </summary>
public class NpcCar : MonoBehaviour {

    bool isAddCar;
    float activeTime;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
