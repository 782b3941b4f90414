/*
 * Shows the mouse cursor on start and provides button handlers that load SampleScene or quit the
 * application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartScene : MonoBehaviour
{
    void Start()
    {
        Cursor.visible = true;
    }

    public void Menu()
    {
        SceneManager.LoadScene("SampleScene");
    }

    public void Exit()
    {
        Application.Quit();
    }


}
