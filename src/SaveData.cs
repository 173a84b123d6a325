using UnityEngine;

/// <summary>
/// Empty component with no save logic.
/// </summary>
public class SaveData : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
