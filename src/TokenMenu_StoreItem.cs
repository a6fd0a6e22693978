/*
 * Declares an empty plain class, not a MonoBehaviour, with no members.
 */
using UnityEngine;

public class TokenMenu_StoreItem {

}
