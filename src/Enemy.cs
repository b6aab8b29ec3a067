/*
 * Empty base for enemy behaviours; Destrictible.Punch removes it on breaking.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
}
