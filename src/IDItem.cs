/*
 * Holds an integer ID that runeScript compares with ItemManager.currentItemID.
 */
using UnityEngine;

public class IDItem : MonoBehaviour
{
    [SerializeField] public int ID;
   
}
