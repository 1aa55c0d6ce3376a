/*
 * Swaps between two menu objects: true shows the controller menu and hides menu1, false does the
 * reverse.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ShowControls : MonoBehaviour {
    public GameObject controllerMenu;
    public GameObject menu1;

    public void changeMenu(bool options) {
        if (options)
        {
            controllerMenu.SetActive(true);
            menu1.SetActive(false);
        }
        else
        {
            controllerMenu.SetActive(false);
            menu1.SetActive(true);
        }
    }
}
