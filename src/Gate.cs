/*
 * When a Player-tagged collider enters with NextScene set, removes the player's pet, saves the
 * island data, then loads NextScene in GATE spawn mode.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Survival;

public class Gate : MonoBehaviour {

	public string NextScene = string.Empty;

	void OnTriggerEnter( Collider other)
	{
		if( other.CompareTag("Player") )
		{
			if( NextScene == string.Empty)
				return;

            MyPlayer.instance.pet.PetRemove();
			SceneIsland.instance.saveManager.SaveSceneData();
            SceneLoading.instance.LoadScene( NextScene, SceneLoading.spawnMode.GATE);
        }
	}
}
