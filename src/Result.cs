/*
 * On scene start, loads end1 if the static photo score, read through the handler, exceeds 3, and
 * end2 otherwise.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Result : MonoBehaviour
{
    [SerializeField] private BookTriggerHandler book;
    void Start()
    {
        if (book.GetScore() > 3)
        {
            SceneManager.LoadScene("end1");
        }
        else
        {
            SceneManager.LoadScene("end2");
        }
    }

  
}
