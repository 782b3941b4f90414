/*
 * Acts as a checkpoint that the Player-tagged collider enters repeatedly. The first entry starts
 * ItemManager's reveal of the three clue objects, and each later entry checks the held object. If
 * its IDItem.ID matches the manager's current item, the photo score handler gets an upScore call,
 * the item is marked used, player control is frozen, and the next scene in build order loads. A
 * mismatch runs a losing sequence that activates the squid objects one by one and then reloads the
 * current scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class runeScript : MonoBehaviour
{
    [SerializeField]
    private BookTriggerHandler score;
    [SerializeField]
    private ItemManager manager;
    private bool used=false;
    [SerializeField]
    private Transform hand;
    [SerializeField]
    private GameObject[] squid;
    private Coroutine looser;
    [SerializeField]
    private float delayBetweenNextSquid;
    [SerializeField]
    private GameObject Player;
    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private float soundVolume = 0.5f;      
    [SerializeField]
    private AudioClip typeSound;
    [SerializeField]
    UIDamageVignette vignete;
    [SerializeField]
    FadeInOutImage deadScreen;

    [Header("События")]
    public UnityEvent OnAllRevealed;
    public UnityEvent EndScene;
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            
            if(used == false)
            {
                used = true;
                if (manager != null)
                {
                    manager.StartRevealSequence();
                    Debug.Log("Запущено последовательное проявление предметов");
                }
                else
                {
                    Debug.LogError("ItemManager не назначен в runeScript!");
                }
                
            }
            else
            {
                // The direct children of hand are treated as hold slots. Only occupied slots are
                // checked, using their first child, so verno or neverno runs once per occupied
                // slot.
                foreach(Transform h in hand)
                {
                    if(h.childCount>0)
                    {
                        IDItem current=h.GetChild(0).GetComponent<IDItem>();
                        if(manager.currentItemID==current.ID)
                           verno();
                        else
                            neverno();    
                    }
                }
            }

        }


    }



    /// <summary>
    /// upScore adds a point only when the handler has seen photo1, so a correct answer does not
    /// always raise the score.
    /// </summary>
    private void verno()
    {
        score.upScore();
        Debug.LogError("Правильный обьект");
        manager.DeleteItem();
        looser=StartCoroutine(winnerAnim());
    }
    private void neverno()
    {
        Debug.LogError("Неправильный обьект");
        looser=StartCoroutine(loserAnim());

    }
    /// <summary>
    /// Freezes the player by disabling movement, jump and collider and making the body kinematic,
    /// then raises EndScene. It waits three delays, shows the dead screen, waits three more and
    /// loads the next build index. Example: a delay of 0.5 gives 1.5 s before the screen and 3 s
    /// before loading.
    /// </summary>
    private IEnumerator winnerAnim()
    {
        FirstPersonMovement playerMovement = Player.GetComponent<FirstPersonMovement>();
        Jump playerJump = Player.GetComponent<Jump>();
        Collider playerCol = Player.GetComponent<Collider>();

        Rigidbody rb = Player.GetComponent<Rigidbody>();

        playerMovement.enabled = false;
        playerJump.enabled = false;
        playerCol.enabled = false;
        rb.isKinematic = true;
        EndScene?.Invoke();
        yield return new WaitForSeconds(delayBetweenNextSquid*3);
        deadScreen.Appear();
        yield return new WaitForSeconds(delayBetweenNextSquid*3);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        
    }
    private IEnumerator loserAnim()
    {
        // This OnAllRevealed is runeScript's own event, separate from ItemManager's.
        OnAllRevealed?.Invoke();
        yield return new WaitForSeconds(delayBetweenNextSquid);
        FirstPersonMovement playerMovement = Player.GetComponent<FirstPersonMovement>();
        Jump playerJump=Player.GetComponent<Jump>();
        Collider playerCol = Player.GetComponent<Collider>();

        Rigidbody rb = Player.GetComponent<Rigidbody>();
  
        playerMovement.enabled = false;
        playerJump.enabled = false;
        playerCol.enabled = false;
        rb.isKinematic= true;
        // Each squid is switched on with a vignette flash and a sound, one per
        // delayBetweenNextSquid. With four squids and a delay of 0.5 this takes 2 s. The body is
        // then unfrozen, the dead screen appears half a delay later, and the scene reloads one
        // delay after that.
        for (int i= 0;i<squid.Length;i++)
        {
            vignete.OnTakeDamage();
            squid[i].SetActive(true);
            audioSource.PlayOneShot(typeSound, soundVolume);
            yield return new WaitForSeconds(delayBetweenNextSquid);
        }
        
        rb.isKinematic = false;
        yield return new WaitForSeconds(delayBetweenNextSquid/2);
        deadScreen.Appear();
        yield return new WaitForSeconds(delayBetweenNextSquid);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    
}
