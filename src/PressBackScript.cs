/*
 * On Escape, quits when quit is set and also shows every object in activate and hides every object
 * in deactivate, acting as a back button.
 */
using UnityEngine;

public class PressBackScript : MonoBehaviour
{

    private void Start() {
        
    }

    // Update is called once per frame
    void Update()
    {

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (quit) {
                Application.Quit();
            }
            for (int i = 0; i < activate.Length; i++)
            {
                activate[i].SetActive(true);
            }
            for (int i = 0; i < deactivate.Length; i++)
            {
                deactivate[i].SetActive(false);
            }
        }
    }

    public bool quit;
    public GameObject[] activate;
    public GameObject[] deactivate;
}
