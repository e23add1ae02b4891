/*
 * Test-scene helper: on enable it can additively load a configured scene, and on start it
 * initializes every Monster already present with its PrefabConfig ID.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneTestRunner : MonoBehaviour {

    public Vector2 playerPos;
    
	void Start () {
        Monster[] monsters = FindObjectsOfType<Monster>();
        if (monsters.Length > 0)
        {
            for (int i = 0; i < monsters.Length; i++)
            {
                // Exceptions are swallowed so that one failing monster does not stop the others.
                try
                {
                    monsters[i].Init(monsters[i].GetComponent<PrefabConfig>().ID, false);
                }
                catch (System.Exception)
                {
                }
            }
        }
    }

    private void OnEnable()
    {
        if (GlobalConfig.JumpToTest)
        {
            SceneManager.LoadScene(GlobalConfig.JumpScene, LoadSceneMode.Additive);
        }
    }
}
