/*
 * Shows the mouse cursor when the scene starts and provides button handlers that load MainMenu or
 * quit the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndScene : MonoBehaviour
{
    void Start()
    {
        Cursor.visible = true;
    }

    public void Menu()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public void Exit()
    {
        Application.Quit();
    }


}
